/*
 * Read-only message, title and cell parameters that together describe one feedback message.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Layout;

namespace Siemens.Welrator.PlcLanguages.VatService.Feedback
{
	internal interface IFeedbackParameters
	{
		string Message { get; }

		string Title { get; }

		MessageCellParameters MessageCellParameters { get; }
	}
}
