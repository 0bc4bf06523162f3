/*
 * Declares a factory keyed by IVarTableInternal: one call yields an IBrowsable for a table, and
 * the other takes the same table type for removal.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	internal interface IBrowsableFactory
	{
		IBrowsable GetOrCreateBrowsableFor(IVarTableInternal table);

		void RemoveBrowsableFor(IVarTableInternal table);
	}
}
