// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace delegate ButtonClickedEventHandler,
// the handler of a find-replace data container's ButtonClicked event.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public delegate void ButtonClickedEventHandler(object sender, ButtonClickedEventArgs args);
}
