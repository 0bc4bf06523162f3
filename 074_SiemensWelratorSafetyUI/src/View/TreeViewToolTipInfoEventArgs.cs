namespace Siemens.Welrator.Safety.UI.View
{
    public class TreeViewToolTipInfoEventArgs : System.EventArgs
    {
    }
}
