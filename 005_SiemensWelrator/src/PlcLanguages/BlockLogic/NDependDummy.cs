/*
 * Declares an empty public class with no members or behavior.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public class NDependDummy
	{
	}
}
