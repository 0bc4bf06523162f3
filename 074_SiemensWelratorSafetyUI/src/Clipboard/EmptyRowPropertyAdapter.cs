namespace Siemens.Welrator.Safety.UI.Clipboard
{
    public class EmptyRowPropertyAdapter
    {
    }
}
