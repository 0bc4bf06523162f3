/*
 * Produces the undo description for an Openness command by loading a description-provider DLC from
 * the command's working context and asking it for the text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.Mapper;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System; 

#pragma warning disable 1591 // XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public sealed class OpnsUndoDescriptionProvider : IOpnsUndoDescriptionProvider
	{
		public OpnsUndoDescriptionProvider()
		{
		}

		private IUndoDescriptionProvider GetDescriptionProviderDlc(IWorkingContext workingContext)
		{
			if (workingContext == null) {
				throw new ArgumentNullException("workingContext");
			}

			// The DLC is loaded on each call and is not cached in this stateless class.
			return WorkingContextExtensionFacade.Instance.LoadDlc<IUndoDescriptionProvider>(workingContext, "Siemens.Automation.Openness.Mapper.UndoDescriptionProviderDlc");
		}

		public MultiLanguageString GetDescription(ICommand command)
		{
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			IUndoDescriptionProvider descriptionProvider = GetDescriptionProviderDlc(command.WorkingContext);

			// When the load yields no provider, an empty MultiLanguageString is returned instead
			// of throwing.
			if (descriptionProvider == null) {
				return new MultiLanguageString(String.Empty);
			}
			else {
				return descriptionProvider.GetDescription();
			}
		}
	}
}
