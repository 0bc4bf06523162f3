/*
 * Read-only error data for a line property: an error state, a multilingual description and a
 * numeric id.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	internal interface IVatErrorInfo
	{
		ErrorState ErrorState { get; }
		MultiLanguageString ErrorDescription { get; }
		long ErrorStateId { get;}
	}
}
