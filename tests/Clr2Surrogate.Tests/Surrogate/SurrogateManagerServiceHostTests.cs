/*
 * Drives a SurrogateManagerServiceHost end to end through a FrameClient connected under a server
 * id that is new for each test instance. The constructor wires the surrogate manager, service host
 * and ManagedObjectTable to each other before the server starts, and connects the frame last.
 * Objects registered in _managedObjectTable are reached from the frame as DtmObject proxies or as
 * references returned in responses. Dispose tears the pair down and then releases the two helper
 * threads parked on _threadsEnd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using Cynorix.ClrExtension.Common.AppDomainExtension.Configuration;
using Cynorix.ClrExtension.Common.HostProcess;
using Cynorix.ClrExtension.Common.HostProcess.ButtonlessUi;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Cynorix.ClrExtension.Common.Surrogate;
using Cynorix.ClrExtension.Exceptions;
using Fdt;
using Fdt.Deployment;
using Fdt.Dtm;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;
using Frame;
using OEMFDTContainer.Runtime.Fdt2Runtime.InteractionManagers;
using Xunit;

namespace Cynorix.ClrExtension.Tests.Surrogate
{
    public class SurrogateManagerServiceHostTests : IDisposable
    {
        /// <summary>
        /// Every loading test points at this DLL beside the test binaries, and its folder is the
        /// root path the loads must resolve.
        /// </summary>
        private static readonly string DtmPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceDtm.dll");
        /// <summary>
        /// Stays unset for the whole test so each thread from StartThread stays alive; Dispose sets
        /// it once.
        /// </summary>
        private readonly ManualResetEvent _threadsEnd = new ManualResetEvent(false);
        private readonly SurrogateManagerServiceHost _serviceHost;
        private readonly ManagedObjectTable _managedObjectTable;
        private readonly FrameClient _frame;

        public SurrogateManagerServiceHostTests()
        {
            // Assigned on a second thread, so the constructor spins until that thread has stored
            // the instance.
            SurrogateManager surrogateManager = null;
            // This thread does nothing but stay alive, and it is handed to SurrogateManager as its
            // main GUI thread.
            Thread mainGuiThread = StartThread(() => { });
            StartThread(() => surrogateManager = new SurrogateManager(mainGuiThread));
            SpinWait.SpinUntil(() => surrogateManager != null);

            var serverId = Guid.NewGuid().ToString();
            // The table is built on the host, then Setup hands both to the manager, and only after
            // that does the server start accepting the frame.
            _serviceHost = new SurrogateManagerServiceHost(surrogateManager);
            _managedObjectTable = new ManagedObjectTable(_serviceHost);
            surrogateManager.Setup(_serviceHost, _managedObjectTable);
            _serviceHost.StartServer(serverId);
            // Connects under the id just started; tests that need an Initialize request send it
            // themselves.
            _frame = new FrameClient(serverId);
        }

        public interface ICultureProbe
        {
            string UiCultureName { get; }
        }

        public void Dispose()
        {
            // Client first, then host and table; setting _threadsEnd last lets the parked threads
            // return only after both are disposed.
            _frame.Dispose();
            _serviceHost.Dispose();
            _managedObjectTable.Dispose();
            _threadsEnd.Set();
        }

        [Fact]
        public void InitializeTakesSerializedConfigurationsAndRejectsBrokenOnes()
        {
            // Both configurations arrive as DataContract XML strings, the second asking for one
            // AppDomain per DTM UI; a non-null DtmReference afterwards shows they were accepted.
            Initialize(
                Serialize(new InteractionManagerConfiguration()),
                Serialize(new AppDomainExtensionConfiguration { AppDomainCreationMode = AppDomainCreationMode.CreateAppDomainPerDtmUi }));
            Assert.NotNull(LoadDtm("DeviceDtm.DeviceTypeManager").DtmReference);

            // An unterminated XML element must come back to the caller as a SerializationException
            // carried through the frame.
            Assert.Throws<SerializationException>(() => Initialize(null, "<AppDomainExtensionConfiguration"));
        }

        [Fact]
        public void LoadsDtmInfoBuilderAndStaticFunctionByPathAndClass()
        {
            Initialize(null, null);
            string dtmFolder = Path.GetDirectoryName(DtmPath);

            LoadDtmResponse dtm = LoadDtm("DeviceDtm.DeviceTypeManager");
            // Info builders and static functions use their own request types but the same loading
            // info as DTMs.
            var infoBuilder = _frame.Execute<LoadDtmInfoBuilderRequest, LoadDtmInfoBuilderResponse>(new LoadDtmInfoBuilderRequest { LoadingInfo = LoadingInfo("DeviceDtm.DtmInfoBuilder") });
            var staticFunction = _frame.Execute<LoadStaticFunctionRequest, LoadStaticFunctionResponse>(new LoadStaticFunctionRequest { LoadingInfo = LoadingInfo("DeviceDtm.StaticFunction") });

            // Each response carries only a reference; the table resolves it back to the live
            // object, whose type must match what was requested.
            Assert.IsAssignableFrom<IDtm>(_managedObjectTable.GetObject<IDtm>(dtm.DtmReference));
            Assert.IsAssignableFrom<IDtmInfoBuilder>(_managedObjectTable.GetObject<IDtmInfoBuilder>(infoBuilder.DtmInfoReference));
            Assert.IsAssignableFrom<IStaticFunction>(_managedObjectTable.GetObject<IStaticFunction>(staticFunction.StaticFunctionReference));
            // All three loads must report the DLL's own folder as the resolved DTM root path.
            Assert.Equal(new[] { dtmFolder, dtmFolder, dtmFolder }, new[] { dtm.ResolvedDtmRootPath, infoBuilder.ResolvedDtmRootPath, staticFunction.ResolvedDtmRootPath });
        }

        /// <summary>
        /// One class name does not exist and the other exists but is a static function, not a DTM;
        /// both must fail the same way.
        /// </summary>
        [Theory]
        [InlineData("DeviceDtm.NoSuchClass")]
        [InlineData("DeviceDtm.StaticFunction")]
        public void LoadingWhatIsNoDtmFailsNamingAssemblyAndClass(string className)
        {
            Initialize(null, null);

            // The message must name assembly path, assembly name and class so the failing load can
            // be found.
            var exception = Assert.Throws<ClrExtensionException>(() => LoadDtm(className));

            Assert.Contains("Assembly Path: " + DtmPath, exception.Message);
            Assert.Contains("Assembly Name: DeviceDtm", exception.Message);
            Assert.Contains("Class Name: " + className, exception.Message);
        }

        [Fact]
        public void InvokesDtmUiFunctionWithAsyncCallsEventsAndCloseRequests()
        {
            Initialize(null, null);
            // Loaded in process rather than by request, then registered so the frame reaches the
            // UI function and its CustomActions as separate DtmObject proxies.
            var uiFunction = (IDtmUiFunctionNonModal)new InteractionManager().LoadDtmUiFunction(LoadingInfo("DeviceDtm.ParameterUi"));
            DtmObject dtmUi = _frame.GetDtmObject(_managedObjectTable.AddLocalObject(uiFunction));
            DtmObject customActions = _frame.GetDtmObject(_managedObjectTable.AddLocalObject(uiFunction.CustomActions));

            // Properties are reached by accessor method names, set_ or get_ followed by the
            // property name.
            dtmUi.Invoke<object>("set_DtmSystemGuiLabel", "Transmitter");
            Assert.Equal("Transmitter", dtmUi.Invoke<string>("get_DtmSystemGuiLabel"));

            var progress = new List<int>();
            var completed = new ManualResetEvent(false);
            var invokeId = Guid.NewGuid();
            var closeRequests = new List<Guid>();
            // The async callback only signals completed; EndInit must still be invoked with the
            // returned IAsyncResult. The CloseMeRequestHandler and invokeId passed here are what
            // the close action later reports through.
            IAsyncResult asyncResult = dtmUi.BeginInvoke(
                "BeginInit", new ProgressCallback((info, state) => progress.Add(info.Percent)), result => completed.Set(), null,
                Path.GetDirectoryName(DtmPath), 1, null, new TypeInfo(), null, new UserInfo(), null, new CloseMeRequestHandler(closeRequests.Add), invokeId, false);
            Assert.True(completed.WaitOne(5000));
            dtmUi.Invoke<object>("EndInit", asyncResult);
            // BeginInit reports progress exactly twice, at 0 and 100 percent.
            Assert.Equal(new[] { 0, 100 }, progress);

            var events = new List<string>();
            // Events reach the frame-side proxy with name and parameter array; only the first
            // parameter is recorded.
            dtmUi.EventRaised += (name, parameters) => events.Add(name + " " + parameters[0]);
            customActions.Invoke<object>("InvokeApplicationSpecificAction", 2);
            Assert.Equal(new[] { "DataSourceChanged Device" }, events);

            // Close runs on the local object, not through the proxy, and must call the close
            // handler once with the invokeId given to BeginInit.
            uiFunction.StandardActions.InvokeStandardAction(StandardActionId.Close);
            Assert.Equal(new[] { invokeId }, closeRequests);
        }

        [Fact]
        public void StatusAreaShowsTheFramesUiStatusThroughItsProxy()
        {
            // The frame registers its own UiStatus and the surrogate table turns that reference
            // into a remote proxy, so StatusArea reads the frame's state across the connection; no
            // Initialize request is needed here.
            var uiStatus = (IUiStatusFacade)_managedObjectTable.GetOrAddRemoteObject(_frame.ManagedObjectTable.AddLocalObject<IUiStatusFacade>(_frame.UiStatus));
            using (var statusArea = new StatusArea())
            {
                statusArea.Initialize(uiStatus);

                // Changed on the frame side; the proxy's property and the status strip text must
                // both follow.
                _frame.UiStatus.OnlineState = OnlineState.Connected;

                Assert.Equal(OnlineState.Connected, uiStatus.OnlineState);
                Assert.Contains(statusArea.Controls.OfType<System.Windows.Forms.StatusStrip>().Single().Items.Cast<System.Windows.Forms.ToolStripItem>(), it => it.Text == Common.HostProcess.ButtonlessUi.Texts.DTMConnectionStates.Connected);
            }
        }

        [Fact]
        public void DisposeRequestReleasesTheObject()
        {
            Initialize(null, null);
            ObjectReference dtm = LoadDtm("DeviceDtm.DeviceTypeManager").DtmReference;

            // Sent as a request from the frame; afterwards no entry with the DTM reference's Id
            // may remain in the surrogate's table.
            _frame.InvokeDispose(dtm);

            Assert.DoesNotContain(_managedObjectTable.GetAllObjects(), it => it.Reference.Id == dtm.Id);
        }

        [Fact]
        public void ChangeCultureAppliesToLaterRequests()
        {
            var probe = new CultureProbe();
            // The probe reports the culture of whichever thread runs its getter, so reading it
            // through the proxy shows the culture used to serve requests.
            DtmObject remoteProbe = _frame.GetDtmObject(_managedObjectTable.AddLocalObject<ICultureProbe>(probe));

            // Sent before the call it should affect; the later get_UiCultureName request must run
            // under de-DE.
            _frame.Execute<ChangeCultureRequest, ChangeCultureResponse>(new ChangeCultureRequest { CultureName = "de-DE" });

            Assert.Equal("de-DE", remoteProbe.Invoke<string>("get_UiCultureName"));
        }

        [Fact]
        public void FrameDisconnectingRaisesClientDisconnected()
        {
            var disconnected = new ManualResetEvent(false);
            _serviceHost.ClientDisconnected += () => disconnected.Set();

            _frame.Dispose();

            Assert.True(disconnected.WaitOne(5000));
        }

        private static DtmObjectLoadingInfo LoadingInfo(string className)
        {
            return new DtmObjectLoadingInfo
            {
                DtmObjectRef = new DynamicClassReference { AssemblyInfo = new AssemblyInfo { Path = DtmPath, Name = "DeviceDtm" }, ClassName = className }
            };
        }

        private static string Serialize<T>(T configuration)
        {
            var xml = new StringBuilder();
            // The writer is disposed before the builder is read, because disposing flushes its
            // buffered output.
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, configuration);
            }

            return xml.ToString();
        }

        private Thread StartThread(Action start)
        {
            // Runs start, then blocks until Dispose sets _threadsEnd; the thread is returned
            // before start has necessarily finished.
            var thread = new Thread(() =>
            {
                start();
                _threadsEnd.WaitOne();
            });
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Either string may be null, which is what most tests send.
        /// </summary>
        private void Initialize(string interactionManagerConfiguration, string appDomainExtensionConfiguration)
        {
            _frame.Execute<InitializeRequest, InitializeResponse>(new InitializeRequest
            {
                InteractionManagerConfiguration = interactionManagerConfiguration,
                AppDomainExtensionConfiguration = appDomainExtensionConfiguration
            });
        }

        private LoadDtmResponse LoadDtm(string className)
        {
            return _frame.Execute<LoadDtmRequest, LoadDtmResponse>(new LoadDtmRequest { UiCulture = "en-US", LoadingInfo = LoadingInfo(className) });
        }

        private class CultureProbe : ICultureProbe
        {
            /// <summary>
            /// Read on every call, never cached, so it reflects the calling thread at that moment.
            /// </summary>
            public string UiCultureName
            {
                get { return Thread.CurrentThread.CurrentUICulture.Name; }
            }
        }
    }
}
