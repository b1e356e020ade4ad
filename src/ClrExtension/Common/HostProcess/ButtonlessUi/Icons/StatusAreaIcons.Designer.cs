namespace Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Icons
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class StatusAreaIcons
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StatusAreaIcons()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fdt.ClrExtension.Common.HostProcess.ButtonlessUi.Icons.StatusAreaIcons", typeof(StatusAreaIcons).Assembly);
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

        public static System.Drawing.Bitmap CheckFunction
        {
            get
            {
                object obj = ResourceManager.GetObject("CheckFunction", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CommunicationInProgress
        {
            get
            {
                object obj = ResourceManager.GetObject("CommunicationInProgress", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap CommunicationInProgressRotated
        {
            get
            {
                object obj = ResourceManager.GetObject("CommunicationInProgressRotated", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Connected
        {
            get
            {
                object obj = ResourceManager.GetObject("Connected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Connecting
        {
            get
            {
                object obj = ResourceManager.GetObject("Connecting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DataSet
        {
            get
            {
                object obj = ResourceManager.GetObject("DataSet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DataSetUnequalDevice
        {
            get
            {
                object obj = ResourceManager.GetObject("DataSetUnequalDevice", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Device
        {
            get
            {
                object obj = ResourceManager.GetObject("Device", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DeviceDataSet
        {
            get
            {
                object obj = ResourceManager.GetObject("DeviceDataSet", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DiagnosisActive
        {
            get
            {
                object obj = ResourceManager.GetObject("DiagnosisActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DiagnosisPassiv
        {
            get
            {
                object obj = ResourceManager.GetObject("DiagnosisPassiv", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DirectMode
        {
            get
            {
                object obj = ResourceManager.GetObject("DirectMode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Disconnected
        {
            get
            {
                object obj = ResourceManager.GetObject("Disconnected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap DisconnectedDisturbed
        {
            get
            {
                object obj = ResourceManager.GetObject("DisconnectedDisturbed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Disconnecting
        {
            get
            {
                object obj = ResourceManager.GetObject("Disconnecting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Failure
        {
            get
            {
                object obj = ResourceManager.GetObject("Failure", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Locked
        {
            get
            {
                object obj = ResourceManager.GetObject("Locked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MaintenanceRequired
        {
            get
            {
                object obj = ResourceManager.GetObject("MaintenanceRequired", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap OffSpecification
        {
            get
            {
                object obj = ResourceManager.GetObject("OffSpecification", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap StandBy
        {
            get
            {
                object obj = ResourceManager.GetObject("StandBy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
