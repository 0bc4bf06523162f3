// Stands in for the DevExpress control library (no registry serves it): the settings of a check box editor.
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentCheckEdit : PersistentBaseEdit
    {
        private string caption = "";

        public string Caption
        {
            get { return caption; }
            set
            {
                if (caption == value) return;
                caption = value ?? "";
                CaptionWidthCalc();
                OnChanged("Caption");
            }
        }

        // The width of the caption in the editor's font, kept by CaptionWidthCalc.
        public int CaptionWidth { get; private set; }

        public void CaptionWidthCalc()
        {
            CaptionWidth = System.Windows.Forms.TextRenderer.MeasureText(Caption, Style.Font ?? System.Windows.Forms.Control.DefaultFont).Width;
        }

        private DevExpress.XtraEditors.Controls.CheckStyles checkStyle;
        private System.Drawing.Image pictureChecked, pictureUnchecked, pictureGrayed;

        // Sets a look setting and tells the editor which one changed.
        private void Set<T>(ref T field, T value, string name)
        {
            if (Equals(field, value)) return;
            field = value;
            OnChanged(name);
        }

        public DevExpress.XtraEditors.Controls.CheckStyles CheckStyle
        {
            get { return checkStyle; }
            set { Set(ref checkStyle, value, "CheckStyle"); }
        }

        private DevExpress.XtraEditors.Controls.CheckAlignStyles checkAlign = DevExpress.XtraEditors.Controls.CheckAlignStyles.LeftText;
        private DevExpress.XtraEditors.Controls.StyleIndeterminate nullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Inactive;

        // Where the caption stands beside the box.
        public DevExpress.XtraEditors.Controls.CheckAlignStyles CheckAlign
        {
            get { return checkAlign; }
            set { Set(ref checkAlign, value, "CheckAlign"); }
        }

        // How the undetermined state is shown.
        public DevExpress.XtraEditors.Controls.StyleIndeterminate NullStyle
        {
            get { return nullStyle; }
            set { Set(ref nullStyle, value, "NullStyle"); }
        }

        // Check editors of one group index (other than -1) act as radio buttons.
        public int RadioGroupIndex { get; set; } = -1;

        // Whether the third, undetermined state can be reached.
        public bool AllowGrayed { get; set; }

        // The values the editor holds when checked, unchecked and undetermined.
        public object ValueChecked { get; set; } = true;

        public object ValueUnchecked { get; set; } = false;

        public object ValueGrayed { get; set; }

        public System.Windows.Forms.CheckState GetCheckState(object editValue)
        {
            if (Equals(editValue, ValueChecked)) return System.Windows.Forms.CheckState.Checked;
            if (Equals(editValue, ValueUnchecked) || !AllowGrayed) return System.Windows.Forms.CheckState.Unchecked;
            return System.Windows.Forms.CheckState.Indeterminate;
        }

        public object SetCheckState(System.Windows.Forms.CheckState state)
        {
            switch (state)
            {
                case System.Windows.Forms.CheckState.Checked: return ValueChecked;
                case System.Windows.Forms.CheckState.Unchecked: return ValueUnchecked;
                default: return AllowGrayed ? ValueGrayed : ValueUnchecked;
            }
        }

        // The pictures of the states for a picture check style.
        public System.Drawing.Image PictureChecked
        {
            get { return pictureChecked; }
            set { Set(ref pictureChecked, value, "PictureChecked"); }
        }

        public System.Drawing.Image PictureUnchecked
        {
            get { return pictureUnchecked; }
            set { Set(ref pictureUnchecked, value, "PictureUnchecked"); }
        }

        public System.Drawing.Image PictureGrayed
        {
            get { return pictureGrayed; }
            set { Set(ref pictureGrayed, value, "PictureGrayed"); }
        }

        // Whether the pictures are stretched to the check box.
        public bool StretchImage { get; set; }

        // The largest picture's size, or the standard check box's when there are none.
        public int MaxImageWidth
        {
            get { return MaxImageSize(true); }
        }

        public int MaxImageHeight
        {
            get { return MaxImageSize(false); }
        }

        private int MaxImageSize(bool width)
        {
            int max = 0;
            foreach (System.Drawing.Image image in new[] { PictureChecked, PictureUnchecked, PictureGrayed })
                if (image != null) max = System.Math.Max(max, width ? image.Width : image.Height);
            return max > 0 ? max : 13;
        }

        // Whether the focus frame takes the whole editor rather than the caption.
        public bool FullFocusRect { get; set; }

        // Whether the check box is drawn sunken (3D) rather than flat.
        public bool Border3D { get; set; } = true;

        public override DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo(this);
        }
    }
}
