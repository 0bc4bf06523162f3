// Stands in for the DevExpress control library (no registry serves it): a named look (colours, font,
// alignment, wrapping) of an editor or of a part of a control, that may name a parent style; its options say
// which of its values are used. Builds in the HMI group (see Stubs.csproj): it uses 080's StyleOptions and
// alignments.
using System;
using System.Drawing;
namespace DevExpress.Utils
{
    public class ViewStyle
    {
        private StringFormat stringFormat;
        private Brush backBrush;
        private Brush foreBrush;

        public ViewStyle() : this("", "")
        {
        }

        public ViewStyle(string styleName, string parentStyleName)
        {
            StyleName = styleName;
            ParentStyleName = parentStyleName;
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            Font = System.Windows.Forms.Control.DefaultFont;
            Options = StyleOptions.StyleEnabled;
        }

        public string StyleName { get; set; }

        // "" when the style has no parent.
        public string ParentStyleName { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Font Font { get; set; }

        public StyleOptions Options { get; set; }

        public HorzAlignment HAlignment { get; set; }

        public VertAlignment VAlignment { get; set; }

        public bool DrawEndEllipsis { get; set; }

        public bool DrawFocusRect { get; set; }

        public bool WordWrap { get; set; }

        // The format the style's text is drawn with: alignment, wrapping and trimming.
        public StringFormat StringFormat
        {
            get { return stringFormat ?? CreateStringFormat(); }
        }

        public virtual void AssignTo(ViewStyle style)
        {
            style.StyleName = StyleName;
            style.ParentStyleName = ParentStyleName;
            style.BackColor = BackColor;
            style.ForeColor = ForeColor;
            style.Font = Font;
            style.Options = Options;
            style.HAlignment = HAlignment;
            style.VAlignment = VAlignment;
            style.DrawEndEllipsis = DrawEndEllipsis;
            style.DrawFocusRect = DrawFocusRect;
            style.WordWrap = WordWrap;
        }

        // The brushes of the colours, made with the resources; they belong to the style.
        public Brush BackBrush
        {
            get { return backBrush ?? (backBrush = new SolidBrush(BackColor)); }
        }

        public Brush ForeBrush
        {
            get { return foreBrush ?? (foreBrush = new SolidBrush(ForeColor)); }
        }

        public StringFormat StrFormat
        {
            get { return StringFormat; }
        }

        public virtual void CreateResources()
        {
            if (stringFormat == null) stringFormat = CreateStringFormat();
        }

        public virtual void ReleaseResources()
        {
            if (backBrush != null) backBrush.Dispose();
            if (foreBrush != null) foreBrush.Dispose();
            backBrush = foreBrush = null;
            if (stringFormat == null) return;
            stringFormat.Dispose();
            stringFormat = null;
        }

        public SizeF CalcTextSize(Graphics g, string text, int maxWidth)
        {
            return g.MeasureString(text ?? "", Font, maxWidth <= 0 ? int.MaxValue : maxWidth, StringFormat);
        }

        public void DrawString(Graphics g, string text, Rectangle bounds, Brush brush)
        {
            DrawString(g, text, bounds, Font, brush, StringFormat);
        }

        public void DrawString(Graphics g, string text, Rectangle bounds, Font font, Brush brush, StringFormat format)
        {
            g.DrawString(text ?? "", font ?? Font, brush, bounds, format ?? StringFormat);
        }

        private StringFormat CreateStringFormat()
        {
            StringFormat format = new StringFormat();
            format.Alignment = ToStringAlignment(HAlignment == HorzAlignment.Center, HAlignment == HorzAlignment.Far);
            format.LineAlignment = ToStringAlignment(VAlignment == VertAlignment.Default || VAlignment == VertAlignment.Center, VAlignment == VertAlignment.Bottom);
            if (!WordWrap) format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Trimming = DrawEndEllipsis ? StringTrimming.EllipsisCharacter : StringTrimming.Character;
            return format;
        }

        private static StringAlignment ToStringAlignment(bool center, bool far)
        {
            return center ? StringAlignment.Center : far ? StringAlignment.Far : StringAlignment.Near;
        }

        public override string ToString()
        {
            return StyleName;
        }
    }
}
