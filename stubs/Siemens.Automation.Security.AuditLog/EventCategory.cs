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
    }
}
