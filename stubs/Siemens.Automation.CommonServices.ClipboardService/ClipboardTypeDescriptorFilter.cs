// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService class
// ClipboardTypeDescriptorFilter, a predicate over clipboard objects: those of one clipboard type in one of the roles.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class ClipboardTypeDescriptorFilter
    {
        private readonly string m_Type;
        private readonly ClipboardObjectRoles m_Roles;

        public ClipboardTypeDescriptorFilter(string type, ClipboardObjectRoles roles)
        {
            m_Type = type;
            m_Roles = roles;
        }

        public bool Match(IClipboardObject clipboardObject)
        {
            return clipboardObject?.TypeDescriptor != null
                && clipboardObject.TypeDescriptor.Type == m_Type
                && (clipboardObject.Roles & m_Roles) != 0;
        }
    }
}
