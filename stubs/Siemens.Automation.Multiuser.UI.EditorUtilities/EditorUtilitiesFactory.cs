// Stands in for the host framework's Siemens.Automation.Multiuser.UI.EditorUtilities class EditorUtilitiesFactory, as the PLC
// languages name it: the multiuser engineering's helpers for editors (the mark state of objects, the banner of an editor).
// The start opens no multiuser project: nothing is marked, no banner is shown and no multiuser commissioning runs.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;

namespace Siemens.Automation.Multiuser.UI.EditorUtilities
{
    public static class EditorUtilitiesFactory
    {
        /// <summary>The adapter of the object's mark state in the multiuser session; false (and null) where it is not marked.</summary>
        public static bool TryGetMarkStateAdapter(IBrowsable browsable, out IPropertyAdapter markStateAdapter)
        {
            markStateAdapter = null;
            return false;
        }

        /// <summary>Removes the multiuser banner from the editor's frame; a frame without one stays as it is.</summary>
        public static void RemoveMultiuserBannerPage(IEditorFrame frame)
        {
        }

        /// <summary>Whether the context's project is a multiuser (local session) project.</summary>
        public static bool IsMultiuserProjectOpened(IWorkingContext workingContext)
        {
            return false;
        }

        /// <summary>Whether a download runs in the multiuser commissioning mode.</summary>
        public static bool IsDownloadInMultiuserCommissioning(IWorkingContext workingContext)
        {
            return false;
        }
    }
}
