// Stand-in for the Evrero web service, which cannot be had here. It answers the two SOAP 1.1
// calls that Invoice Uploader makes, on 127.0.0.1, and stores each accepted picture in a folder.
// Usage: mono EvreroService.exe <port> <folder>
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace EvreroService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var folder = args[1];
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Evrero stand-in listening on port " + args[0] + ", storing into " + folder);
            while (true)
            {
                var context = listener.GetContext();
                string call = "Fault", answer;
                try
                {
                    var request = new XmlDocument();
                    request.Load(context.Request.InputStream);
                    var body = request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0];
                    var method = body.FirstChild;
                    while (method.NodeType != XmlNodeType.Element)
                        method = method.NextSibling;
                    call = method.LocalName;
                    answer = Answer(call, method, folder);
                }
                catch (Exception e)
                {
                    answer = "Refused: " + e.Message;
                }
                Console.WriteLine(call + ": " + answer);
                var xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + $"<{call}Response xmlns=\"http://tempuri.org/\"><{call}Result>{SecurityElement.Escape(answer)}</{call}Result></{call}Response>"
                    + "</soap:Body></soap:Envelope>";
                var bytes = Encoding.UTF8.GetBytes(xml);
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Answer(string call, XmlNode method, string folder)
        {
            string Field(string name) => method[name, "http://tempuri.org/"]?.InnerText ?? "";

            var storeId = Field("storeId");
            string number, date;
            if (call == "AcceptPictureForInvoiceWithDateSigned")
            {
                number = Field("invoiceNumber");
                date = Field("dateMMddyy");
                if (!DateTime.TryParseExact(date, "MMddyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                    return "Refused: the date '" + date + "' is not MMddyy.";
            }
            else if (call == "AcceptPictureForCheck")
            {
                number = Field("customerNumber");
                date = XmlConvert.ToDateTime(Field("date"), XmlDateTimeSerializationMode.RoundtripKind).ToString("MMddyy");
            }
            else
                return "Refused: unknown call " + call + ".";

            if (storeId.Trim() == "")
                return "Refused: the store id is empty.";
            if (number.Trim() == "")
                return "Refused: the invoice or customer number is empty.";

            byte[] picture;
            try
            {
                picture = Convert.FromBase64String(Field("base64Picture"));
                using (Image.FromStream(new MemoryStream(picture)))
                {
                }
            }
            catch (Exception)
            {
                return "Refused: the data is not an image.";
            }

            var storeFolder = Path.Combine(folder, storeId);
            Directory.CreateDirectory(storeFolder);
            File.WriteAllBytes(Path.Combine(storeFolder, number + "_" + date + ".jpg"), picture);
            return "Success";
        }
    }
}
