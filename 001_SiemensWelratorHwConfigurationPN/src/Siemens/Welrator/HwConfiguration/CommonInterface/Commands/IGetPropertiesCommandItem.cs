using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>The item of a get-properties command: the properties of the identifier, once the command ran.</summary>
    public interface IGetPropertiesCommandItem : IBaseCommandItem
    {
        IPropertyContainer Properties { get; }
    }
}
