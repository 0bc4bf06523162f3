// Stands in for the DevExpress control library (no registry serves it): a view whose height follows its
// width (wrapped text, pictures).
using System.Drawing;
namespace DevExpress.XtraEditors.Controls
{
    public interface IHeightAdaptable
    {
        int CalcHeight(Graphics g, int width);
    }
}
