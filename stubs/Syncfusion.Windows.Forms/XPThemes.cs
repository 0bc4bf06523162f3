// Stands in for the Syncfusion control library (no registry serves it): whether Windows visual
// styles (themes) can be used, asked of Windows Forms' own visual style information.
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Syncfusion.Windows.Forms
{
    public static class XPThemes
    {
        /// <summary>The operating system can draw visual styles.</summary>
        public static bool IsThemedOS => VisualStyleInformation.IsSupportedByOS;

        /// <summary>The user has a visual style turned on.</summary>
        public static bool IsThemeActive => VisualStyleInformation.IsEnabledByUser;

        /// <summary>This application draws its controls with visual styles.</summary>
        public static bool IsAppThemed => Application.RenderWithVisualStyles;
    }
}
