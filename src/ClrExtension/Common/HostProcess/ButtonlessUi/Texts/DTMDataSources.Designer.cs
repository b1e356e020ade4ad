namespace Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class DTMDataSources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DTMDataSources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts.DTMDataSources", typeof(DTMDataSources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string DataSet
        {
            get
            {
                return ResourceManager.GetString("DataSet", resourceCulture);
            }
        }

        public static string DataSetLocked
        {
            get
            {
                return ResourceManager.GetString("DataSetLocked", resourceCulture);
            }
        }

        public static string Device
        {
            get
            {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }

        public static string DeviceAndDataSet
        {
            get
            {
                return ResourceManager.GetString("DeviceAndDataSet", resourceCulture);
            }
        }

        public static string DeviceAndDataSetLocked
        {
            get
            {
                return ResourceManager.GetString("DeviceAndDataSetLocked", resourceCulture);
            }
        }

        public static string DeviceLocked
        {
            get
            {
                return ResourceManager.GetString("DeviceLocked", resourceCulture);
            }
        }
    }
}
