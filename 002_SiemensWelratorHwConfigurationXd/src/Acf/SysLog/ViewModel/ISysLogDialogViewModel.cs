/*
 * Dialog view model: UI adapters for the enable switch, transport protocol and server grid, plus
 * the server property containers.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
    interface ISysLogDialogViewModel
    {
        IPropertyAdapter EnableSystemLogUiAdapter { get; }
        IPropertyAdapter TransportProtocalUiAdapter { get; }
        IPropertyAdapter SysLogUiGridAdapter { get; }
        IServerPropertyContainers ServerPropertyContainers { get; }
    }
}
