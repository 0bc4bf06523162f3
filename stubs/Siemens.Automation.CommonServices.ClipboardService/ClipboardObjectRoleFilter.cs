// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService class ClipboardObjectRoleFilter, as the
// PLC languages name it: filters of clipboard objects by the role they were put on the clipboard in.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public static class ClipboardObjectRoleFilter
    {
        /// <summary>Whether the object was among the selected ones.</summary>
        public static bool MatchSelected(IClipboardObject clipboardObject)
        {
            return clipboardObject != null && (clipboardObject.Roles & ClipboardObjectRoles.Selected) != 0;
        }

        /// <summary>Whether the object is the parent the view the copy was made in stands for.</summary>
        public static bool MatchViewParent(IClipboardObject clipboardObject)
        {
            return clipboardObject != null && (clipboardObject.Roles & ClipboardObjectRoles.ViewSpecificParent) != 0;
        }
    }
}
