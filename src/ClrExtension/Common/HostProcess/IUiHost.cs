/*
 * Builds host windows from a window configuration, a status facade and optional action sets.
 */
using Fdt.Dtm.Ui;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    internal interface IUiHost
    {
        IUiHostWindow CreateWindow(HostWindowConfiguration configuration, IUiStatusFacade uiStatus, IStandardActions standardActions, IApplicationSpecificActions customActions);
    }
}
