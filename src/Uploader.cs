/*
 * Uploads scanned invoice images that carry a 1D barcode identifying the invoice. Upload checks
 * that the file exists and calls SendFile, which calls GetBarcode to decode and check the barcode,
 * then posts the image as base64 JPEG to a web service. The outcome is kept in StatusCode, which
 * ReuploadOrReport turns into a report line, or into null for deferred files. Successful uploads
 * are added to a shared queue under a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using Aspose.BarCode.BarCodeRecognition;

namespace InvoiceUploader
{
    public delegate void logDelegate(string s);

    /// <summary>
    /// The three outcomes of one upload attempt; ReuploadOrReport handles each one.
    /// </summary>
    internal enum StatusCodes
    {
        Success,
        Failed,
        AskForInv
    }

    public class Uploader
    {
        private readonly logDelegate _logger;
        private StatusCodes StatusCode;

        public Uploader(string path, logDelegate logger)
        {
            Path = path;
            FileName = System.IO.Path.GetFileName(path);
            // Starts as Success until Upload runs; Upload and SendFile overwrite it.
            StatusCode = StatusCodes.Success;
            InvoiceNumber = null;
            _logger = logger;
            ErrorMessage = "";
        }

        public DateTime Date { get; set; }
        public string EvreroId { get; set; }
        public string ErrorMessage { get; set; }
        public string FileName { get; set; }
        public string InvoiceNumber { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Returns null for AskForInv, so callers can tell deferred files, which have nothing to
        /// report yet, apart from finished ones.
        /// </summary>
        public string ReuploadOrReport()
        {
            switch (StatusCode)
            {
                case StatusCodes.Success: return ("File " + FileName + " Invoice #: " + InvoiceNumber);
                case StatusCodes.Failed: return ("File " + FileName + " Failed: " + ErrorMessage + ".");
                case StatusCodes.AskForInv: return (null);
                default: throw (new Exception("ERROR"));
            }
        }

        /// <summary>
        /// Returns true after a server success, or when sending threw an exception. It returns
        /// false for a missing file, a deferred barcode or a server rejection.
        /// </summary>
        public bool Upload(Queue<Uploader> completedFiles)
        {
            var anyProcessed = false;

            if (File.Exists(Path))
            {
                try
                {
                    anyProcessed = SendFile();
                }
                catch (Exception e)
                {
                    _logger.Invoke("server web service rejected scan: " + e.Message);
                    StatusCode = StatusCodes.Failed;
                    anyProcessed = true;
                }
            }
            else
            {
                ErrorMessage = "File not found";
                StatusCode = StatusCodes.Failed;
            }

            // Only successful uploads are queued; a missing file fails and is reported.
            if (StatusCode == StatusCodes.Success)
            {
                // The lock lets concurrent Upload calls share one queue.
                lock (completedFiles)
                    completedFiles.Enqueue(this);
            }

            return anyProcessed;
        }

        #region Private Methods

        /// <summary>
        /// Sums the character codes of the trimmed id plus invoice, not their digit values, weights
        /// odd positions by three, and returns the distance up to the next multiple of ten, always
        /// 0 to 9. For "AB1": 'A'(65)+'1'(49)=114, 'B'(66)*3=198, sum 312, next multiple is 320, so
        /// the check digit is 8.
        /// </summary>
        private static int GetCheckDigitFor(string evreroID, string invoiceNumber)
        {
            var even = 0;
            var odd = 0;

            var barcodeInput = evreroID.Trim() + invoiceNumber.Trim();
            for (var i = 0; i < barcodeInput.Length; i++)
                if (i % 2 == 0)
                {
                    odd += barcodeInput[i];
                }
                else
                {
                    even += barcodeInput[i];
                }

            var sum = even * 3 + odd;

            var checkDigitBase = sum;

            while (checkDigitBase % 10 != 0)
                checkDigitBase += 1;

            return checkDigitBase - sum;
        }

        private static bool IsValidBarcode(string s)
        {
            // Expects five '+'-separated fields ending in a '+' and an optional final character:
            // id, invoice number, one-character check digit, one-character version, and a
            // six-digit date. The pattern has no start anchor, so leading text is allowed.
            var decodedPattern = @"[\w-.]+[+][\w-]+[+][\w-][+][\w-][+]\d{6}[+].?$";
            if (Regex.IsMatch(s, decodedPattern)) return true;

            return false;
        }

        /// <summary>
        /// Matching ignores case; any unrecognised name falls through to NormalQuality.
        /// </summary>
        private static QualitySettings ParseQualitySetting(string quality)
        {
            switch (quality.ToUpper())
            {
                case "HIGHPERFORMANCE": return (QualitySettings.HighPerformance);
                case "HIGHQUALITY": return (QualitySettings.HighQuality);
                case "HIGHQUALITYDETECTION": return (QualitySettings.HighQualityDetection);
                case "MAXBARCODES": return (QualitySettings.MaxBarCodes);
                case "MAXQUALITYDETECTION": return (QualitySettings.MaxQualityDetection);
                default:
                case "NORMALQUALITY": return (QualitySettings.NormalQuality);
            }
        }

        /// <summary>
        /// Reads Code39 and Code128 symbols only and returns the first decoded text that passes
        /// IsValidBarcode. If none passes it returns an empty string, which GetBarcode treats as no
        /// barcode.
        /// </summary>
        private static string Scan1DBarcode(string imagePath)
        {
            var quality = ParseQualitySetting(Properties.Settings.Default.QualitySettings);

            var decodeTypes = new BaseDecodeType[] {DecodeType.Code39Standard, DecodeType.Code128};

            using (var reader = new BarCodeReader(imagePath, decodeTypes))
            {
                reader.QualitySettings = quality;
                var results = reader.ReadBarCodes();

                foreach (var result in results)
                {
                    if (IsValidBarcode(result.CodeText)) return (result.CodeText);
                }
            }

            return (string.Empty);
        }

        /// <summary>
        /// Fills EvreroId, InvoiceNumber and Date from the fields. It throws on fewer than five
        /// fields, a version other than 1, or an unparsable number or date; SendFile catches these
        /// and defers the file. It returns true only when the check digit matches, but the id and
        /// invoice stay set either way.
        /// </summary>
        private bool GetBarcode()
        {
            // Reset so a failed parse does not keep a date from an earlier call.
            Date = DateTime.MinValue;
            var gotCodes = false;

            lock (this)
            {
                var maxCodeLength = 50; // first 50 chars are enough
                EvreroId = InvoiceNumber = "";

                var barcode = Scan1DBarcode(Path);
                barcode = barcode.Substring(0, Math.Min(barcode.Length, maxCodeLength));

                if (barcode.Length > 0)
                {
                    string[] uploaderInfo = barcode.Split(new[] {'+'});

                    if (uploaderInfo.Length > 1)
                    {
                        EvreroId = uploaderInfo[0];
                        InvoiceNumber = uploaderInfo[1];
                        var barcodeCheckDigit = uploaderInfo[2];

                        if (uploaderInfo.Length >= 5)
                        {
                            var version = int.Parse(uploaderInfo[3]);
                            if (version == 1)
                            {
                                // The date field must be exactly MMddyy, e.g. "031524".
                                Date = DateTime.ParseExact(uploaderInfo[4], "MMddyy", null);
                            }
                            else
                                throw new Exception("Barcode format is not current");
                        }
                        else
                            throw new Exception("Barcode format is too old");

                        if (int.Parse(barcodeCheckDigit) == GetCheckDigitFor(EvreroId, InvoiceNumber))
                        {
                            gotCodes = true;
                        }
                    }
                }
            }

            return (gotCodes);
        }

        private bool SendFile()
        {
            var couldParse = false;
            bool gotBarcode;

            try
            {
                gotBarcode = GetBarcode();
            }
            catch
            {
                gotBarcode = false;
            }

            if (gotBarcode)
            {
                // The image is always re-encoded as JPEG, whatever its source format, before
                // base64 encoding.
                var memoryStream = new MemoryStream();
                var image = Image.FromFile(Path);
                image.Save(memoryStream, ImageFormat.Jpeg);
                var base64 = Convert.ToBase64String(memoryStream.ToArray());
                image.Dispose();
                var srv = new com.epartconnection.srv.Service1();

                // The date is sent in the same MMddyy form it was read in.
                var response = srv.AcceptPictureForInvoiceWithDateSigned(base64, EvreroId, InvoiceNumber, Date.ToString("MMddyy"), 1);
                // Any response containing "success" in any letter case counts as accepted; any
                // other text is stored as the error message.
                var responseIsSuccess = response.Trim().ToUpper().Contains("success".ToUpper());
                if (responseIsSuccess)
                {
                    _logger.Invoke("File " + FileName + " Saved.");
                    StatusCode = StatusCodes.Success;
                    couldParse = true;
                }
                else
                {
                    _logger.Invoke("server web service rejected scan: " + response);
                    ErrorMessage = response;
                    StatusCode = StatusCodes.Failed;
                }
            }
            else
            {
                // A file with no usable barcode is deferred, not failed, so ReuploadOrReport
                // returns null for it.
                _logger.Invoke("File " + FileName + " needs check/invoice/etc number (deferred).");
                StatusCode = StatusCodes.AskForInv;
            }

            return couldParse;
        }

        #endregion
    }
}
