// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IPropertyDefaultValue, as the PLC languages name it.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyDefaultValue
    {
        /// <summary>Whether the property holds its default value.</summary>
        bool IsDefaultValue { get; }
    }
}
