// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreAttributes.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreAttributes : IAttributeSet
    {
        string Name { get; set; }
        string Author { get; set; }
        string Comment { get; set; }
        Siemens.Automation.ObjectFrame.ICoreObject Parent { get; }
        /// <summary>The root object of the environment the object lives in (the project); null where there is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject Environment { get; }
        string Subtype { get; set; }
        /// <summary>The object the attributes belong to.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }
        System.DateTime CreationTime { get; }
        System.DateTime ModifiedTime { get; }
    }
}
