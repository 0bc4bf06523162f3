// Stands in for the host framework's Siemens.Automation.ObjectFrame attribute set ICoreLibObjectAttributes: the
// library state of a core object (in work, released, not linked ...).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreLibObjectAttributes : IAttributeSet
    {
        CoreLibObjectState State { get; set; }

        /// <summary>The library the object was taken from (its id, then its name, separated by ':').</summary>
        string OriginalLibrary { get; set; }

        /// <summary>The name of the object in the library it was taken from.</summary>
        string OriginalName { get; set; }
    }
}
