/*
 * Builds a SysLogDialogViewModel for a core object by pairing a command handler bound to that
 * object with a new UI property adapter factory; the view model creates its adapters while it is
 * being constructed.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{

/// <summary>
/// Factory to create a SysLogDialogViewModel
/// </summary>
internal class SysLogDialogViewModelFactory : ISysLogDialogViewModelFactory
{
    ISysLogDialogViewModel ISysLogDialogViewModelFactory.CreateSysLogDialogViewModel(ICoreObject coreObject)
    {
        return new SysLogDialogViewModel(new Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command.SysLogCommandHandler(coreObject), new SysLogUiPropertyAdapterFactory());
    }
}
}
