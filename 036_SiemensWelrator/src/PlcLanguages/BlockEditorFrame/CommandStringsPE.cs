/*
 * Groups generic command ids into two nested static classes, Application and Common. Their values
 * carry matching Application. and Common. prefixes instead of the IECPL. prefix used by the
 * editor-specific ids. Both classes define a Delete, which only that prefix keeps apart.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public static class CommandStringsPE
    {
        public static class Application
        {
            /// <summary>
            /// Application.Delete and Common.Delete are different strings, so a handler for one
            /// does not match the other.
            /// </summary>
            public const string Delete = "Application.Delete";
            public const string Rename = "Application.Rename";
            public const string ShowIntellisense = "Application.ShowIntellisense";
            public const string EditObject         = "Application.EditObject";
            public const string GotoNavigation     = "Application.GotoNavigation";
            public const string SelectAll       = "Application.SelectAll";
            public const string ShowProperties     = "Application.ShowProperties";
            #region Zooming
            /// <summary>
            /// Unlike the other members here, the zoom ids keep a Command prefix in their names.
            /// </summary>
            public const string CommandApplicationZoomIn = "Application.ZoomIn";
            public const string CommandApplicationZoomOut = "Application.ZoomOut";
            public const string CommandApplicationResetZooming = "Application.ResetZooming";
            #endregion
        }

        public static class Common
        {
            public const string Delete = "Common.Delete";
            public const string Copy = "Common.Copy";
            public const string Paste = "Common.Paste";
            public const string Cut = "Common.Cut";
            public const string Drop               = "Common.Drop";
            public const string Deselect = "Common.Deselect";
        }
        
    }
}
