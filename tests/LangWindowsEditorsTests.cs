/*
 * Checks breakpoint and trigger dialogs of the block editor, the breakpoint warning result, and
 * the favourites image strip. The lang-window job prints a window's control tree, one control per
 * line, indented by depth, with its name, text and a disabled flag. The other tests build a
 * feedback message cell, a Warning result and an ImageListControl directly.
 */
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Welrator.Lang.Debug.DOL.BreakpointService;
using Start;
using Xunit;

namespace Tests
{
    public class LangWindowsEditorsTests
    {
        [Fact]
        public void LangWindowShowsTheBreakpointTaskCardWithItsListAndTheOutputCheckBoxDisabledOffline()
        {
            string shown = Host.Run("lang-window", "breakpoints");
            Assert.StartsWith("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.BreakpointControl: ", shown);
            // With no connection to a controller, output in RUN cannot be switched on, so the
            // check box is disabled.
            Assert.Contains("  CheckBox m_EnableOutputInRun 'EnableOutputInRunCheckBoxText' disabled", shown);
            Assert.Contains("  BreakpointListControl BreakpointList", shown);
        }

        [Fact]
        public void BreakpointWarningAnsweredWithYesLetsTheRequestGoOn()
        {
            // The install warning's message cell answers Yes.
            var cell = new Start.Entries.FeedbackServiceDlc().CreateMessageCell("FeedbackBlocklogic", "BL_BREAKPOINT_INSTALLWARNING");
            Assert.Equal(ConfirmationResult.Yes, cell.ConfirmationResult);

            IBreakpointResultInternal warning = new Warning(cell);
            // A Warning built on that cell processes to True, so the breakpoint request goes on.
            Assert.Equal(Result.True, warning.ProcessResult(null));
        }

        [Fact]
        public void LangWindowOpensTheTriggerConditionDialogWithTheInstanceChoiceDisabledForAFunction()
        {
            string shown = Host.Run("lang-window", "trigger-condition-dialog");
            Assert.StartsWith("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.TriggerConditionDialog: ", shown);
            // For a function the instance DB choice is disabled, while OK is present.
            Assert.Contains("    RadioButton radioButtonInstanceDB disabled", shown);
            Assert.Contains("    Button buttonOK", shown);
        }

        [Fact]
        public void FavouritesStripFindsAnIconByItsTagObjectPastAnIconWithoutTag()
        {
            var tag = new System.Version(1, 0);
            using (var strip = new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.ImageListControl())
            {
                // An icon with a null tag comes first; IndexFromTag must pass over it without
                // failing and find the tagged icon at 1.
                strip.AddItem(0, null);
                strip.AddItem(1, tag);

                Assert.Equal(1, strip.IndexFromTag(tag));
            }
        }
    }
}
