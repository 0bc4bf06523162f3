/*
 * Pairs a read-only byte buffer with the timing info that goes with it.
 */
using System;

namespace Siemens.Welrator.Lang.TisServer
{
    public interface ITisProfilingResultBuffer
    {
        System.ReadOnlyMemory<byte> Buffer
        {
            get;
        }

		ITisTimeInfo TimeInfo
		{
			get;
		}
    }
}
