// Stands in for the host framework's Siemens.Automation.ObjectFrame.Models interface ILoadableObject, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Models
{
    public interface ILoadableObject : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>The kind of load the object belongs to (e.g. a hardware configuration's load type).</summary>
        string LoadType { get; set; }
    }
}
