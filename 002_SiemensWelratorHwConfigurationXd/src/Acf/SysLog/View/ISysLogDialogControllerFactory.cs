/*
 * Creates the syslog dialog controller as a PropertyViewControllerBase.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View
{
    interface ISysLogDialogControllerFactory
    {
        PropertyViewControllerBase CreateDialogController();
    }
}
