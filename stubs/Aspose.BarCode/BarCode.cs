// Stand-in for the Aspose.BarCode library, which cannot be had here. It holds only the members
// that Invoice Uploader calls. Reading is handed on to ZXing.Net; the licence check refuses every
// licence.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZXing;

namespace Aspose.BarCode
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            // This throws whatever the stream holds, so no licence is ever accepted. Aspose's
            // SetLicense instead loads a valid licence and returns normally.
            throw new InvalidOperationException("The barcode licence was refused.");
        }
    }
}

namespace Aspose.BarCode.BarCodeRecognition
{
    public class BaseDecodeType
    {
        internal BaseDecodeType(BarcodeFormat format)
        {
            Format = format;
        }

        internal BarcodeFormat Format { get; }
    }

    public static class DecodeType
    {
        public static readonly BaseDecodeType Code39Standard = new BaseDecodeType(BarcodeFormat.CODE_39);
        public static readonly BaseDecodeType Code128 = new BaseDecodeType(BarcodeFormat.CODE_128);
    }

    /// <summary>
    /// A preset of reading effort: the high-quality ones make ZXing try harder.
    /// </summary>
    public class QualitySettings
    {
        private QualitySettings(bool tryHarder)
        {
            TryHarder = tryHarder;
        }

        /// <summary>
        /// The only setting a preset carries is ZXing's TryHarder flag, so HighPerformance and
        /// NormalQuality read alike, and so do the four other presets.
        /// </summary>
        internal bool TryHarder { get; }

        public static QualitySettings HighPerformance { get; } = new QualitySettings(false);
        public static QualitySettings NormalQuality { get; } = new QualitySettings(false);
        public static QualitySettings HighQuality { get; } = new QualitySettings(true);
        public static QualitySettings HighQualityDetection { get; } = new QualitySettings(true);
        public static QualitySettings MaxQualityDetection { get; } = new QualitySettings(true);
        public static QualitySettings MaxBarCodes { get; } = new QualitySettings(true);
    }

    public class BarCodeResult
    {
        internal BarCodeResult(string codeText)
        {
            CodeText = codeText;
        }

        public string CodeText { get; }
    }

    public class BarCodeReader : IDisposable
    {
        private readonly Bitmap bitmap;
        private readonly List<BarcodeFormat> formats = new List<BarcodeFormat>();

        public BarCodeReader(string path, BaseDecodeType[] types)
        {
            bitmap = new Bitmap(path);
            foreach (var type in types)
                formats.Add(type.Format);
        }

        public QualitySettings QualitySettings { get; set; } = QualitySettings.NormalQuality;

        /// <summary>Returns every code of the chosen types found in the image.</summary>
        public BarCodeResult[] ReadBarCodes()
        {
            var reader = new BarcodeReader();
            reader.Options.PossibleFormats = formats;
            reader.Options.TryHarder = QualitySettings.TryHarder;
            var results = new List<BarCodeResult>();
            foreach (var result in reader.DecodeMultiple(bitmap) ?? new Result[0])
                results.Add(new BarCodeResult(result.Text));
            return results.ToArray();
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }
    }
}
