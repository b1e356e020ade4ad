// Stand-in for the frame's IUiStatusFacade (the frame is the host program that starts the surrogate): each value
// is set by a caller, and each change raises its event.
using System;
using Cynorix.ClrExtension.Common.HostProcess;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Ui;

namespace Frame
{
    public class UiStatusFacade : IUiStatusFacade
    {
        private readonly Guid _dtmSystemTag;
        private bool _communicationInProgress;
        private OnlineState _onlineState;
        private DataSource _dataSource;
        private ModificationInDtm _modifiedInDtm;
        private ParametersSummaryState _parameterSummaryState;
        private bool _serviceModeIsActive;

        public UiStatusFacade(Guid dtmSystemTag)
        {
            _dtmSystemTag = dtmSystemTag;
        }

        public event CommunicationInProgressChangedHandler CommunicationInProgressChanged;

        public event DataSourceChangedHandler DataSourceChanged;

        public event ModifiedInDtmChangedHandler ModifiedInDtmChanged;

        public event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

        public event OnlineStateChangedHandler OnlineStateChanged;

        public event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

        public bool CommunicationInProgress
        {
            get
            {
                return _communicationInProgress;
            }
            set
            {
                _communicationInProgress = value;
                var handler = CommunicationInProgressChanged;
                if (handler != null)
                {
                    handler(_dtmSystemTag, value);
                }
            }
        }

        public OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                _onlineState = value;
                var handler = OnlineStateChanged;
                if (handler != null)
                {
                    handler(_dtmSystemTag, value, value == OnlineState.Disturbed ? new CommunicationError() : null);
                }
            }
        }

        public DataSource DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
                var handler = DataSourceChanged;
                if (handler != null)
                {
                    handler(value);
                }
            }
        }

        public ModificationInDtm ModifiedInDtm
        {
            get
            {
                return _modifiedInDtm;
            }
            set
            {
                _modifiedInDtm = value;
                var handler = ModifiedInDtmChanged;
                if (handler != null)
                {
                    handler(_dtmSystemTag, value == ModificationInDtm.UnequalToDevice);
                }
            }
        }

        public ParametersSummaryState ParameterSummaryState
        {
            get
            {
                return _parameterSummaryState;
            }
            set
            {
                _parameterSummaryState = value;
                var handler = ParametersSummaryStateChanged;
                if (handler != null)
                {
                    handler(value);
                }
            }
        }

        public bool ServiceModeIsActive
        {
            get
            {
                return _serviceModeIsActive;
            }
            set
            {
                _serviceModeIsActive = value;
                var handler = ServiceModeActiveChanged;
                if (handler != null)
                {
                    handler(value, value ? "Service mode" : string.Empty);
                }
            }
        }
    }
}
