/*
 * Acts as a SOAP client for two picture uploads. Each method packs its arguments, in parameter
 * order, into an Invoke call to the address taken from Settings at construction, and returns the
 * first value of the reply as a string.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace InvoiceUploader.com.epartconnection.srv
{
    /// <summary>
    /// Web reference client of the Evrero service (SOAP 1.1, document/literal). Each call returns
    /// the service's answer, which contains "success" when the picture was accepted.
    /// </summary>
    [WebServiceBinding(Name = "Service1Soap", Namespace = "http://tempuri.org/")]
    public class Service1 : SoapHttpClientProtocol
    {
        public Service1()
        {
            // The address is read once per instance; later changes to the setting do not move an
            // existing client.
            Url = Properties.Settings.Default.InvoiceUploader_com_epartconnection_srv_Service1;
        }

        [SoapDocumentMethod("http://tempuri.org/AcceptPictureForInvoiceWithDateSigned", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string AcceptPictureForInvoiceWithDateSigned(string base64Picture, string storeId, string invoiceNumber, string dateMMddyy, int signed)
        {
            // Invoke maps the array by position, so its order must match the parameters. For
            // example, the date 15 Dec 2026 travels as the text "121526", and signed goes as a
            // plain int.
            return (string)Invoke("AcceptPictureForInvoiceWithDateSigned", new object[] { base64Picture, storeId, invoiceNumber, dateMMddyy, signed })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/AcceptPictureForCheck", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string AcceptPictureForCheck(string base64Picture, string storeId, string customerNumber, DateTime date)
        {
            // The DateTime here is serialized as an XML dateTime, unlike the MMddyy string that
            // the invoice call sends.
            return (string)Invoke("AcceptPictureForCheck", new object[] { base64Picture, storeId, customerNumber, date })[0];
        }
    }
}
