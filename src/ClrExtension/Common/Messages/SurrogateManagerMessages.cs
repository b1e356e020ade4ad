/*
 * Request and response messages exchanged through the transporter. Each derives from
 * TransporterRequest or TransporterResponse and so gets a fresh Id. Load requests carry
 * DtmObjectLoadingInfo, and their responses return an ObjectReference plus the resolved root path.
 * Loaded objects are then addressed by ObjectReference in the invoke, host-window, client-window
 * and dispose requests. Native window handles travel as long, and configurations travel as
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt.InteractionManagement;

namespace Cynorix.ClrExtension.Common.Messages
{
    [Serializable]
    internal class InitializeRequest : TransporterRequest
    {
        /// <summary>
        /// Both configurations travel as strings rather than as typed objects.
        /// </summary>
        public string InteractionManagerConfiguration { get; set; }

        public string AppDomainExtensionConfiguration { get; set; }
    }

    [Serializable]
    internal class InitializeResponse : TransporterResponse
    {
    }

    [Serializable]
    internal class LoadDtmRequest : TransporterRequest
    {
        /// <summary>
        /// Culture name for the DTM load, sent next to the loading info.
        /// </summary>
        public string UiCulture { get; set; }

        public DtmObjectLoadingInfo LoadingInfo { get; set; }
    }

    [Serializable]
    internal class LoadDtmResponse : TransporterResponse
    {
        public ObjectReference DtmReference { get; set; }

        /// <summary>
        /// Root path as recorded after loading, which may differ from the path sent in the request.
        /// </summary>
        public string ResolvedDtmRootPath { get; set; }
    }

    [Serializable]
    internal class LoadDtmUiRequest : TransporterRequest
    {
        public string UiCulture { get; set; }

        public DtmObjectLoadingInfo LoadingInfo { get; set; }
    }

    [Serializable]
    internal class LoadDtmUiResponse : TransporterResponse
    {
        public ObjectReference DtmUiReference { get; set; }

        public string ResolvedDtmRootPath { get; set; }
    }

    [Serializable]
    internal class LoadDtmInfoBuilderRequest : TransporterRequest
    {
        public DtmObjectLoadingInfo LoadingInfo { get; set; }
    }

    [Serializable]
    internal class LoadDtmInfoBuilderResponse : TransporterResponse
    {
        public ObjectReference DtmInfoReference { get; set; }

        public string ResolvedDtmRootPath { get; set; }
    }

    [Serializable]
    internal class LoadStaticFunctionRequest : TransporterRequest
    {
        public DtmObjectLoadingInfo LoadingInfo { get; set; }
    }

    [Serializable]
    internal class LoadStaticFunctionResponse : TransporterResponse
    {
        public ObjectReference StaticFunctionReference { get; set; }

        public string ResolvedDtmRootPath { get; set; }
    }

    [Serializable]
    internal class InvokeMethodRequest : TransporterRequest
    {
        public InvokeMethodRequest(ObjectReference target, MethodReference method, IEnumerable<ParameterCarrier> parameterCarriers)
        {
            Target = target;
            Method = method;
            // ToArray takes a snapshot of the sequence as a serializable array, so later changes
            // to the source are not seen; a null sequence stays null.
            ParameterCarriers = parameterCarriers != null ? parameterCarriers.ToArray() : null;
        }

        public ObjectReference Target { get; private set; }

        public MethodReference Method { get; private set; }

        public ParameterCarrier[] ParameterCarriers { get; private set; }
    }

    [Serializable]
    internal class InvokeMethodResponse : TransporterResponse
    {
        public InvokeResult InvokeResult { get; set; }
    }

    [Serializable]
    internal class CreateHostWindowRequest : TransporterRequest
    {
        public HostWindowConfiguration WindowConfiguration { get; set; }

        /// <summary>
        /// The close handler, UI function and status object travel as ObjectReference rather than
        /// as objects.
        /// </summary>
        public ObjectReference CloseRequestHandler { get; set; }

        public ObjectReference DtmUiFunction { get; set; }

        public ObjectReference UiStatus { get; set; }
    }

    [Serializable]
    internal class CreateHostWindowResponse : TransporterResponse
    {
        public HostWindowReference WindowReference { get; set; }
    }

    [Serializable]
    internal class ShowHostWindowRequest : TransporterRequest
    {
        public HostWindowReference WindowReference { get; set; }
    }

    [Serializable]
    internal class ShowHostWindowResponse : TransporterResponse
    {
        /// <summary>
        /// The handle travels as long, which holds a native handle from either a 32-bit or a 64-bit
        /// process.
        /// </summary>
        public long WindowHandle { get; set; }
    }

    [Serializable]
    internal class CreateClientWindowRequest : TransporterRequest
    {
        public ObjectReference DtmUiFunction { get; set; }
    }

    [Serializable]
    internal class CreateClientWindowResponse : TransporterResponse
    {
        public long WindowHandle { get; set; }
    }

    [Serializable]
    internal class CloseDtmUserInterfaceRequest : TransporterRequest
    {
        public HostWindowReference WindowReference { get; set; }
    }

    [Serializable]
    internal class CloseDtmUserInterfaceResponse : TransporterResponse
    {
    }

    /// <summary>
    /// Names the object to release by the ObjectReference it was handed out under.
    /// </summary>
    [Serializable]
    internal class DisposeRequest : TransporterRequest
    {
        public ObjectReference Target { get; set; }
    }

    [Serializable]
    internal class DisposeResponse : TransporterResponse
    {
    }

    [Serializable]
    internal class ChangeCultureRequest : TransporterRequest
    {
        public string CultureName { get; set; }
    }

    [Serializable]
    internal class ChangeCultureResponse : TransporterResponse
    {
    }
}
