/*
 * Read-only status of a DTM UI, with a change event for each of the six values: communication
 * activity, online state, data source, modification, parameter summary and service mode.
 */
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public interface IUiStatusFacade
    {
        event CommunicationInProgressChangedHandler CommunicationInProgressChanged;

        event DataSourceChangedHandler DataSourceChanged;

        event ModifiedInDtmChangedHandler ModifiedInDtmChanged;

        event ParametersSummaryStateChangedHandler ParametersSummaryStateChanged;

        event OnlineStateChangedHandler OnlineStateChanged;

        event ServiceModeActiveChangedHandler ServiceModeActiveChanged;

        bool CommunicationInProgress { get; }

        OnlineState OnlineState { get; }

        DataSource DataSource { get; }

        ModificationInDtm ModifiedInDtm { get; }

        ParametersSummaryState ParameterSummaryState { get; }

        bool ServiceModeIsActive { get; }
    }
}
