namespace Siemens.Welrator.Safety.UI.View
{
    public class NodeEditEventArgs : System.EventArgs
    {
    }
}
