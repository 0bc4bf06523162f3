// Stands in for the host framework's Siemens.Automation.FrameApplication interface IDialogFrameButton: a button of a
// dialog frame, named by its type ("OK", "Cancel" ...), which may be disabled.
namespace Siemens.Automation.FrameApplication
{
    public interface IDialogFrameButton
    {
        string ButtonType { get; }

        bool ButtonEnabled { get; set; }
    }
}
