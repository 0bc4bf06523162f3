// Stands in for the host framework's Siemens.Automation.Security.AuditLog class EventCategory, as the PLC languages name it.
namespace Siemens.Automation.Security.AuditLog
{
    public class EventCategory
    {
        public EventCategory()
        {
        }

        /// <summary>A category of that name.</summary>
        public EventCategory(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name ?? base.ToString();

        /// <summary>Events of no particular category.</summary>
        public static readonly EventCategory Other = new EventCategory("Other");

        /// <summary>Objects loaded to or from a device.</summary>
        public static readonly EventCategory OBJECT_TRANSFERRED = new EventCategory("ObjectTransferred");

        public static readonly EventCategory DownloadUpload = new EventCategory("DownloadUpload");

        /// <summary>Values forced in a device.</summary>
        public static readonly EventCategory PlcForce = new EventCategory("PlcForce");

        /// <summary>The program a device runs changed (e.g. a safety program downloaded).</summary>
        public static readonly EventCategory ProgramExecution = new EventCategory("ProgramExecution");
    }
}
