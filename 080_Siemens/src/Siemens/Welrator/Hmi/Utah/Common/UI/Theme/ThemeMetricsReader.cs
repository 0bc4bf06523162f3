/*
 * Accepts a metrics file name when constructed but stores or reads nothing.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class ThemeMetricsReader
	{
		public ThemeMetricsReader(string xmlMetricsFile)
		{
		}
	}
}
