namespace Siemens.Welrator.Safety.UI.View
{
    public class TreeViewDataBindingEventArgs : System.EventArgs
    {
    }
}
