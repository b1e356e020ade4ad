// Stand-in for a device vendor's DTM: its user interface functions (common part, modal UI, UI command).
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.Frame;

namespace DeviceDtm
{
    public abstract class UiFunction : MarshalByRefObject
    {
        private CloseMeRequestHandler _closeMeRequest;
        private Guid _invokeId;
        private bool _initialized;

        public string DtmSystemGuiLabel { get; set; }

        public TraceEventType TraceLevel { get; set; }

        public IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncResult.Start(() =>
            {
                if (!Directory.Exists(dtmRootPath))
                {
                    throw new DirectoryNotFoundException(dtmRootPath);
                }
                _closeMeRequest = closeMeRequestCallback;
                _invokeId = invokeId;
                _initialized = true;
                return null;
            }, progress, callback, asyncState);
        }

        public void EndInit(IAsyncResult asyncResult)
        {
            AsyncResult.End(asyncResult);
        }

        public IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncResult.Start(() =>
            {
                var result = new FunctionResult(_initialized);
                _initialized = false;
                return result;
            }, progress, callback, asyncState);
        }

        public FunctionResult EndClose(IAsyncResult asyncResult)
        {
            return (FunctionResult)AsyncResult.End(asyncResult);
        }

        public object CreateControl()
        {
            var control = new UserControl { Size = new Size(320, 200) };
            control.Controls.Add(new Label { Text = DtmSystemGuiLabel, Dock = DockStyle.Top });
            return control;
        }

        public void ControlLoaded()
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected void RequestClose()
        {
            _closeMeRequest(_invokeId);
        }
    }

    public class ModalUi : UiFunction, IDtmUiFunctionModal
    {
    }

    public class CommandUi : UiFunction, IDtmUiCommandFunction
    {
        public IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncResult.Start(() =>
            {
                if (functionId < 0)
                {
                    throw new ArgumentOutOfRangeException("functionId");
                }
                return new FunctionResult(parameters.All(it => !string.IsNullOrEmpty(it.Value)));
            }, progress, callback, asyncState);
        }

        public void CancelExecute(IAsyncResult asyncResult)
        {
            AsyncResult.Cancel(asyncResult);
        }

        public FunctionResult EndExecute(IAsyncResult asyncResult)
        {
            return (FunctionResult)AsyncResult.End(asyncResult);
        }
    }
}
