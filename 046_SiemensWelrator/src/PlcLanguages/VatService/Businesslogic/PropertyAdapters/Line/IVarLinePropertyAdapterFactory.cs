/*
 * Builds the property adapter for one attribute id of a given line.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	internal interface IVarLinePropertyAdapterFactory
	{
		IVarLinePropertyAdapter Create(IVarLineInternal line, string attributeId);
	}
}
