/*
 * Gives cached access to the assembly's embedded resources: the getter builds one ResourceManager
 * on first use and reuses it, and Aspose_BarCode reads the barcode licence bytes through that
 * manager.
 */
namespace InvoiceUploader.Properties
{
    /// <summary>
    /// Strongly typed access to Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created only on the first read, and later reads return the same
                // instance.
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("InvoiceUploader.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// The barcode library's licence file, Resources/Aspose.BarCode.lic.
        /// </summary>
        internal static byte[] Aspose_BarCode
        {
            get
            {
                // If no resource of this name exists, GetObject returns null, and the cast passes
                // that null on to the caller.
                return (byte[])ResourceManager.GetObject("Aspose_BarCode");
            }
        }
    }
}
