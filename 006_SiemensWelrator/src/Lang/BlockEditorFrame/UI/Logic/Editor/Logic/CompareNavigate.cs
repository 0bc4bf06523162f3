/*
 * Undefined is listed first and so is the default value; after it come First, Previous, Next and
 * Last.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
	public enum CompareNavigate
	{
		Undefined,
		First,
		Previous,
		Next,
		Last
	}
}
