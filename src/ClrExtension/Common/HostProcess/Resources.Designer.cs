namespace Cynorix.ClrExtension.Common.HostProcess
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute( "System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0" )]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode" )]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if( object.ReferenceEquals( resourceMan, null ) )
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager( "Cynorix.ClrExtension.Common.HostProcess.Resources", typeof( Resources ).Assembly );
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static string ClrVersionTemplate
        {
            get
            {
                return ResourceManager.GetString( "ClrVersionTemplate", resourceCulture );
            }
        }

        internal static string CouldNotFoundSpecifiedDtmUiFunction
        {
            get
            {
                return ResourceManager.GetString( "CouldNotFoundSpecifiedDtmUiFunction", resourceCulture );
            }
        }

        internal static string ExceptionTypeTemplate
        {
            get
            {
                return ResourceManager.GetString( "ExceptionTypeTemplate", resourceCulture );
            }
        }

        internal static string HostFormTextTemplate
        {
            get
            {
                return ResourceManager.GetString( "HostFormTextTemplate", resourceCulture );
            }
        }

        internal static string NotifyIconText
        {
            get
            {
                return ResourceManager.GetString( "NotifyIconText", resourceCulture );
            }
        }

        internal static string ReceiveShutdownSignal
        {
            get
            {
                return ResourceManager.GetString( "ReceiveShutdownSignal", resourceCulture );
            }
        }

        internal static string ShowConsoleMenuCaption
        {
            get
            {
                return ResourceManager.GetString( "ShowConsoleMenuCaption", resourceCulture );
            }
        }

        internal static string ShutdownAbandoned
        {
            get
            {
                return ResourceManager.GetString( "ShutdownAbandoned", resourceCulture );
            }
        }

        internal static string ShutDownMenuCaption
        {
            get
            {
                return ResourceManager.GetString( "ShutDownMenuCaption", resourceCulture );
            }
        }

        internal static string StartRPCServer
        {
            get
            {
                return ResourceManager.GetString( "StartRPCServer", resourceCulture );
            }
        }
    }
}
