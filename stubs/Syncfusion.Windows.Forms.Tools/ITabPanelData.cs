// Stands in for the Syncfusion control library (no registry serves it): the settings and tabs of a
// tab panel, as the sender of TabPanelData.PropertyChanged. The part calls no member of it.
namespace Syncfusion.Windows.Forms.Tools
{
    public interface ITabPanelData
    {
    }
}
