/*
 * Declares the edit tab actions, the tab event delegate and a tooltip hook per frame; None is 4,
 * not zero, so an unset EditTabActions value reads as Close.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.EditTabControl
{
    public enum EditTabActions
    {
        Close = 0,
        ScrollLeft = 1,
        ScrollRight = 2,
        TabClicked = 3,
        None = 4,
    }

    public delegate void EditTabEventHandler(object source, TabEventArgs e);

    public interface IAdditionalTabPageInfo
    {
        string GetEditTabTooltipInfo(string frameID);
    }
}
