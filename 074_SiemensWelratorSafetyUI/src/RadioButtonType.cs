/*
 * Automatic or manual choice. Automatic is 0, so default(RadioButtonType) is Automatic.
 */
namespace Siemens.Welrator.Safety.UI
{
	public enum RadioButtonType
	{
		Automatic = 0x0,
		Manual = 0x1
	}
}
