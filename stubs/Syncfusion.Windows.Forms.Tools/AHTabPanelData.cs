// Stands in for the Syncfusion control library (no registry serves it): the settings and tabs of an
// auto-hide tab strip (the tabs of windows docked out of sight). Its tabs lie along the strip
// without a border around a page.
namespace Syncfusion.Windows.Forms.Tools
{
    public class AHTabPanelData : TabPanelData
    {
        public AHTabPanelData(AHTabControlBase tabControl)
            : base(tabControl)
        {
            BorderStyle = System.Windows.Forms.BorderStyle.None;
        }
    }
}
