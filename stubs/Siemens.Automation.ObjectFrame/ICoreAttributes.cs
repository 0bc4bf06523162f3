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
        /// <summary>How the object is protected.</summary>
        ProtectionMode Protection { get; set; }
        /// <summary>The protection password of the object (null for none).</summary>
        string Password { get; set; }
        /// <summary>The time of the object's last change.</summary>
        System.DateTime ModifiedTime { get; set; }
        Siemens.Automation.ObjectFrame.ICoreObject Parent { get; }
        /// <summary>The root object of the environment the object lives in (the project); null where there is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject Environment { get; }
        string Subtype { get; set; }
    }
}
