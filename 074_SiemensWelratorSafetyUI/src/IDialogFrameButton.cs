namespace Siemens.Welrator.Safety.UI
{
    public interface IDialogFrameButton
    {
    }
}
