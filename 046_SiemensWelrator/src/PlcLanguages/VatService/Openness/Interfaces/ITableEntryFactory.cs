/*
 * Declares a factory that builds an IBrowsable for one IVarLineInternal, given an
 * IOpnsBrowsableVarTable as its parent.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces
{
	internal interface ITableEntryFactory
	{
		IBrowsable Create(IVarLineInternal line, IOpnsBrowsableVarTable parent);
	}
}
