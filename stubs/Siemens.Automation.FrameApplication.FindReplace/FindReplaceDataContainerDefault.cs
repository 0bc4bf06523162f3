// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace class FindReplaceDataContainerDefault, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public class FindReplaceDataContainerDefault : FindReplaceDataContainerBase
    {
        public string FindText { get; set; }

        public SearchDirection SearchDirection { get; set; }

        public bool MatchCase { get; set; }

        public bool WholeWordsOnly { get; set; }

        public bool UseWildcards { get; set; }

        public FindReplaceDisabledButton DisabledButtons { get; set; }

        public string ReplaceWithText { get; set; }

        public bool UseRegEx { get; set; }

        public bool FindInHiddenTexts { get; set; }

        public bool FindInSubstructures { get; set; }

        public SearchScope SearchScope { get; set; }

        /// <summary>The texts searched for last, most recent first, as the dialog offers them.</summary>
        public System.Collections.Generic.List<string> FindMRUList { get; } = new System.Collections.Generic.List<string>();

        /// <summary>The replacement texts used last, most recent first.</summary>
        public System.Collections.Generic.List<string> ReplaceWithMRUList { get; } = new System.Collections.Generic.List<string>();

        /// <summary>Whether the dialog offers the option and whether it is set; the stand-in has no dialog to set them in.</summary>
        public void SetSearchOptions(FindReplaceOption option, bool supported, bool enabled)
        {
        }

        /// <summary>Raised when a button of the find-replace dialog is clicked.</summary>
        public event ButtonClickedEventHandler ButtonClicked;

        /// <summary>Raises ButtonClicked; derived containers act on the button after calling this.</summary>
        protected virtual void OnButtonClicked(ButtonClickedEventArgs args)
        {
            ButtonClicked?.Invoke(this, args);
        }
    }
}
