/*
 * Loads each DTM user interface into its own AppDomain, rooted at the DTM's folder, and returns a
 * proxy to it. It also tracks host windows under a fresh Guid. CreateDtmUiFunctionProxy creates
 * the domain and builds a DtmUiLoader inside it. The domain is kept only when the loader returns a
 * UI function. CreateHostWindow registers a window for a proxy. ShowHostWindowEx later asks that
 * proxy's loader for a native client window and embeds it in the host. A window must be created
 * before it can be shown or closed, because both look it up by its reference. Dispose closes every
 * registered window and then unloads every kept domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cynorix.ClrExtension.Common.AppDomainExtension.Configuration;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.Surrogate;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.AppDomainExtension
{
    internal class AppDomainExtensionManager : IDisposable
    {
        /// <summary>
        /// Win32 SetWindowPos flag that makes the window visible; CreateControlHost combines it
        /// with the flags taken from SurrogateManager.
        /// </summary>
        private const uint SWP_SHOWWINDOW = 0x0040;

        private readonly IUiHost _uiHost;
        private readonly InteractionManagerConfiguration _interactionManagerConfiguration;
        /// <summary>
        /// Domains that loaded a UI function successfully; they stay alive until Dispose unloads
        /// them.
        /// </summary>
        private readonly List<AppDomain> _appDomains = new List<AppDomain>();
        /// <summary>
        /// Keyed by the Guid inside the HostWindowReference handed to the caller; an entry leaves
        /// only through CloseHostWindow or Dispose.
        /// </summary>
        private readonly Dictionary<Guid, HostWindow> _hostWindows = new Dictionary<Guid, HostWindow>();

        public AppDomainExtensionManager(IUiHost uiHost, AppDomainExtensionConfiguration configuration, InteractionManagerConfiguration interactionManagerConfiguration)
        {
            _uiHost = uiHost;
            _interactionManagerConfiguration = interactionManagerConfiguration;
        }

        public IDtmUiFunction CreateDtmUiFunctionProxy(DtmObjectLoadingInfo objectLoadingInfo)
        {
            // A null or empty DtmRootPath falls back to the folder of the DTM assembly, so an
            // assembly at Dtm\Ui.dll gives Dtm as the root.
            string rootPath = string.IsNullOrEmpty(objectLoadingInfo.DtmRootPath)
                                  ? Path.GetDirectoryName(objectLoadingInfo.DtmObjectRef.AssemblyInfo.Path)
                                  : objectLoadingInfo.DtmRootPath;
            // ApplicationBase makes the new domain resolve the DTM's dependent assemblies from its
            // root folder; the domain is named after the DTM class.
            AppDomain appDomain = AppDomain.CreateDomain(objectLoadingInfo.DtmObjectRef.ClassName, null, new AppDomainSetup { ApplicationBase = rootPath });
            IDtmUiFunction uiFunction;
            DtmUiLoader loader;
            try
            {
                // Loads this assembly into the new domain and creates the loader there; because
                // DtmUiLoader is a MarshalByRefObject, the cast applies to a proxy and all later
                // loader calls cross the domain boundary.
                loader = (DtmUiLoader)appDomain.CreateInstanceFromAndUnwrap(typeof(DtmUiLoader).Assembly.Location, typeof(DtmUiLoader).FullName);
                uiFunction = loader.Load(objectLoadingInfo, _interactionManagerConfiguration);
            }
            catch
            {
                // A failed load unloads the new domain before rethrowing, so no domain is left
                // behind without an owner.
                AppDomain.Unload(appDomain);
                throw;
            }

            // A null UI function also discards the domain, and the caller gets null instead of a
            // proxy.
            if (uiFunction == null)
            {
                AppDomain.Unload(appDomain);
                return null;
            }
            _appDomains.Add(appDomain);
            // Writes the loader's root path back into the caller's loading info, so the caller
            // sees the value that was recorded inside the DTM's domain.
            objectLoadingInfo.DtmRootPath = loader.DtmRootPath;
            return DtmUiFunctionProxy.Create(uiFunction, loader);
        }

        /// <summary>
        /// Creates a host window for a UI function and returns the reference that later calls use.
        /// StandardActions and CustomActions are passed only for non-modal functions; otherwise
        /// both stay null.
        /// </summary>
        public HostWindowReference CreateHostWindow(HostWindowConfiguration hostWindowConfiguration, Action<HostWindowReference> closeRequest, IDtmUiFunction dtmUiFunction, IUiStatusFacade uiStatus)
        {
            IStandardActions standardActions = null;
            IApplicationSpecificActions customActions = null;
            var nonModalUiFunction = dtmUiFunction as IDtmUiFunctionNonModal;
            if (nonModalUiFunction != null)
            {
                // A DTM that throws NotImplementedException for either property gets a window with
                // no action sets; if StandardActions succeeds and CustomActions throws, the
                // standard set is still passed.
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
            IUiHostWindow window = _uiHost.CreateWindow(hostWindowConfiguration, uiStatus, standardActions, customActions);

            var reference = new HostWindowReference(Guid.NewGuid());
            var controlFunction = dtmUiFunction as IDtmUiControlFunction;
            // The close request only reports the reference to the caller; the entry is removed
            // when the caller then calls CloseHostWindow.
            window.UiCloseRequest += () => closeRequest(reference);
            // The loaded notification reaches the DTM only when its UI function is a control
            // function; for other kinds it is ignored.
            window.UiControlLoaded += () =>
            {
                if (controlFunction != null)
                {
                    controlFunction.ControlLoaded();
                }
            };
            // UiFunction is stored with an as-cast, so it is null for anything that is not a
            // DtmUiFunctionProxy; ShowHostWindowEx then returns zero for that window.
            _hostWindows.Add(reference.Reference, new HostWindow { Window = window, UiFunction = dtmUiFunction as DtmUiFunctionProxy });
            return reference;
        }

        /// <summary>
        /// Returns zero when the reference is unknown or its UI function is not a control proxy;
        /// otherwise it returns the native handle of the host window that now contains the DTM
        /// control.
        /// </summary>
        public IntPtr ShowHostWindowEx(HostWindowReference hostWindowReference)
        {
            HostWindow hostWindow;
            if (!_hostWindows.TryGetValue(hostWindowReference.Reference, out hostWindow) || !(hostWindow.UiFunction is IDtmUiControlFunction))
            {
                return IntPtr.Zero;
            }

            // The native client window and its Panel are built through
            // App.SynchronizationContext.Send, which returns the created control for hosting.
            Forms.Control control = App.SynchronizationContext.Send(() => CreateControlHost(hostWindow.UiFunction.Loader));
            hostWindow.Window.HostWinFormsControl(control);
            return hostWindow.Window.Win32Handle;
        }

        public void CloseHostWindow(HostWindowReference hostWindowReference)
        {
            // The indexer throws KeyNotFoundException for an unknown reference; the window is
            // closed before its entry is removed.
            _hostWindows[hostWindowReference.Reference].Window.ForceClose();
            _hostWindows.Remove(hostWindowReference.Reference);
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the function came from
        /// CreateDtmUiFunctionProxy; the reported size is discarded here.
        /// </summary>
        public IntPtr CreateClientWindow(IDtmUiControlFunction dtmUiControlFunction)
        {
            Drawing.Size size;
            return ((DtmUiFunctionProxy)dtmUiControlFunction).Loader.CreateClientWindow(out size);
        }

        /// <summary>
        /// Windows are closed before the domains are unloaded, so no window is still open when its
        /// DTM's domain goes away.
        /// </summary>
        public void Dispose()
        {
            foreach (HostWindow hostWindow in _hostWindows.Values)
            {
                hostWindow.Window.ForceClose();
            }
            _hostWindows.Clear();

            foreach (AppDomain appDomain in _appDomains)
            {
                AppDomain.Unload(appDomain);
            }
            _appDomains.Clear();
        }

        /// <summary>
        /// Wraps the DTM's native window in a WinForms Panel: the window is reparented into the
        /// panel, placed at 0,0 with its measured size, and then kept as large as the panel.
        /// </summary>
        private static Forms.Control CreateControlHost(DtmUiLoader loader)
        {
            var host = new Forms.Panel();
            Drawing.Size size;
            IntPtr hWnd = loader.CreateClientWindow(out size);
            // Reading host.Handle creates the panel's native window, so a parent exists for
            // SetParent.
            NativeMethods.SetParent(hWnd, host.Handle);
            NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, size.Width, size.Height, SurrogateManager.SWP_NOZORDER | SurrogateManager.SWP_NOACTIVATE | SWP_SHOWWINDOW);
            host.Size = size;
            // SWP_NOMOVE keeps the child at 0,0 while its width and height follow every later size
            // change of the panel.
            host.SizeChanged += (sender, e) => NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, host.Width, host.Height, SurrogateManager.SWP_NOMOVE | SurrogateManager.SWP_NOZORDER | SurrogateManager.SWP_NOACTIVATE);
            return host;
        }

        /// <summary>
        /// Pairs a registered host window with the proxy of the UI function shown in it.
        /// </summary>
        private class HostWindow
        {
            public IUiHostWindow Window { get; set; }

            public DtmUiFunctionProxy UiFunction { get; set; }
        }
    }
}
