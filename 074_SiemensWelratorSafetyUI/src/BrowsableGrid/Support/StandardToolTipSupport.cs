namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    public class StandardToolTipSupport
    {
    }
}
