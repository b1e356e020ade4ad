// SKELETON: signatures only, to be written for real.
using System;
using Cynorix.ClrExtension.Common.AppDomainExtension.Configuration;
using Cynorix.ClrExtension.Common.HostProcess;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;

namespace Cynorix.ClrExtension.Common.AppDomainExtension
{
    internal class AppDomainExtensionManager : IDisposable
    {
        public AppDomainExtensionManager(IUiHost uiHost, AppDomainExtensionConfiguration configuration, InteractionManagerConfiguration interactionManagerConfiguration)
        {
        }

        public IDtmUiFunction CreateDtmUiFunctionProxy(DtmObjectLoadingInfo objectLoadingInfo)
        {
            throw new NotImplementedException();
        }

        public HostWindowReference CreateHostWindow(HostWindowConfiguration hostWindowConfiguration, Action<HostWindowReference> closeRequest, IDtmUiFunction dtmUiFunction, IUiStatusFacade uiStatus)
        {
            throw new NotImplementedException();
        }

        public IntPtr ShowHostWindowEx(HostWindowReference hostWindowReference)
        {
            throw new NotImplementedException();
        }

        public IntPtr CreateClientWindow(IDtmUiControlFunction dtmUiControlFunction)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
