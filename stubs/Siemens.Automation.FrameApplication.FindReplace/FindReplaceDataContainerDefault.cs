// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace class FindReplaceDataContainerDefault, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public class FindReplaceDataContainerDefault : FindReplaceDataContainerBase
    {
        /// <summary>Raised when a button of the find-replace dialog is clicked.</summary>
        public event ButtonClickedEventHandler ButtonClicked;

        /// <summary>Raises ButtonClicked; derived containers act on the button after calling this.</summary>
        protected virtual void OnButtonClicked(ButtonClickedEventArgs args)
        {
            ButtonClicked?.Invoke(this, args);
        }
    }
}
