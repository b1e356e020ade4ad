// Stand-in for a device vendor's DTM: its non-modal parameter user interface with standard and custom actions.
using System;
using Fdt;
using Fdt.Dtm.Ui;

namespace DeviceDtm
{
    public class ParameterUi : UiFunction, IDtmUiFunctionNonModal
    {
        public const int ModifyAction = 1;
        public const int ReadFromDeviceAction = 2;
        public const int ServiceModeAction = 3;

        private readonly Actions _actions;

        public ParameterUi()
        {
            _actions = new Actions(this);
            CurrentDataSource = DataSource.DataSet;
        }

        public event DataSourceChangedHandler DataSourceChanged;

        public event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

        public event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

        public UiOperationMode OperationMode
        {
            get { return UiOperationMode.NonModal; }
        }

        public ParametersSummaryState CurrentParameterSummaryState { get; private set; }

        public DataSource CurrentDataSource { get; private set; }

        public bool ServiceModeIsActive { get; private set; }

        public bool HelpShown { get; private set; }

        public IStandardActions StandardActions
        {
            get { return _actions; }
        }

        public IApplicationSpecificActions CustomActions
        {
            get { return _actions; }
        }

        private void SetSummaryState(ParametersSummaryState state)
        {
            CurrentParameterSummaryState = state;
            ParametersSummaryStateChanged?.Invoke(state);
            _actions.RaiseStandardActionItemSetChanged();
        }

        private class Actions : MarshalByRefObject, IStandardActions, IApplicationSpecificActions
        {
            private readonly ParameterUi _ui;

            public Actions(ParameterUi ui)
            {
                _ui = ui;
            }

            public event StandardActionItemSetChangedHandler StandardActionItemSetChanged;

            public event ApplicationSpecificActionItemSetChangedHandler ApplicationSpecificActionItemSetChanged;

            public FdtList<StandardActionItem> ActionItemSet
            {
                get
                {
                    return new FdtList<StandardActionItem>
                    {
                        new StandardActionItem(StandardActionId.Apply, _ui.CurrentParameterSummaryState == ParametersSummaryState.ModifiedLocally),
                        new StandardActionItem(StandardActionId.Close, true),
                        new StandardActionItem(StandardActionId.Help, !_ui.HelpShown)
                    };
                }
            }

            public FdtList<ApplicationSpecificActionItem> ApplicationSpecificActionItemSet
            {
                get
                {
                    return new FdtList<ApplicationSpecificActionItem>
                    {
                        new ApplicationSpecificActionItem(ModifyAction, "Modify", true),
                        new ApplicationSpecificActionItem(ReadFromDeviceAction, "Read from device", _ui.CurrentDataSource != DataSource.Device),
                        new ApplicationSpecificActionItem(ServiceModeAction, _ui.ServiceModeIsActive ? "Leave service mode" : "Enter service mode", true)
                    };
                }
            }

            public void InvokeStandardAction(StandardActionId actionId)
            {
                switch (actionId)
                {
                    case StandardActionId.Apply:
                        _ui.SetSummaryState(ParametersSummaryState.NotModified);
                        break;
                    case StandardActionId.Close:
                        _ui.RequestClose();
                        break;
                    case StandardActionId.Help:
                        _ui.HelpShown = true;
                        RaiseStandardActionItemSetChanged();
                        break;
                }
            }

            public void InvokeApplicationSpecificAction(int actionId)
            {
                switch (actionId)
                {
                    case ModifyAction:
                        _ui.SetSummaryState(ParametersSummaryState.ModifiedLocally);
                        break;
                    case ReadFromDeviceAction:
                        _ui.CurrentDataSource = DataSource.Device;
                        _ui.DataSourceChanged?.Invoke(DataSource.Device);
                        ApplicationSpecificActionItemSetChanged?.Invoke(ApplicationSpecificActionItemSet);
                        break;
                    case ServiceModeAction:
                        _ui.ServiceModeIsActive = !_ui.ServiceModeIsActive;
                        _ui.ServiceModeActiveChanged?.Invoke(_ui.ServiceModeIsActive, "Service");
                        ApplicationSpecificActionItemSetChanged?.Invoke(ApplicationSpecificActionItemSet);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("actionId");
                }
            }

            public void RaiseStandardActionItemSetChanged()
            {
                StandardActionItemSetChanged?.Invoke(ActionItemSet);
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
