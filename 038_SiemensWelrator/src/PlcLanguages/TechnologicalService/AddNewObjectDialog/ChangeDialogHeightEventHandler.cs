/*
 * Declares a delegate type for callbacks that take a single integer height.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog
{
	public delegate void ChangeDialogHeightEventHandler(int height);
}
