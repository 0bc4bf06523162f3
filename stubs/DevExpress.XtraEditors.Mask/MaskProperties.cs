// Stands in for the DevExpress control library (no registry serves it): the input mask of a text editor:
// kind, pattern and culture.
using System.Globalization;
namespace DevExpress.XtraEditors.Mask
{
    public class MaskProperties
    {
        public MaskType MaskType { get; set; }

        public string EditMask { get; set; } = "";

        public CultureInfo Culture { get; set; }

        public bool UseMaskAsDisplayFormat { get; set; }
    }
}
