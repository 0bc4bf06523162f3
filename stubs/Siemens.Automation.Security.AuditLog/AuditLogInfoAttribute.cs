// Stands in for the host framework's Siemens.Automation.Security.AuditLog attribute AuditLogInfoAttribute, as the PLC languages name it.
namespace Siemens.Automation.Security.AuditLog
{
    public class AuditLogInfoAttribute : System.Attribute
    {
        /// <summary>The resource that names the log entry, and the severity it is logged with.</summary>
        public AuditLogInfoAttribute(string resourceName, AuditLogCategoryValue category)
        {
            ResourceName = resourceName;
            Category = category;
        }

        public string ResourceName { get; }

        public AuditLogCategoryValue Category { get; }
    }
}
