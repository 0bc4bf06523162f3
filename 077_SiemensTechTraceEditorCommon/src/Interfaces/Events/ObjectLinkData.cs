using Siemens.Automation.Basics;

namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A link to a project object (block, data type, tag), with the arguments the object is opened with.</summary>
    public class ObjectLinkData : LinkData
    {
        public bool Disabled { get; set; }
        public bool Visible { get; set; } = true;
        public long ObjectId { get; set; }
        public string ObjectName { get; set; }
        public ObjectType ObjectType { get; set; }
        public string Suffix { get; set; }
        public NameObjectCollection Arguments { get; set; } = new NameObjectCollection();
    }
}
