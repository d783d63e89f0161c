/*
 * Exposes two read-only, application-scoped settings from the config file, each falling back to
 * its declared default when the file has no value. They are the barcode reading preset name and
 * the web service address that each Service1 client takes as its Url. Default is one synchronized
 * instance shared by the whole process.
 */
namespace InvoiceUploader.Properties
{
    /// <summary>
    /// The application settings kept in the program's config file (App.config).
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes through Default are
        /// thread-safe.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The barcode reading preset; Uploader.ParseQualitySetting names the values.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("NormalQuality")]
        public string QualitySettings
        {
            get
            {
                // The indexer returns the config file's value, or the default "NormalQuality" when
                // the file sets none.
                return (string)this["QualitySettings"];
            }
        }

        /// <summary>
        /// Service1 copies this address in its constructor, so a value changed through Default's
        /// indexer at run time reaches only clients created after the change.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.SpecialSetting(System.Configuration.SpecialSetting.WebServiceUrl)]
        [System.Configuration.DefaultSettingValue("http://127.0.0.1:8731/Service1.asmx")]
        public string InvoiceUploader_com_epartconnection_srv_Service1
        {
            get
            {
                return (string)this["InvoiceUploader_com_epartconnection_srv_Service1"];
            }
        }
    }
}
