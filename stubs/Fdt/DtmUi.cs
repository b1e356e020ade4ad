// Stand-in for the FDT 2 DTM user interface interfaces (Fdt.Dtm.Ui).
using System;
using Fdt.Frame;

namespace Fdt.Dtm.Ui
{
    public interface IDtmUiFunction
    {
        string DtmSystemGuiLabel { get; set; }

        TraceEventType TraceLevel { get; set; }

        IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndInit(IAsyncResult asyncResult);

        IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState);

        FunctionResult EndClose(IAsyncResult asyncResult);
    }

    public interface IDtmUiControlFunction : IDtmUiFunction
    {
        object CreateControl();

        void ControlLoaded();
    }

    public interface IDtmUiFunctionModal : IDtmUiControlFunction
    {
    }

    public interface IDtmUiFunctionNonModal : IDtmUiControlFunction
    {
        event DataSourceChangedHandler DataSourceChanged;

        event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

        event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

        UiOperationMode OperationMode { get; }

        ParametersSummaryState CurrentParameterSummaryState { get; }

        DataSource CurrentDataSource { get; }

        IStandardActions StandardActions { get; }

        IApplicationSpecificActions CustomActions { get; }
    }

    public interface IDtmUiFunctionDualMode : IDtmUiFunctionModal, IDtmUiFunctionNonModal
    {
    }

    public interface IDtmUiCommandFunction : IDtmUiFunction, Functions.ICommandFunction
    {
    }

    public interface IDtmUiMessaging
    {
    }

    public interface IStandardActions
    {
        event StandardActionItemSetChangedHandler StandardActionItemSetChanged;

        FdtList<StandardActionItem> ActionItemSet { get; }

        void InvokeStandardAction(StandardActionId actionId);
    }

    public interface IApplicationSpecificActions
    {
        event ApplicationSpecificActionItemSetChangedHandler ApplicationSpecificActionItemSetChanged;

        FdtList<ApplicationSpecificActionItem> ApplicationSpecificActionItemSet { get; }

        void InvokeApplicationSpecificAction(int actionId);
    }

    public enum StandardActionId
    {
        Apply,
        Close,
        Help
    }

    [Serializable]
    public class StandardActionItem
    {
        public StandardActionItem(StandardActionId actionId, bool enabled)
        {
            ActionId = actionId;
            Enabled = enabled;
        }

        public StandardActionId ActionId { get; private set; }

        public bool Enabled { get; private set; }
    }

    [Serializable]
    public class ApplicationSpecificActionItem
    {
        public ApplicationSpecificActionItem(int actionId, string label, bool enabled)
        {
            ActionId = actionId;
            Label = label;
            Enabled = enabled;
        }

        public int ActionId { get; private set; }

        public string Label { get; private set; }

        public bool Enabled { get; private set; }
    }

    public enum DataSource
    {
        None,
        DataSet,
        DataSetLocked,
        Device,
        DeviceLocked,
        DeviceAndDataSet,
        DeviceAndDataSetLocked
    }

    public enum ParametersSummaryState
    {
        NotModified,
        ModifiedLocally,
        Invalid,
        Insecure
    }

    public enum UiOperationMode
    {
        Modal,
        NonModal
    }

    public delegate void DataSourceChangedHandler(DataSource newDataSource);

    public delegate void ParametersSummaryStateChangedHandler(ParametersSummaryState newSummaryState);

    public delegate void ServiceModeActiveChangedHandler(bool serviceModeIsActive, string descriptor);

    public delegate void StandardActionItemSetChangedHandler(FdtList<StandardActionItem> newActionItemSet);

    public delegate void ApplicationSpecificActionItemSetChangedHandler(FdtList<ApplicationSpecificActionItem> newActionItemSet);
}
