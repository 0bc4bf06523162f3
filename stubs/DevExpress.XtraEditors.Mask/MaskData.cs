// Stands in for the DevExpress control library (no registry serves it): the mask an editor's text keeps to,
// as the editor's settings hold it and as its mask box applies it.
using System.Globalization;
namespace DevExpress.XtraEditors.Mask
{
    public class MaskData
    {
        public MaskType MaskType { get; set; }

        public string EditMask { get; set; } = "";

        public CultureInfo Culture { get; set; }

        public bool Compare(MaskData other)
        {
            return other != null && MaskType == other.MaskType && EditMask == other.EditMask && Equals(Culture, other.Culture);
        }

        public void Assign(MaskData other)
        {
            if (other == null) return;
            MaskType = other.MaskType;
            EditMask = other.EditMask;
            Culture = other.Culture;
        }
    }
}
