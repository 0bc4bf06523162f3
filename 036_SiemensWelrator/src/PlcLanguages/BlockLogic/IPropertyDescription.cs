/*
 * Identifies a property by both an int id and a name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IPropertyDescription
    {
        int PropertyId { get; }

        string PropertyName { get; }
    }
}
