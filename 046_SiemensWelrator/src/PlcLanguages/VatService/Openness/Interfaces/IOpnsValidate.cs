/*
 * Declares checks on a text value, each given the name of the attribute the text is checked for.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces
{
	internal interface IOpnsValidate
	{
		void CheckSingleLineText(string text4SanityCheck, string attributeName);

		void CheckName(string text4SanityCheck, string attributeName);
	}
}
