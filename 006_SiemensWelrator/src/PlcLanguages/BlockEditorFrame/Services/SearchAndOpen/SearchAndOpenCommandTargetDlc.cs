/*
 * Registers one SearchAndOpenCommand, built with the DLC's working context, under
 * SearchAndOpenCommand.CommandID when this command target is attached.
 */
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
	#region SearchAndOpenCommandTargetDlc

	public sealed class SearchAndOpenCommandTargetDlc : CommandTargetDlc
    {
	    protected override void Attach()
        {
            base.Attach();

			Commands.Add(SearchAndOpenCommand.CommandID, new SearchAndOpenCommand(WorkingContext));
		}
    }

	#endregion SearchAndOpenCommandTargetDlc
}
