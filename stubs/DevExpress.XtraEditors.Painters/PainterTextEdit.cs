// Stands in for the DevExpress control library (no registry serves it): the painter of a text editor; after
// the border it draws the display text in the edit area, unless the editor's text box is showing.
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
namespace DevExpress.XtraEditors.Painters
{
    public class PainterTextEdit : PainterBaseEdit
    {
        public override Rectangle PaintForeground(Graphics g, BaseEditViewInfo vi)
        {
            Rectangle client = base.PaintForeground(g, vi);
            TextEditViewInfo textInfo = vi as TextEditViewInfo;
            if (textInfo != null && !textInfo.IsTextBoxActive) PaintEditorForeground(g, textInfo);
            return client;
        }

        public virtual void PaintEditorForeground(Graphics g, TextEditViewInfo vi)
        {
            vi.Style.DrawString(g, vi.DisplayText ?? "", vi.EditRect, vi.Style.Font, vi.ForeBrush, vi.Style.StringFormat);
        }
    }
}
