/*
 * Hands UI code a property container for a variable table. It keeps the working context given at
 * construction, and on each call it creates a new VarTablePropertyContainer that resolves the
 * table's core object from the table's EntityId through that context.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using IVarTableInfo = Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat.IVarTableInfo;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
  internal class VarTableUISupport : IVarTableUISupport
  {
    public VarTableUISupport(IWorkingContext workingContext)
    {
      WorkingContext = workingContext;
    }

    public IWorkingContext WorkingContext { get; }

    public IPropertyContainer GetPropertyContainer(IVarTableInfo table)
    {
      return new VarTablePropertyContainer(table, WorkingContext);
    }
  }
}
