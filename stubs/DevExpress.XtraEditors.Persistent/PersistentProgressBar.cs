// Stands in for the DevExpress control library (no registry serves it): the settings of a progress bar: its
// range and step, the direction and style it fills in, its colours, and whether it shows its position as text.
using System.Drawing;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentProgressBar : PersistentBaseEdit
    {
        private int minimum;
        private int maximum = 100;

        public int Minimum
        {
            get { return minimum; }
            set
            {
                if (minimum == value) return;
                minimum = value;
                OnChanged("Minimum");
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                if (maximum == value) return;
                maximum = value;
                OnChanged("Maximum");
            }
        }

        public int Step { get; set; } = 10;

        public ProgressKind ProgressKind { get; set; }

        public ProgressViewStyle ProgressViewStyle { get; set; } = ProgressViewStyle.Broken;

        // The fill runs from the start colour to the end colour.
        public Color StartColor { get; set; } = SystemColors.Highlight;

        public Color EndColor { get; set; } = SystemColors.Highlight;

        public bool ShowTitle { get; set; }

        // Whether the title shows the position as a percentage of the range.
        public bool PercentView { get; set; } = true;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.ProgressBarViewInfo(this);
        }
    }
}
