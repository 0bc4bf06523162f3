/*
 * Produces a percentage prefix for log lines that grows by one step on each call.
 */
namespace Siemens.Welrator.Lang.Make.DOL.Logging
{
	internal sealed class ProgressCounter
	{
		public ProgressCounter (int maximum, int startCount = 0)
		{
			m_Factor = 100.0 / maximum;
			m_Current = startCount;
		}

		public string GetProgress ()
		{
			// Increments before computing, so with maximum 4 the first call gives (25%).
			m_Current++;
			var value = m_Current * m_Factor;
			return string.Format ( "({0}%) ", (int)value );
		}

		readonly double m_Factor;
		int m_Current;
	}
}
