// Stands in for the host framework's Siemens.Automation.DomainModel interface ILoadObject, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface ILoadObject : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>The kind of object a download loads (e.g. a block).</summary>
        string LoadType { get; set; }
    }
}
