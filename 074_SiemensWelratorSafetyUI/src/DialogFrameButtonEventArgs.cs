namespace Siemens.Welrator.Safety.UI
{
    public class DialogFrameButtonEventArgs : System.EventArgs
    {
    }
}
