// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreAttributes.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreAttributes : IAttributeSet
    {
        string Name { get; set; }
        string Author { get; set; }
        string Comment { get; set; }
        /// <summary>Whether the object can't be changed.</summary>
        bool IsReadOnly { get; }
        Siemens.Automation.ObjectFrame.ICoreObject Parent { get; }
        /// <summary>The root object of the environment the object lives in (the project); null where there is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject Environment { get; }
        string Subtype { get; set; }
    }
}
