using System;
using System.Drawing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// The auto-completion list of the text editor: fed with the typed text and where to show it, it reports
    /// the solution the user selected and when it closed.
    /// </summary>
    internal interface ITEIntellisenseWrapper
    {
        event EventHandler Closed;

        event EventHandler<TEIntellisenseResultEventArgs> SolutionSelected;

        /// <summary>Takes the solutions from this intellisense support.</summary>
        void SetSupport(IIntellisenseSupportInternal intellisenseSupport);

        /// <summary>Filters the list for the text and shows it at the location.</summary>
        void Update(string text, AutoCompletionFilterReason reason, Point location, bool startedWithShortcut);

        /// <summary>Stops a list that is still being started.</summary>
        void StopStarting();

        void Close();
    }
}
