/*
 * Public contract carrying only the address and symbol text of an address.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	public interface IVarAddressPrintingStrategy
	{
		string Address { get; }

		string Symbol { get; }
	}
}
