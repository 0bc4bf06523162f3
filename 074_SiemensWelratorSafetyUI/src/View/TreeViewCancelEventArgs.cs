namespace Siemens.Welrator.Safety.UI.View
{
    public class TreeViewCancelEventArgs : System.EventArgs
    {
    }
}
