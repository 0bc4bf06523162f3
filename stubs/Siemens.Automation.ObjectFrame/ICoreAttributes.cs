// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreAttributes.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreAttributes : IAttributeSet
    {
        string Name { get; set; }
        string Author { get; set; }
        /// <summary>The comment in its languages; null where the object has none.</summary>
        CoreTextAttribute Comment { get; set; }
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
        System.DateTime CreationTime { get; set; }
        /// <summary>The object this one was derived from (a library master's copy); null where there is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject DerivedFrom { get; }
        bool IsConstant { get; set; }
        /// <summary>Whether the object is internal (not shown to the user).</summary>
        bool IsInternal { get; set; }
        /// <summary>Whether the object may not be deleted.</summary>
        bool IsUndeletable { get; set; }
        /// <summary>Whether the object is deleted, or being deleted.</summary>
        bool IsDeleted { get; }
        bool IsDeleting { get; }
        string Version { get; set; }
        /// <summary>The object the attributes belong to.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }
        /// <summary>The device (target) the object lives under; null where there is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject Target { get; }
        bool IsKnowHowProtected { get; set; }
        /// <summary>The name of the culture (code page) the object's texts are in.</summary>
        string Culture { get; set; }
    }
}
