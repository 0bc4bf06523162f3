/*
 * Public print entry point that takes the invoking action's method data.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.SysLogPrint.Interface
{
     public interface ISysLogPrintController
    {
          void Print(IMethodData methodData);
    }
}
