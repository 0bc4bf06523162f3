// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTRef: a core object that is a textual
// reference to another object, which may not be loaded.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTRef
    {
        /// <summary>Whether the referenced object can be reached.</summary>
        bool IsObjectAvailable { get; }
    }
}
