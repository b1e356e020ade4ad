namespace Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class DTMConnectionStates
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DTMConnectionStates()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi.Texts.DTMConnectionStates", typeof(DTMConnectionStates).Assembly);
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

        public static string Connected
        {
            get
            {
                return ResourceManager.GetString("Connected", resourceCulture);
            }
        }

        public static string ConnectedCheckingDevice
        {
            get
            {
                return ResourceManager.GetString("ConnectedCheckingDevice", resourceCulture);
            }
        }

        public static string Connecting
        {
            get
            {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }

        public static string Disconnected
        {
            get
            {
                return ResourceManager.GetString("Disconnected", resourceCulture);
            }
        }

        public static string Disconnecting
        {
            get
            {
                return ResourceManager.GetString("Disconnecting", resourceCulture);
            }
        }

        public static string Disturbed
        {
            get
            {
                return ResourceManager.GetString("Disturbed", resourceCulture);
            }
        }

        public static string StandBy
        {
            get
            {
                return ResourceManager.GetString("StandBy", resourceCulture);
            }
        }

        public static string TooltipConnected
        {
            get
            {
                return ResourceManager.GetString("TooltipConnected", resourceCulture);
            }
        }

        public static string TooltipConnectedCheckingDevice
        {
            get
            {
                return ResourceManager.GetString("TooltipConnectedCheckingDevice", resourceCulture);
            }
        }

        public static string TooltipConnecting
        {
            get
            {
                return ResourceManager.GetString("TooltipConnecting", resourceCulture);
            }
        }

        public static string TooltipDisconnected
        {
            get
            {
                return ResourceManager.GetString("TooltipDisconnected", resourceCulture);
            }
        }

        public static string TooltipDisconnecting
        {
            get
            {
                return ResourceManager.GetString("TooltipDisconnecting", resourceCulture);
            }
        }

        public static string TooltipDisturbed
        {
            get
            {
                return ResourceManager.GetString("TooltipDisturbed", resourceCulture);
            }
        }

        public static string TooltipStandBy
        {
            get
            {
                return ResourceManager.GetString("TooltipStandBy", resourceCulture);
            }
        }
    }
}
