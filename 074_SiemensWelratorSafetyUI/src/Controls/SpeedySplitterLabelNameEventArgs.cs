namespace Siemens.Welrator.Safety.UI.Controls
{
    public class SpeedySplitterLabelNameEventArgs : System.EventArgs
    {
    }
}
