using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>
    /// The properties of an object the get-properties command read, once it has run.
    /// </summary>
    public interface IGetSelectedPropertiesCommandItem : IBaseCommandItem
    {
        IPropertyContainer Properties { get; }
    }
}
