// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider.TypeSystem interface IStringDataType, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IStringDataType
    {
        /// <summary>The most characters a string of the type holds.</summary>
        int CharacterCount { get; }
    }
}
