/*
 * Server side of the ISurrogateManager transporter, which also lets local code call back over the
 * same channel. HandleRequest tests each incoming request by runtime type, calls the matching
 * local service method and wraps the result in the matching response. The first match wins, and
 * any unknown type throws NotImplementedException. The IGenericInvocation members work in the
 * other direction: they send Dispose and InvokeMethod requests and wait for the answer. The UI
 * culture is shared state. It is captured at construction and restored at the start of every
 * request. DTM and DTM UI loads override it for their own request, and ChangeCulture replaces the
 * stored value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Common.Transporters;

namespace Cynorix.ClrExtension.Common.Surrogate
{
  internal class SurrogateManagerServiceHost : TransporterServer<ISurrogateManager>, IGenericInvocation
  {
    /// <summary>
    /// Restored on each handled request; only a ChangeCultureRequest replaces it.
    /// </summary>
    private CultureInfo _currentUiCulture;

    public SurrogateManagerServiceHost ( ISurrogateManager localService )
      : base ( localService )
    {
      _currentUiCulture = Thread.CurrentThread.CurrentUICulture;
    }

    #region IGenericInvocation Member

    /// <summary>
    /// Explicit implementation, so it can only be reached through IGenericInvocation.
    /// </summary>
    void IGenericInvocation.InvokeDispose ( ObjectReference target )
    {
      var request = new DisposeRequest
      {
        Target = target,
      };
      // Blocks until the response arrives; the response carries nothing that is used here.
      ExecuteSynchroneousRequest<DisposeRequest, DisposeResponse> ( request );
    }

    InvokeResult IGenericInvocation.InvokeMethod ( ObjectReference target, MethodReference method, IEnumerable< ParameterCarrier > parameterCarriers )
    {
      var request = new InvokeMethodRequest( target, method, parameterCarriers );
      var response = ExecuteSynchroneousRequest<InvokeMethodRequest, InvokeMethodResponse> ( request );
      return response.InvokeResult;
    }

    #endregion

    #region TransporterServer<ISurrogateManager>

    [ SuppressMessage ( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" ) ]
    protected override TransporterResponse HandleRequest ( TransporterRequest request )
    {
      // Reset first, so a culture that an earlier load request set on this thread does not carry
      // over to this request.
      Thread.CurrentThread.CurrentUICulture = _currentUiCulture;

      var loadDtmRequest = ( request as LoadDtmRequest );
      if ( loadDtmRequest != null )
      {
        // An unknown culture name throws from the CultureInfo constructor, before any DTM is
        // loaded.
        var uiCulture = new CultureInfo ( loadDtmRequest.UiCulture );
        Thread.CurrentThread.CurrentUICulture = uiCulture;

        ObjectReference result = LocalService.LoadDtm ( loadDtmRequest.LoadingInfo );

        // The root path is read from the loading info after LoadDtm returns, so the response
        // reports its value as it stands after the call.
        var response = new LoadDtmResponse
      {
        DtmReference = result,
        ResolvedDtmRootPath = loadDtmRequest.LoadingInfo.DtmRootPath,
      };
        return response;
      }

      var loadDtmInfoBuilder = ( request as LoadDtmInfoBuilderRequest );
      if ( loadDtmInfoBuilder != null )
      {
        // Unlike the DTM and DTM UI loads, this runs under the restored stored culture.
        ObjectReference result = LocalService.LoadDtmInfoBuilder( loadDtmInfoBuilder.LoadingInfo);

        var response = new LoadDtmInfoBuilderResponse
      {
        DtmInfoReference = result,
        ResolvedDtmRootPath = loadDtmInfoBuilder.LoadingInfo.DtmRootPath,
      };
        return response;
      }

      var loadStaticFunctionRequest = ( request as LoadStaticFunctionRequest );
      if ( loadStaticFunctionRequest != null )
      {
        ObjectReference result = LocalService.LoadStaticFunction ( loadStaticFunctionRequest.LoadingInfo );

        var response = new LoadStaticFunctionResponse
      {
        StaticFunctionReference = result,
        ResolvedDtmRootPath = loadStaticFunctionRequest.LoadingInfo.DtmRootPath,
      };
        return response;
      }

      var loadDtmUiRequest = ( request as LoadDtmUiRequest );
      if ( loadDtmUiRequest != null )
      {
        var uiCulture = new CultureInfo ( loadDtmUiRequest.UiCulture );
        Thread.CurrentThread.CurrentUICulture = uiCulture;

        ObjectReference result = LocalService.LoadDtmUi ( loadDtmUiRequest.LoadingInfo );

        var response = new LoadDtmUiResponse
      {
        DtmUiReference = result,
        ResolvedDtmRootPath = loadDtmUiRequest.LoadingInfo.DtmRootPath,
      };
        return response;
      }

      var initializeRequest = ( request as InitializeRequest );
      if ( initializeRequest != null )
      {
        var response = new InitializeResponse();
        // The response object exists before the call, but if Initialize throws the exception
        // propagates and no response is returned.
        LocalService.Initialize ( initializeRequest.InteractionManagerConfiguration, initializeRequest.AppDomainExtensionConfiguration);
        return response;
      }

      var invokeMethodRequest = ( request as InvokeMethodRequest );
      if ( invokeMethodRequest != null )
      {
        InvokeResult result = LocalService.InvokeMethod ( invokeMethodRequest.Target, invokeMethodRequest.Method, invokeMethodRequest.ParameterCarriers );

        var response = new InvokeMethodResponse
      {
        InvokeResult = result,
      };
        return response;
      }

      var createHostWindowRequest = ( request as CreateHostWindowRequest );
      if ( createHostWindowRequest != null )
      {
        HostWindowReference windowReference = LocalService.CreateHostWindow ( createHostWindowRequest.WindowConfiguration, createHostWindowRequest.CloseRequestHandler, createHostWindowRequest.DtmUiFunction, createHostWindowRequest.UiStatus );

        var response = new CreateHostWindowResponse
      {
        WindowReference = windowReference,
      };
        return response;
      }

      var showHostWindowRequest = ( request as ShowHostWindowRequest );
      if ( showHostWindowRequest != null )
      {
        IntPtr windowHandle = LocalService.ShowHostWindow ( showHostWindowRequest.WindowReference );

        var response = new ShowHostWindowResponse();
        // A zero handle leaves WindowHandle at its default, while the client-window branch below
        // always copies the handle, even when it is zero.
        if ( windowHandle != IntPtr.Zero )
        {
          response.WindowHandle = windowHandle.ToInt64();
        }

        return response;
      }

      var createClientWindowRequest = ( request as CreateClientWindowRequest );
      if ( createClientWindowRequest != null )
      {
        IntPtr windowHandle = LocalService.CreateClientWindow ( createClientWindowRequest.DtmUiFunction );

        var response = new CreateClientWindowResponse
      {
        WindowHandle = windowHandle.ToInt64(),
      };
        return response;
      }

      var closeDtmUserInterfaceRequest = ( request as CloseDtmUserInterfaceRequest );
      if ( closeDtmUserInterfaceRequest != null )
      {
        var response = new CloseDtmUserInterfaceResponse ( );

        LocalService.CloseDtmUserInterface ( closeDtmUserInterfaceRequest.WindowReference );

        return response;
      }

      var disposeRequest = ( request as DisposeRequest );
      if ( disposeRequest != null )
      {
        LocalService.InvokeDispose ( disposeRequest.Target );

        var response = new DisposeResponse ( );
        return response;
      }

      var changeCultureRequest = ( request as ChangeCultureRequest );
      if ( changeCultureRequest != null )
      {
        // Storing the new culture makes every later request restore it at its start; the service
        // is told of it as well.
        _currentUiCulture = new CultureInfo(changeCultureRequest.CultureName);
        LocalService.ChangeCulture(_currentUiCulture);

        var response = new ChangeCultureResponse ( );
        return response;
      }
      
      // Reached for any request type that none of the checks above matched.
      throw new NotImplementedException ( );
    }
    #endregion
  }
}
