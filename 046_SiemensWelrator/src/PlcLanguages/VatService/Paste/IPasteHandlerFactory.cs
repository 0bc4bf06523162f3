/*
 * Creates the two paste handler variants. One takes a string payload for a target table. The other
 * takes a clipboard object list and also receives the source operation and source table.
 */
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	internal interface IPasteHandlerFactory
	{
		IPasteHandler<string> CreateCfVatCopyHandler(IVarTableInternal targetTable);
		IPasteHandler<ITargetClipboardObjectList> CreateClipboardObjectsPasteHandler(Operation sourceOperation, IVarTableInternal targetTable, IVarTableInternal sourceTable);
	}
}
