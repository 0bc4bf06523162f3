namespace Siemens.Welrator.Safety.UI
{
    public class BlockTypeChangedEventArgs : System.EventArgs
    {
    }
}
