namespace Siemens.Welrator.Safety.UI
{
    public class ObjectPickerSelectionEventArgs : System.EventArgs
    {
    }
}
