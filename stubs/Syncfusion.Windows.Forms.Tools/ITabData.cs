// Stands in for the Syncfusion control library (no registry serves it): what a tab shows.
namespace Syncfusion.Windows.Forms.Tools
{
    public interface ITabData
    {
        string Text { get; set; }

        int ImageIndex { get; set; }

        bool Enabled { get; set; }

        bool Visible { get; set; }
    }
}
