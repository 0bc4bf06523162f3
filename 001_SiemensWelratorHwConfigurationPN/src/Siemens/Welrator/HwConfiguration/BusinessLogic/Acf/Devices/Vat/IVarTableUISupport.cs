using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat
{
    /// <summary>What the user interface shows of a variable table: its properties.</summary>
    public interface IVarTableUISupport
    {
        IPropertyContainer GetPropertyContainer(IVarTableInfo table);
    }
}
