// Stands in for the DevExpress control library (no registry serves it): the layout of a tab control.
namespace DevExpress.XtraTab.ViewInfo
{
    public class BaseTabControlViewInfo
    {
        public BaseTabControlViewInfo(XtraTabControl owner)
        {
            HeaderInfo = new BaseTabHeaderViewInfo(owner);
        }

        public BaseTabHeaderViewInfo HeaderInfo { get; }
    }
}
