/*
 * Shared string keys for the info-details accessibility objects: segment type names, description
 * attribute names and area type names.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility
{
    public class InfoAreaConstansts
    {
        public const string IndicatorSegment = "Indicator";
        public const string ForceSegment = "Force";
        public const string NameSegment = "Name";
        public const string ValueSegment = "Value";
        public const string AbsoluteSegment = "Absolut";
        public const string CommentSegment = "Comment";

        public const string PropertyBackColor = "BgColor";
        public const string PropertyTextColor = "TextColor";

        /// <summary>
        /// These area names are compared with overlay class names, so an overlay class and its
        /// constant must be renamed together or the segment lookup finds nothing.
        /// </summary>
        public const string DebugOverlay = "DebugOverlay";
        public const string DebugDetailsOverlay = "DebugDetailsOverlay";
        public const string AbsoluteInfoOverlay = "AbsolutInfoOverlay";
        public const string AbsoluteInfoDetailsOverlay = "AbsolutInfoDetailsOverlay";
        public const string CommentOverlay = "CommentOverlay";
        public const string CommentDetailsOverlay = "CommentDetailsOverlay";
    }
}
