using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ZXing;
using ZXing.Common;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InvoiceUploader.Tests
{
    /// <summary>
    /// The Evrero stand-in from stubs/, run once in the test process on the port that the
    /// program's settings name. A file named BLOCKED in its folder makes it refuse store BLOCKED.
    /// </summary>
    internal static class StandIn
    {
        public static readonly string Folder;

        static StandIn()
        {
            // A local, since the server's thread must not wait for this static constructor.
            var folder = Folder = Temp.NewFolder();
            File.WriteAllText(Path.Combine(folder, "BLOCKED"), "");
            var url = new Uri(Properties.Settings.Default.InvoiceUploader_com_epartconnection_srv_Service1);
            new Thread(() => EvreroService.Program.Main(new[] { url.Port.ToString(), folder })) { IsBackground = true }.Start();
            Ui.PumpUntil(() =>
            {
                try
                {
                    using (new TcpClient("127.0.0.1", url.Port))
                        return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
        }

        /// <summary>Starts the stand-in, once: the static constructor does the work.</summary>
        public static void Start()
        {
        }

        public static string Stored(string storeId, string name) => Path.Combine(Folder, storeId, name);
    }

    /// <summary>Folders of this test run; the run before's are removed first.</summary>
    internal static class Temp
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "invoice-uploader-tests");

        static Temp()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }

        public static string NewFolder()
        {
            var path = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    internal static class Scans
    {
        /// <summary>Writes a scan holding one barcode, or a blank page when text is null.</summary>
        public static string Write(string path, string text, BarcodeFormat format = BarcodeFormat.CODE_39)
        {
            var writer = new BarcodeWriter { Format = format, Options = new EncodingOptions { Width = 700, Height = 150, Margin = 20 } };
            using (var image = text == null ? new Bitmap(300, 400) : writer.Write(text))
            {
                if (text == null)
                    using (var g = Graphics.FromImage(image))
                        g.Clear(Color.White);
                image.Save(path, path.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }
    }

    internal static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>Pumps this thread's messages until done() holds; fails after the timeout.</summary>
        public static void PumpUntil(Func<bool> done, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Calls answer for every form open on this thread, several times a second, so that a modal
        /// dialog or message box is answered from inside its own message loop.
        /// </summary>
        public static System.Windows.Forms.Timer Answer(Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    answer(form);
            };
            timer.Start();
            return timer;
        }

        /// <summary>Gives every line that the status log has shown so far, each time it is called.</summary>
        public static Func<HashSet<string>> Watch(Form1 form)
        {
            var seen = new HashSet<string>();
            var log = Find<TextBox>(form, "TextBox1");
            return () =>
            {
                seen.UnionWith(log.Text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
                return seen;
            };
        }
    }

    /// <summary>
    /// Points the program's per-user settings at fresh folders for one test, and puts back the
    /// user's own settings afterwards.
    /// </summary>
    public abstract class SettingsTest : IDisposable
    {
        private const string Key = "SOFTWARE\\Invoice Uploader";
        private readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        protected readonly string ScanFolder = Temp.NewFolder();
        protected readonly string ArchiveFolder = Temp.NewFolder();

        protected SettingsTest()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key))
                foreach (var name in key.GetValueNames())
                    saved[name] = key.GetValue(name);
            Set("Path", ScanFolder);
            Set("ArchivePath", ArchiveFolder);
            Set("Monitor", "False");
            Set("DeleteOnSuccess", "True");
            Set("EvreroStores", "Main=S1+");
        }

        protected static void Set(string name, string value) => Reg.set(name, value);

        protected static string Get(string name) => Reg.get(name, null);

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key))
            {
                foreach (var name in key.GetValueNames())
                    key.DeleteValue(name);
                foreach (var value in saved)
                    key.SetValue(value.Key, value.Value);
            }
        }
    }
}
