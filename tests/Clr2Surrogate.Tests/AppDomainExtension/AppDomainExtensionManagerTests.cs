/*
 * Tests AppDomainExtensionManager against DeviceDtm.dll, a DTM assembly expected beside the test
 * binaries, by asking the manager for proxies of named UI function classes and driving them as a
 * frame would. Each test builds its own manager with CreateManager and its own loading info with
 * LoadingInfo, and disposes the manager through using. The tests check that the configuration XML
 * is read by the data contract serializer, that a proxy offers exactly the UI interfaces of the
 * class behind it, and that calls, callbacks, events and exceptions cross to and from the DTM's
 * AppDomain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using Cynorix.ClrExtension.Common.AppDomainExtension;
using Cynorix.ClrExtension.Common.AppDomainExtension.Configuration;
using Fdt;
using Fdt.Deployment;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.InteractionManagement;
using Xunit;

namespace Cynorix.ClrExtension.Tests.AppDomainExtension
{
    public class AppDomainExtensionManagerTests
    {
        /// <summary>
        /// Only Path is given to the loader, never Name, so the DTM is found by this file location
        /// in the test output folder.
        /// </summary>
        private static readonly string DtmPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceDtm.dll");

        /// <summary>
        /// A new loading info on each call, with DtmRootPath left empty, so a root path filled in
        /// by one manager call cannot carry over into another test.
        /// </summary>
        private static DtmObjectLoadingInfo LoadingInfo(string className)
        {
            return new DtmObjectLoadingInfo { DtmObjectRef = new DynamicClassReference { AssemblyInfo = new AssemblyInfo { Path = DtmPath }, ClassName = className } };
        }

        /// <summary>
        /// The first constructor argument is null and both configurations are default-constructed;
        /// no test here changes them.
        /// </summary>
        private static AppDomainExtensionManager CreateManager()
        {
            return new AppDomainExtensionManager(null, new AppDomainExtensionConfiguration(), new InteractionManagerConfiguration());
        }

        [Fact]
        public void ConfigurationXmlSelectsAppDomainPerDtmUi()
        {
            // The root element and namespace follow the data contract defaults, the type name and
            // the CLR namespace under the datacontract.org schema base, so no attributes are
            // needed on the configuration type; the enum value is read by its member name.
            const string xml = "<AppDomainExtensionConfiguration xmlns=\"http://schemas.datacontract.org/2004/07/Cynorix.ClrExtension.Common.AppDomainExtension.Configuration\">"
                               + "<AppDomainCreationMode>CreateAppDomainPerDtmUi</AppDomainCreationMode></AppDomainExtensionConfiguration>";
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                var configuration = (AppDomainExtensionConfiguration)new DataContractSerializer(typeof(AppDomainExtensionConfiguration)).ReadObject(reader);
                Assert.Equal(AppDomainCreationMode.CreateAppDomainPerDtmUi, configuration.AppDomainCreationMode);
            }
        }

        [Fact]
        public void ProxyForwardsCallsCallbacksAndEventsAcrossTheAppDomain()
        {
            using (var manager = CreateManager())
            {
                // The cast and the assert together require that the proxy implements the non-modal
                // interface and none of the modal or command ones, because its type is built from
                // the interfaces of DeviceDtm.ParameterUi.
                var uiFunction = (IDtmUiFunctionNonModal)manager.CreateDtmUiFunctionProxy(LoadingInfo("DeviceDtm.ParameterUi"));
                Assert.False(uiFunction is IDtmUiFunctionModal || uiFunction is ICommandFunction);
                uiFunction.DtmSystemGuiLabel = "Sensor";
                Assert.Equal("Sensor", uiFunction.DtmSystemGuiLabel);

                var progress = new List<int>();
                var done = new ManualResetEvent(false);
                var closeRequests = new List<Guid>();
                var dataSources = new List<DataSource>();
                Guid invokeId = Guid.NewGuid();
                // closeRequests.Add serves as the CloseMeRequestHandler, so every close request
                // records the Guid it carries; the other nulls are arguments this DTM class is
                // expected to accept.
                IAsyncResult asyncResult = uiFunction.BeginInit(AppDomain.CurrentDomain.BaseDirectory, 1, null, null, null, null, null, closeRequests.Add, invokeId, false,
                                                                (info, state) => progress.Add(info.Percent), result => done.Set(), null);
                // EndInit is only called after the completion callback has fired, at most five
                // seconds later, so the progress list is complete when it is checked: exactly 0
                // and then 100.
                Assert.True(done.WaitOne(5000));
                uiFunction.EndInit(asyncResult);
                Assert.Equal(new[] { 0, 100 }, progress);

                // Subscribing after the init shows that events added to the proxy at any time are
                // wired to the remote function.
                uiFunction.DataSourceChanged += dataSources.Add;
                // Application action 2 is expected to raise exactly one DataSourceChanged with
                // Device, and the Close action to call the close-me handler once with the invokeId
                // given to BeginInit.
                uiFunction.CustomActions.InvokeApplicationSpecificAction(2);
                uiFunction.StandardActions.InvokeStandardAction(StandardActionId.Close);
                Assert.Equal(DataSource.Device, Assert.Single(dataSources));
                Assert.Equal(invokeId, Assert.Single(closeRequests));

                // BeginInit itself must not throw for a missing folder; the failure is expected
                // from EndInit with its original exception type, and null progress and callback
                // must be accepted.
                IAsyncResult failed = uiFunction.BeginInit("/no/such/folder", 1, null, null, null, null, null, null, invokeId, false, null, null, null);
                Assert.Throws<DirectoryNotFoundException>(() => uiFunction.EndInit(failed));

                // The explicit Dispose runs before the using block's own Dispose, so a second
                // Dispose on the manager must not throw.
                manager.Dispose();
                // After Dispose the DTM's AppDomain is gone, so even a property read through the
                // old proxy is expected to fail with AppDomainUnloadedException.
                Assert.Throws<AppDomainUnloadedException>(() => uiFunction.DtmSystemGuiLabel);
            }
        }

        [Fact]
        public void ProxyImplementsTheInterfacesOfTheRemoteUiFunction()
        {
            using (var manager = CreateManager())
            {
                // A modal-only class yields a proxy that is modal but neither non-modal nor a
                // command function.
                IDtmUiFunction modal = manager.CreateDtmUiFunctionProxy(LoadingInfo("DeviceDtm.ModalUi"));
                Assert.True(modal is IDtmUiFunctionModal && !(modal is IDtmUiFunctionNonModal) && !(modal is ICommandFunction));

                var command = (IDtmUiCommandFunction)manager.CreateDtmUiFunctionProxy(LoadingInfo("DeviceDtm.CommandUi"));
                Assert.False(command is IDtmUiControlFunction);
                // An empty value for the range argument is expected to make the command fail.
                // EndExecute is called straight after BeginExecute, with no callback to wait on,
                // so it has to return the final result by itself.
                var arguments = new FdtList<FunctionArgument> { new FunctionArgument("range", "") };
                Assert.False(command.EndExecute(command.BeginExecute(1, arguments, null, null, null)).Succeeded);
            }
        }

        [Fact]
        public void LoadingInfoKeepsTheRootPathResolvedInTheDtmsAppDomain()
        {
            using (var manager = CreateManager())
            {
                // DtmRootPath is empty when passed in; afterwards the caller's own instance must
                // hold the DLL's folder, so the path set where the DTM was loaded has to reach
                // this object.
                DtmObjectLoadingInfo loadingInfo = LoadingInfo("DeviceDtm.ParameterUi");
                manager.CreateDtmUiFunctionProxy(loadingInfo);
                Assert.Equal(Path.GetDirectoryName(DtmPath), loadingInfo.DtmRootPath);
            }
        }

        [Fact]
        public void MissingClassFails()
        {
            using (var manager = CreateManager())
            {
                // The missing class must fail inside CreateDtmUiFunctionProxy itself, and the
                // TypeLoadException must keep its type when it crosses back.
                Assert.Throws<TypeLoadException>(() => manager.CreateDtmUiFunctionProxy(LoadingInfo("DeviceDtm.NoSuchUi")));
            }
        }
    }
}
