/*
 * Exercises Uploader.Upload directly on barcode images generated into a fresh folder, with the
 * real SOAP client reaching the StandIn service. Each test collects log lines through log.Add and
 * finished uploaders in a queue. It then checks Upload's result, the log, the queue,
 * ReuploadOrReport and the files that StandIn stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZXing;

namespace InvoiceUploader.Tests
{
    /// <summary>
    /// The barcode rules and the service's answers, through Uploader.Upload on generated scans and
    /// the real web service client talking to the stand-in.
    /// </summary>
    public class UploaderTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test writes its scan into its own
        /// folder.
        /// </summary>
        private readonly string folder = Temp.NewFolder();
        private readonly List<string> log = new List<string>();
        private readonly Queue<Uploader> completed = new Queue<Uploader>();

        public UploaderTests()
        {
            StandIn.Start();
        }

        private Uploader Upload(string path, out bool processed)
        {
            // Passing log.Add makes each message one entry in the list the asserts compare.
            var uploader = new Uploader(path, log.Add);
            processed = uploader.Upload(completed);
            return uploader;
        }

        [Theory]
        [InlineData("1234+INV100+2+1+121526+", BarcodeFormat.CODE_39)]
        [InlineData("77+A-55+8+1+010227+", BarcodeFormat.CODE_128)]
        public void A_valid_barcode_uploads_the_scan_with_its_id_invoice_and_date(string code, BarcodeFormat format)
        {
            var fields = code.Split('+');
            var uploader = Upload(Scans.Write(Path.Combine(folder, "scan.png"), code, format), out var processed);

            Assert.True(processed);
            Assert.Equal(new[] { "File scan.png Saved." }, log);
            Assert.Same(uploader, Assert.Single(completed));
            // Date comes from the fifth field, read as MMddyy.
            Assert.Equal(DateTime.ParseExact(fields[4], "MMddyy", null), uploader.Date);
            Assert.True(File.Exists(StandIn.Stored(fields[0], fields[1] + "_" + fields[4] + ".jpg")));
        }

        [Theory]
        [InlineData("1234+INV100+3+1+121526+")] // wrong check digit
        [InlineData("1234+INV100+2+2+121526+")] // version 2
        [InlineData("1234+INV100+2+1+133126+")] // no 31st of month 13
        [InlineData("1234+INV100+2+1+")] // too few fields
        [InlineData(null)] // a file not ready: still empty
        public void A_wrong_barcode_or_unreadable_file_is_deferred_to_a_person(string code)
        {
            // With no code, an empty file is written, as for a scan that is still being saved.
            var path = Path.Combine(folder, "scan.png");
            if (code == null)
                File.WriteAllBytes(path, new byte[0]);
            else
                Scans.Write(path, code);

            var uploader = Upload(path, out var processed);

            Assert.False(processed);
            Assert.Equal(new[] { "File scan.png needs check/invoice/etc number (deferred)." }, log);
            Assert.Empty(completed);
            // A deferred scan has nothing to report, so ReuploadOrReport gives null.
            Assert.Null(uploader.ReuploadOrReport());
        }

        [Fact]
        public void A_refused_scan_is_logged_and_reported_with_the_services_reason()
        {
            // StandIn refuses store BLOCKED because a file of that name is in its folder. The log
            // line and the report from ReuploadOrReport then carry the service's reason with
            // different prefixes.
            var uploader = Upload(Scans.Write(Path.Combine(folder, "scan.png"), "BLOCKED+INV9+4+1+121526+"), out var processed);

            Assert.False(processed);
            Assert.StartsWith("server web service rejected scan: Refused:", Assert.Single(log));
            Assert.Empty(completed);
            Assert.StartsWith("File scan.png Failed: Refused:", uploader.ReuploadOrReport());
        }
    }
}
