/*
 * Declares the force view's merge command, which returns long, and its state update.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
	internal interface IVarTableForceView
	{
		void UpdateMergeForcedOperandsAndValuesState();
		long MergeForcedOperandsAndValues();
	}
}
