// Stands in for the host framework's Siemens.Automation.DomainModel interface INamespaceElementAttributes, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface INamespaceElementAttributes : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>Whether the element's name is qualified by a namespace.</summary>
        bool HasNamespace { get; set; }
    }
}
