/*
 * Declares four dither choices, valued 0 to 3 in declaration order.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	public enum DitherModeInternal
	{
		PaletteMapping,
		DitherErrorDiffusion,
		DitherOrderedDiffusion,
		Default
	};
}
