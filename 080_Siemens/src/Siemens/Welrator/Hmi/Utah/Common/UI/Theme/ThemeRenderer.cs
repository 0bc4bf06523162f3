/*
 * Holds no state and does no work beyond default construction.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class ThemeRenderer
	{
		public ThemeRenderer()
		{
		}
	}
}
