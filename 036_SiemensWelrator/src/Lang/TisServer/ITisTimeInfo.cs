/*
 * Holds a start time, a counter frequency, and start and end counter readings.
 */
using System;

namespace Siemens.Welrator.Lang.TisServer
{
	public interface ITisTimeInfo
	{
		UInt64 StartTime
		{
			get;
		}

		UInt64 PerformanceCounterFrequency
		{
			get;
		}

		UInt64 StartPerformanceCount
		{
			get;
		}
		UInt64 EndPerformanceCount
		{
			get;
		}
	}
}
