/*
 * Extends IGenericInvocation and IDisposable with setup, loading of DTM objects and hosting of
 * their user interfaces. Each Load method turns a DtmObjectLoadingInfo into an ObjectReference for
 * later calls.
 */
using System;
using System.Globalization;
using Cynorix.ClrExtension.Common.Messages;
using Fdt.InteractionManagement;

namespace Cynorix.ClrExtension.Common.ObjectManagement.Interfaces
{
    internal interface ISurrogateManager : IGenericInvocation, IDisposable
    {
        void Initialize(string interactionManagerConfiguration, string appDomainConfiguration);
        ObjectReference LoadDtm(DtmObjectLoadingInfo objectLoadingInfo);
        ObjectReference LoadDtmUi(DtmObjectLoadingInfo objectLoadingInfo);
        ObjectReference LoadDtmInfoBuilder(DtmObjectLoadingInfo objectLoadingInfo);
        ObjectReference LoadStaticFunction(DtmObjectLoadingInfo objectLoadingInfo);
        
        /// <summary>
        /// Takes the close-request handler, UI function and UI status as ObjectReference values and
        /// returns a HostWindowReference for ShowHostWindow and CloseDtmUserInterface.
        /// </summary>
        HostWindowReference CreateHostWindow(HostWindowConfiguration hostWindowConfiguration,
            ObjectReference closeRequestHandler, 
            ObjectReference dtmUiFunctionRef,
            ObjectReference uiStatusRef);

        /// <summary>
        /// Returns the window as a native handle.
        /// </summary>
        IntPtr ShowHostWindow(HostWindowReference hostWindowReference);
        IntPtr CreateClientWindow(ObjectReference dtmUiFunctionRef);
        void CloseDtmUserInterface(HostWindowReference hostWindowReference);
        void ChangeCulture(CultureInfo culture);
    }
}
