/*
 * Declares a two-way string mapping between names and their Openness form.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces
{
	internal interface IOpnsVATTypeConverter
	{
		string ConvertToOpennessName(string value);
		string ConvertFromOpennessName(string value);
	}
}
