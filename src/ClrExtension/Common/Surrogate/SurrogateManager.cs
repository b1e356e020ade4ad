using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using Cynorix.ClrExtension.Common;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;
using Cynorix.ClrExtension.Exceptions;
using Fdt;
using Fdt.Deployment;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;
using Fdt.InteractionManagement.Configuration;
using OEMFDTContainer.Runtime.Fdt2Runtime.InteractionManagers;
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;
using Frame = Fdt.Frame;


namespace Cynorix.ClrExtension.Common.Surrogate
{
	internal class  SurrogateManager :  ISurrogateManager
	{
		#region Constants

		public const int GWL_STYLE = -16;
		public const int VK_SHIFT = 16;
		public const int VK_CONTROL = 17;
		public const int VK_MENU = 18;
		public const uint WS_CHILD = 0x40000000;
		public const uint WS_CLIPCHILDREN = 0x02000000;
		public const uint SWP_FRAMECHANGED = 0x0020;
		public const uint SWP_NOSIZE = 0x0001;
		public const uint SWP_NOMOVE = 0x0002;
		public const uint SWP_NOZORDER = 0x0004;
		public const uint SWP_NOACTIVATE = 0x0010;
		public const uint SWP_ASYNCWINDOWPOS = 0x4000;
		public const uint WM_KEYFIRST = 0x0100;
		public const uint WM_KEYDOWN = 0x0100;
		public const uint WM_KEYUP = 0x0101;
		public const uint WM_CHAR = 0x0102;
		public const uint WM_DEADCHAR = 0x0103;
		public const uint WM_SYSKEYDOWN = 0x0104;
		public const uint WM_SYSKEYUP = 0x0105;
		public const uint WM_SYSCHAR = 0x0106;
		public const uint WM_SYSDEADCHAR = 0x0107;
		public const uint WM_KEYLAST = 0x0108;
		public const uint WM_IME_STARTCOMPOSITION = 0x010D;
		public const uint WM_IME_ENDCOMPOSITION = 0x010E;
		public const uint WM_IME_COMPOSITION = 0x010F;
		public const uint WM_IME_KEYLAST = 0x010F;

		#endregion   /* Constants */

		#region Fields

		private readonly Thread _mainGuiThread;
		private readonly Thread _serverThread;
		private IInteractionManager _interactionManager;
		private IManagedObjectTable _managedObjectTable;
		private IUiHost _uiHost;
		private List<HostWindowInfo> _hostWindows;
		private IGenericInvocation _remoteInvocation;
		private AppDomainExtension.AppDomainExtensionManager _appDomainLoader;
		private AppDomainExtension.Configuration.AppDomainExtensionConfiguration _appDomainConfiguration;

		#endregion   /* Fields */


		#region Constructors

		public SurrogateManager(Thread mainGuiThread)
		{
			_mainGuiThread = mainGuiThread;
			_serverThread = Thread.CurrentThread;
		}

		#endregion   /* Constructors */

		#region Methods

		public void Setup(IGenericInvocation remoteInvocation, IManagedObjectTable managedObjectTable)
		{
			_managedObjectTable = managedObjectTable;
			_remoteInvocation = remoteInvocation;
		}

		public void Dispose()
		{
			if (_interactionManager != null)
			{
				var disposableInteractionManager = _interactionManager as IDisposable;
				if (disposableInteractionManager != null)
				{
					disposableInteractionManager.Dispose();
				}
			}
			if (_appDomainLoader != null)
			{
				_appDomainLoader.Dispose();
				_appDomainLoader = null;
			}
		}

#if !SILVERLIGHT
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The object will be disposed later.")]
#endif   //SILVERLIGHT
		public void Initialize(String serializedInteractionManagerConfiguration, String appDomainExtensionConfiguration)
		{
			_uiHost = new UiHost();

			if (string.IsNullOrEmpty(appDomainExtensionConfiguration))
			{
				_appDomainConfiguration = new
					AppDomainExtension.Configuration.AppDomainExtensionConfiguration
					{
						AppDomainCreationMode = AppDomainExtension.Configuration.AppDomainCreationMode.CreateFrame
					};
			}
			else
			{
				_appDomainConfiguration = DeserialzieAppDomainConfiguration(appDomainExtensionConfiguration);
			}

			_appDomainLoader = new AppDomainExtension.AppDomainExtensionManager(_uiHost, _appDomainConfiguration, InteractionManagerConfigLoader.LoadConfiguration());

			_hostWindows = new List<HostWindowInfo>();

			InteractionManagerConfiguration config = null;
			if (!string.IsNullOrEmpty(serializedInteractionManagerConfiguration))
			{
				
				using (XmlReader reader = XmlReader.Create(new StringReader(serializedInteractionManagerConfiguration)))
				{
					var dataContractSerializer = new DataContractSerializer(typeof(InteractionManagerConfiguration));
					config = (InteractionManagerConfiguration)dataContractSerializer.ReadObject(reader);
				}
			}

			if (config != null)
			{
				_interactionManager = new InteractionManager(config);
			}
			else
			{
				_interactionManager = new InteractionManager();
			}

			_interactionManager.Initialize(true);
		}

		public ObjectReference LoadDtm(DtmObjectLoadingInfo objectLoadingInfo)
		{
			IDtm dtm;

			DynamicClassReference dtmObjectRef = objectLoadingInfo.DtmObjectRef;
			try
			{
				dtm = _interactionManager.LoadDtm(objectLoadingInfo);
			}
			catch (Exception e)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(dtmObjectRef), e);
			}

			if (dtm == null)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(dtmObjectRef));
			}

			return _managedObjectTable.AddLocalObject(dtm);
		}

		public ObjectReference LoadDtmUi(DtmObjectLoadingInfo objectLoadingInfo)
		{
			return App.SynchronizationContext.Send(DoLoadDtmUi, objectLoadingInfo);
		}

		public ObjectReference LoadDtmInfoBuilder(DtmObjectLoadingInfo objectLoadingInfo)
		{
			IDtmInfoBuilder dtmInfoBuilder;

			DynamicClassReference dtmObjectRef = objectLoadingInfo.DtmObjectRef;
			try
			{
				dtmInfoBuilder = _interactionManager.LoadDtmInfoBuilder(objectLoadingInfo);
			}
			catch (Exception e)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(dtmObjectRef), e);
			}

			if (dtmInfoBuilder == null)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(dtmObjectRef));
			}

			return _managedObjectTable.AddLocalObject(dtmInfoBuilder);
		}

		public ObjectReference LoadStaticFunction(DtmObjectLoadingInfo objectLoadingInfo)
		{
			IStaticFunction staticFunction;

			DynamicClassReference dtmObjectRef = objectLoadingInfo.DtmObjectRef;
			try
			{
				staticFunction = _interactionManager.LoadStaticFunction(objectLoadingInfo);
			}
			catch (Exception e)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(dtmObjectRef), e);
			}

			if (staticFunction == null)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(dtmObjectRef));
			}

			return _managedObjectTable.AddLocalObject(staticFunction);
		}

		public HostWindowReference CreateHostWindow(HostWindowConfiguration hostWindowConfiguration, ObjectReference closeRequestHandler,
			ObjectReference dtmUiFunctionRef, ObjectReference dtmUiStatus)
		{
			IDtmUiFunction dtmUiFunctionObj;
			Type dtmUiFunctionType = TypeParser.GetType(dtmUiFunctionRef.ImplementedInterface);

			if (dtmUiFunctionType == typeof(IDtmUiFunctionModal))
			{
				dtmUiFunctionObj = _managedObjectTable.GetObject<IDtmUiFunctionModal>(dtmUiFunctionRef);
			}
			else if (dtmUiFunctionType == typeof(IDtmUiFunctionNonModal))
			{
				dtmUiFunctionObj = _managedObjectTable.GetObject<IDtmUiFunctionNonModal>(dtmUiFunctionRef);
			}
			else
			{
				dtmUiFunctionObj = _managedObjectTable.GetObject<IDtmUiFunction>(dtmUiFunctionRef);
			}

			if (dtmUiFunctionObj == null)
			{
				throw new ArgumentException(Resources.CouldNotFoundSpecifiedDtmUiFunction, "dtmUiFunctionRef");
			}

			IUiStatusFacade uiStatusFacade = null;

			if (dtmUiStatus != null)
			{
				uiStatusFacade = (IUiStatusFacade)_managedObjectTable.GetOrAddRemoteObject(dtmUiStatus);
			}

			if (_appDomainConfiguration.AppDomainCreationMode != AppDomainExtension.Configuration.AppDomainCreationMode.CreateFrame)
			{
				HostWindowReference reference = _appDomainLoader.CreateHostWindow(hostWindowConfiguration, HandleUiCloseRequest, dtmUiFunctionObj, uiStatusFacade);
				_hostWindows.Add(new HostWindowInfo(HandleUiCloseRequest) { CloseRequestHandler = closeRequestHandler, WindowReference = reference });
				return reference;
			}

			IStandardActions standardActions = null;
			IApplicationSpecificActions customActions = null;
			IDtmUiFunctionNonModal nonModalUiFunction = dtmUiFunctionObj as IDtmUiFunctionNonModal;

			if (nonModalUiFunction != null)
			{
				try
				{
					standardActions = nonModalUiFunction.StandardActions;
					customActions = nonModalUiFunction.CustomActions;
				}
				catch (NotImplementedException)
				{
					//ignore, the DTM is not triggered to display status messages
				}
			}
			IUiHostWindow uiHostWindow = _uiHost.CreateWindow(hostWindowConfiguration, uiStatusFacade, standardActions, customActions);

			var hostWindowInfo = new HostWindowInfo(HandleUiCloseRequest)
									{
										Window = uiHostWindow,
										CloseRequestHandler = closeRequestHandler,
										WindowReference = new HostWindowReference(Guid.NewGuid()),
										DtmUiFunction = dtmUiFunctionObj
									};
			_hostWindows.Add(hostWindowInfo);
			return hostWindowInfo.WindowReference;
		}

		public IntPtr ShowHostWindow(HostWindowReference hostWindowReference)
		{
			if (_appDomainConfiguration.AppDomainCreationMode != AppDomainExtension.Configuration.AppDomainCreationMode.CreateFrame)
			{
				return _appDomainLoader.ShowHostWindowEx(hostWindowReference);
			}

			var hostWindowInfo = _hostWindows.FirstOrDefault(it => it.WindowReference.Reference == hostWindowReference.Reference);

			if (hostWindowInfo == null)
			{
				return IntPtr.Zero;
			}

			var uiControl = hostWindowInfo.DtmUiFunction as IDtmUiControlFunction;
			if (uiControl == null)
			{
				return IntPtr.Zero;
			}

			object createdControl = App.SynchronizationContext.Send(() => uiControl.CreateControl());

			// handling win forms
			Forms.Control ctrl = createdControl as Forms.Control;
			if (ctrl != null)
			{
				hostWindowInfo.Window.HostWinFormsControl(ctrl);
				return hostWindowInfo.Window.Win32Handle;
			}

			// handling WPF
			UIElement frameworkElement = createdControl as UIElement;
			if (frameworkElement != null)
			{
				hostWindowInfo.Window.HostWpfControl(frameworkElement);
				return hostWindowInfo.Window.Win32Handle;
			}
			return IntPtr.Zero;
		}

	

		public IntPtr CreateClientWindow(ObjectReference dtmUiFunctionRef)
		{
			IDtmUiControlFunction dtmUiControlFunction;

			Type dtmUiFunctionType = TypeParser.GetType(dtmUiFunctionRef.ImplementedInterface);
			if (dtmUiFunctionType == typeof(IDtmUiFunctionModal))
			{
				dtmUiControlFunction = _managedObjectTable.GetObject<IDtmUiFunctionModal>(dtmUiFunctionRef);
			}
			else if (dtmUiFunctionType == typeof(IDtmUiFunctionNonModal))
			{
				dtmUiControlFunction = _managedObjectTable.GetObject<IDtmUiFunctionNonModal>(dtmUiFunctionRef);
			}
			else
			{
				dtmUiControlFunction = _managedObjectTable.GetObject<IDtmUiControlFunction>(dtmUiFunctionRef);
			}

			if (dtmUiControlFunction == null)
			{
				throw new ArgumentException(Resources.CouldNotFoundSpecifiedDtmUiFunction, "dtmUiFunctionRef");
			}

			return App.SynchronizationContext.Send(() => CreateClientWindow(dtmUiControlFunction));
		}

		private IntPtr CreateClientWindow(IDtmUiControlFunction dtmUiControlFunction)
		{
			if (_appDomainConfiguration.AppDomainCreationMode != AppDomainExtension.Configuration.AppDomainCreationMode.CreateFrame)
			{
				return _appDomainLoader.CreateClientWindow(dtmUiControlFunction);
			}

			object createdControl = dtmUiControlFunction.CreateControl();
			return CreateClientWindow(createdControl);
		}

		internal static IntPtr CreateClientWindow(object createdControl)
		{
			var win = new HwndSource(new HwndSourceParameters("TODO")
			{
				WindowStyle = 0
			});

			// Remove the window bar
			// Set the style from WS_POPUP to WS_CHILD
			// To make sure the WPF Control will be brought to the top of the z-order, call SetWindowPos
			 IntPtr hWnd = win.Handle;
			NativeMethods.SetWindowLong(hWnd, GWL_STYLE, WS_CHILD | WS_CLIPCHILDREN);
			NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, SWP_FRAMECHANGED | SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER);

			win.SizeToContent = SizeToContent.Manual;

			

			WpfHost dtmWpfControl = new WpfHost(win);
			dtmWpfControl.SetContent(createdControl);

			var inputSite = new InputSite(win);
			((IKeyboardInputSink)win).KeyboardInputSite = inputSite;
			inputSite.TabbingFinished += dtmWpfControl.MoveFocusToRemoteParentWindow;

			win.RootVisual = dtmWpfControl;
			win.AddHook(dtmWpfControl.WndHook);

			return hWnd;
			
		}

		public void CloseDtmUserInterface(HostWindowReference hostWindowReference)
		{
			HostWindowInfo hostWindowInfo = _hostWindows.FirstOrDefault(it => it.WindowReference.Reference == hostWindowReference.Reference);

			if (_appDomainConfiguration.AppDomainCreationMode != AppDomainExtension.Configuration.AppDomainCreationMode.CreateFrame)
			{
				_appDomainLoader.CloseHostWindow(hostWindowReference);
				_hostWindows.Remove(hostWindowInfo);
				return;
			}

			hostWindowInfo.Window.ForceClose();
			
			_hostWindows.Remove(hostWindowInfo);

			// break circular reference
			hostWindowInfo.Cleanup();
		}

		public void ChangeCulture(System.Globalization.CultureInfo culture)
		{
			_mainGuiThread.CurrentUICulture = culture;
			_serverThread.CurrentUICulture = culture;
		}

		#endregion   /* Methods */

		#region Generic Invocation

		public InvokeResult InvokeMethod(ObjectReference target, MethodReference method, IEnumerable<ParameterCarrier> parameterCarriers)
		{
			return _managedObjectTable.LocalInvocation.InvokeMethod(target, method, parameterCarriers);
		}

		public void InvokeDispose(ObjectReference target)
		{
			_managedObjectTable.LocalInvocation.InvokeDispose(target);
		}

		#endregion   /* Generic Invocation */

		#region Help methods

		private static string FormatLoadErrorMessage(DtmObjectLoadingInfo objectLoadingInfo)
		{
			var sb = new StringBuilder();

			AssemblyInfo assemblyInfo = objectLoadingInfo.DtmObjectRef.AssemblyInfo;

			sb.AppendLine("Failed to load a DTM object in the surrogate process.");
			sb.Append("Assembly Path: ");
			if (assemblyInfo != null && assemblyInfo.Path != null)
			{
				sb.AppendLine(assemblyInfo.Path.ToString());
			}
			else
			{
				sb.AppendLine("(null)");
			}
			sb.Append("Assembly Name: ");
			if (assemblyInfo != null && assemblyInfo.Name != null)
			{
				sb.AppendLine(assemblyInfo.Name);
			}
			else
			{
				sb.AppendLine("(null)");
			}
			string className = objectLoadingInfo.DtmObjectRef.ClassName;
			sb.Append("Class Name: ");
			sb.AppendLine(className != null ? className : "(null)");
			return sb.ToString();
		}

		private static string FormatLoadErrorMessage(DynamicClassReference classReference)
		{
			var sb = new StringBuilder();

			sb.AppendLine("Failed to load a DTM object in the surrogate process.");
			sb.Append("Assembly Path: ");
			if (classReference.AssemblyInfo != null && classReference.AssemblyInfo.Path != null)
			{
				sb.AppendLine(classReference.AssemblyInfo.Path.ToString());
			}
			else
			{
				sb.AppendLine("(null)");
			}
			sb.Append("Assembly Name: ");
			if (classReference.AssemblyInfo != null && classReference.AssemblyInfo.Name != null)
			{
				sb.AppendLine(classReference.AssemblyInfo.Name);
			}
			else
			{
				sb.AppendLine("(null)");
			}
			sb.Append("Class Name: ");
			sb.AppendLine(classReference.ClassName != null ? classReference.ClassName : "(null)");
			return sb.ToString();
		}

		private static string GetClassName(UiFunctionInfo uiFunctionInfo)
		{
			if (uiFunctionInfo is UiControlFunctionInfo)
			{
				return uiFunctionInfo.ClassName;
			}
			if (uiFunctionInfo is UiAppFunctionInfo)
			{
				return uiFunctionInfo.ClassName;
			}
			if (uiFunctionInfo is UiCommandFunctionInfo)
			{
				return uiFunctionInfo.ClassName;
			}
			return null;
		}

		#region Wrappers

		private ObjectReference DoLoadDtmUi(DtmObjectLoadingInfo objectLoadingInfo)
		{
			IDtmUiFunction dtmUiFunction;
			try
			{
				if (_appDomainConfiguration.AppDomainCreationMode != AppDomainExtension.Configuration.AppDomainCreationMode.CreateFrame)
				{
					dtmUiFunction = _appDomainLoader.CreateDtmUiFunctionProxy(objectLoadingInfo);
				}
				else
				{
					dtmUiFunction = _interactionManager.LoadDtmUiFunction(objectLoadingInfo);
				}
			}
			catch (Exception e)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(objectLoadingInfo), e);
			}
			if (dtmUiFunction == null)
			{
				throw new ClrExtensionException(FormatLoadErrorMessage(objectLoadingInfo));
			}

			var dualModeUiFunction = dtmUiFunction as IDtmUiFunctionDualMode;
			if (dualModeUiFunction != null)
			{
				return _managedObjectTable.AddLocalObject<IDtmUiFunctionDualMode>(dualModeUiFunction);
			}

			var nonModalUiFunction = dtmUiFunction as IDtmUiFunctionNonModal;
			if (nonModalUiFunction != null)
			{
				return _managedObjectTable.AddLocalObject(nonModalUiFunction);
			}

			var modalUiFunction = dtmUiFunction as IDtmUiFunctionModal;
			if (modalUiFunction != null)
			{
				return _managedObjectTable.AddLocalObject(modalUiFunction);
			}
			
			if (dtmUiFunction is ICommandFunction)
			{
				// In a case that the DTM return an ICommandFunction and an IDtmUiFunctionXXX, CAL seems to prefer the IDtmUiFunctionXXX.
				var dtmUiCommandFunction = new DtmUiCommandFunctionWrapper(dtmUiFunction);
				return _managedObjectTable.AddLocalObject(dtmUiCommandFunction);
			}

			return _managedObjectTable.AddLocalObject(dtmUiFunction);
		}

		private static AppDomainExtension.Configuration.AppDomainExtensionConfiguration DeserialzieAppDomainConfiguration(String configurationXml)
		{
			using (var stringReader = new StringReader(configurationXml))
			{
				using (XmlReader reader = XmlReader.Create(stringReader))
				{
					var dataContractSerializer = new DataContractSerializer(typeof(AppDomainExtension.Configuration.AppDomainExtensionConfiguration));
					return (AppDomainExtension.Configuration.AppDomainExtensionConfiguration)dataContractSerializer.ReadObject(reader);
				}
			}
		}

		#endregion   /* Wrappers */

		private void HandleUiCloseRequest(HostWindowReference windowReference)
		{
			HostWindowInfo hostWindowInfo = _hostWindows.FirstOrDefault(it => it.WindowReference.Reference == windowReference.Reference);

			var methodRef = new MethodReference(MethodType.HostWindowReference);
			ParameterCarrier[] parameterCarriers = { ParameterCarrier.Create(hostWindowInfo.WindowReference) };

			_remoteInvocation.InvokeMethod(hostWindowInfo.CloseRequestHandler, methodRef, parameterCarriers);
		}

		#endregion   /* Help methods */

		#region Nested Types

		private class HostWindowInfo
		{
			private readonly Action<HostWindowReference> _closeRequest;

			private IUiHostWindow _window;

			public HostWindowInfo(Action<HostWindowReference> closeRequest)
			{
				_closeRequest = closeRequest;
			}

			public IUiHostWindow Window
			{
				get
				{
					return _window;
				}
				set
				{
					if (_window != null)
					{
						_window.UiControlLoaded -= HandleUiControlLoaded;
						_window.UiCloseRequest -= HandleCloseRequest;
					}
					_window = value;
					_window.UiControlLoaded += HandleUiControlLoaded;
					_window.UiCloseRequest += HandleCloseRequest;
				}
			}

			public HostWindowReference WindowReference { get; set; }

			public ObjectReference CloseRequestHandler { get; set; }

			public IDtmUiFunction DtmUiFunction { get; set; }

			public void Cleanup()
			{
				if (_window != null)
				{
					_window.UiControlLoaded -= HandleUiControlLoaded;
					_window.UiCloseRequest -= HandleCloseRequest;
				}
				_window = null;
			}

			private void HandleCloseRequest()
			{
				_closeRequest(WindowReference);
			}

			private void HandleUiControlLoaded()
			{
				var controlFunction = DtmUiFunction as IDtmUiControlFunction;
				if (controlFunction != null)
				{
					controlFunction.ControlLoaded();
				}
			}
		}

		private class DtmDualModeUiWrapper : IDtmUiFunctionDualMode
		{
			private readonly IDtmUiFunctionNonModal _nonModal;
			private readonly IDtmUiFunctionModal _modal;

			public DtmDualModeUiWrapper(object dualModeUi)
			{
				if (dualModeUi == null)
				{
					throw new ArgumentNullException("dualModeUi");
				}

				_nonModal = dualModeUi as IDtmUiFunctionNonModal;
				if (_nonModal == null)
				{
					throw new ArgumentException(string.Format("The dual mode UI should implements the interface {0}.", typeof(IDtmUiFunctionNonModal).Name), "dualModeUi");
				}

				_modal = dualModeUi as IDtmUiFunctionModal;
				if (_modal == null)
				{
					throw new ArgumentException(string.Format("The dual mode UI should implements the interface {0}.", typeof(IDtmUiFunctionModal).Name), "dualModeUi");
				}

				_nonModal.DataSourceChanged += HandleDataSourceChanged;
				_nonModal.ParametersSummaryStateChanged += HandleParametersSummaryStateChanged;
				_nonModal.ServiceModeActiveChanged += HandleServiceModeActiveChanged;
			}

			#region IDtmUiFunction

			public IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, Frame.IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState)
			{
				return _nonModal.BeginInit(dtmRootPath, functionId, initData, dtmTypeInfo, dtmUiMessaging, userInfo, frame, closeMeRequestCallback, invokeId, showIdentificationArea, progress, callback, asyncState);
			}

			public void EndInit(IAsyncResult asyncResult)
			{
				_nonModal.EndInit(asyncResult);
			}

			public IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState)
			{
				return _nonModal.BeginClose(progress, callback, asyncState);
			}

			public FunctionResult EndClose(IAsyncResult asyncResult)
			{
				return _nonModal.EndClose(asyncResult);
			}

			public string DtmSystemGuiLabel
			{
				get
				{
					return _nonModal.DtmSystemGuiLabel;
				}
				set
				{
					_nonModal.DtmSystemGuiLabel = value;
				}
			}

			public Frame.TraceEventType TraceLevel
			{
				get
				{
					return _nonModal.TraceLevel;
				}
				set
				{
					_nonModal.TraceLevel = value;
				}
			}

			#endregion   /* IDtmUiFunction */

			#region IDtmUiControlFunction

			public object CreateControl()
			{
				return _nonModal.CreateControl();
			}

			public void ControlLoaded()
			{
				_nonModal.ControlLoaded();
			}

			#endregion   /* IDtmUiControlFunction */

			#region IDtmUiFunctionDualMode

			public UiOperationMode OperationMode
			{
				get
				{
					return _nonModal.OperationMode;
				}
			}

			public ParametersSummaryState CurrentParameterSummaryState
			{
				get
				{
					return _nonModal.CurrentParameterSummaryState;
				}
			}

			public DataSource CurrentDataSource
			{
				get
				{
					return _nonModal.CurrentDataSource;
				}
			}

			public IApplicationSpecificActions CustomActions
			{
				get
				{
					return _nonModal.CustomActions;
				}
			}

			public IStandardActions StandardActions
			{
				get
				{
					return _nonModal.StandardActions;
				}
			}

			public event DataSourceChangedHandler DataSourceChanged;

			public event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

			public event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

			#endregion   /* IDtmUiFunctionDualMode */

			#region Event Forwarding

			private void InvokeDataSourceChanged(DataSource newDataSource)
			{
				DataSourceChangedHandler handler = DataSourceChanged;
				if (handler != null)
				{
					handler(newDataSource);
				}
			}

			private void InvokeParametersSummaryStateChanged(ParametersSummaryState newSummaryState)
			{
				ParametersSummaryStateChangedHandler handler = ParametersSummaryStateChanged;
				if (handler != null)
				{
					handler(newSummaryState);
				}
			}

			private void InvokeServiceModeActiveChanged(bool serviceModeIsActive, string descriptor)
			{
				ServiceModeActiveChangedHandler handler = ServiceModeActiveChanged;
				if (handler != null)
				{
					handler(serviceModeIsActive, descriptor);
				}
			}

			private void HandleDataSourceChanged(DataSource newDataSource)
			{
				InvokeDataSourceChanged(newDataSource);
			}
			private void HandleParametersSummaryStateChanged(ParametersSummaryState newSummaryState)
			{
				InvokeParametersSummaryStateChanged(newSummaryState);
			}
			private void HandleServiceModeActiveChanged(bool serviceModeIsActive, string descriptor)
			{
				InvokeServiceModeActiveChanged(serviceModeIsActive, descriptor);
			}
			#endregion   /* Event Forwarding */
		}

		private class DtmUiCommandFunctionWrapper : IDtmUiCommandFunction
		{
			private readonly IDtmUiFunction _uiFunction;
			private readonly ICommandFunction _commandFunction;

			public DtmUiCommandFunctionWrapper(object uiCommandFunction)
			{
				if (uiCommandFunction == null)
				{
					throw new ArgumentNullException("uiCommandFunction");
				}

				_uiFunction = uiCommandFunction as IDtmUiFunction;
				if (_uiFunction == null)
				{
					throw new ArgumentException(string.Format("The DTM UI Command Function should implements the interface {0}.", typeof(IDtmUiFunctionNonModal).Name), "uiCommandFunction");
				}

				_commandFunction = uiCommandFunction as ICommandFunction;
				if (_commandFunction == null)
				{
					throw new ArgumentException(string.Format("The DTM UI Command Function should implements the interface {0}.", typeof(IDtmUiFunctionModal).Name), "uiCommandFunction");
				}
			}

			public IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, Frame.IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState)
			{
				return _uiFunction.BeginInit(dtmRootPath, functionId, initData, dtmTypeInfo, dtmUiMessaging, userInfo, frame, closeMeRequestCallback, invokeId, showIdentificationArea, progress, callback, asyncState);
			}

			public void EndInit(IAsyncResult asyncResult)
			{
				_uiFunction.EndInit(asyncResult);
			}

			public IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState)
			{
				return _uiFunction.BeginClose(progress, callback, asyncState);
			}

			public FunctionResult EndClose(IAsyncResult asyncResult)
			{
				return _uiFunction.EndClose(asyncResult);
			}

			public string DtmSystemGuiLabel
			{
				get
				{
					return _uiFunction.DtmSystemGuiLabel;
				}
				set
				{
					_uiFunction.DtmSystemGuiLabel = value;
				}
			}

			public Frame.TraceEventType TraceLevel
			{
				get
				{
					return _uiFunction.TraceLevel;
				}
				set
				{
					_uiFunction.TraceLevel = value;
				}
			}

			public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
			{
				return _commandFunction.BeginExecute(functionId, parameters, progress, callback, asyncState);
			}

			public void CancelExecute(IAsyncResult asyncResult)
			{
				_commandFunction.CancelExecute(asyncResult);
			}

			public FunctionResult EndExecute(IAsyncResult asyncResult)
			{
				return _commandFunction.EndExecute(asyncResult);
			}
		}

		#endregion   /* Nested Types */
	}
}
