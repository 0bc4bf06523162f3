/*
 * Creates the syslog dialog view model for a given core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
    interface ISysLogDialogViewModelFactory
    {
        ISysLogDialogViewModel CreateSysLogDialogViewModel(ICoreObject coreObject);
    }
}
