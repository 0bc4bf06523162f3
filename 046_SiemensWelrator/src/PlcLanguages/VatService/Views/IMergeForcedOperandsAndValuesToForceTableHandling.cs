/*
 * Declares a merge of forced operands and values, with separate can and must checks and a variant
 * that first shows a message box. Both merge calls return an IVarLine.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
	internal interface IMergeForcedOperandsAndValuesToForceTableHandling
	{
		bool CanExecuteMergeForcedOperandsAndValues();
		bool MustExecuteMergeForcedOperandsAndValues();
		IVarLine MergeForcedOperandsAndValues();
		IVarLine ShowMessageBoxAndMergeForceOperandsAndValuesIfNeeded();
	}
}
