/*
 * Adapts a TIS trace result buffer to ITraceResultBuffer. The header properties and the timestamp
 * lookup pass straight through to the wrapped buffer. Each typed sample getter first casts the
 * public IDebugTraceValue to IInternalDebugTraceValue to reach its TisValue, then asks the wrapped
 * buffer for that value at the index. A value that is null or not of that internal type gives
 * false and a default sample, without the buffer being consulted.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.Lang.Debug.DOL
{
	/// <summary>
	/// Implementation of ITraceResultBuffer
	/// </summary>
	internal class DebugTraceResultBuffer : ITraceResultBuffer
	{
		/// <summary>
		/// TISResultBuffer.
		/// </summary>
		private readonly ITisTraceResultBuffer m_TisTraceResultBuffer;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="tisTraceResultBuffer">TisTraceResultBuffer</param>
		/// <exception cref="ArgumentNullException">if tisTraceResultBuffer is null</exception>
		public DebugTraceResultBuffer(ITisTraceResultBuffer tisTraceResultBuffer)
		{
			// Rejects null so that every member can call the wrapped buffer without a check.
			if (tisTraceResultBuffer == null)
			{
				throw new ArgumentNullException("tisTraceResultBuffer");
			}

			m_TisTraceResultBuffer = tisTraceResultBuffer;
		}

		/// <summary>
		/// Read job Id.
		/// </summary>
		public ulong ReadJobId
		{
			get
			{
				// Passed through unchanged from the wrapped buffer, as are all the header
				// properties below.
				return m_TisTraceResultBuffer.ReadJobId;
			}
		}

		/// <summary>
		/// First sample index.
		/// </summary>
		public ulong FirstSample
		{
			get
			{
				// Reported exactly as the wrapped buffer holds it, with no offset or conversion
				// applied.
				return m_TisTraceResultBuffer.FirstSample;
			}
		}

		/// <summary>
		/// Last sample index.
		/// </summary>
		public ulong LastSample
		{
			get
			{
				return m_TisTraceResultBuffer.LastSample;
			}
		}

		/// <summary>
		/// Number of samples.
		/// </summary>
		public uint MeasurementCount
		{
			get
			{
				// A uint count, while samples are addressed by a long index in the getters below.
				return m_TisTraceResultBuffer.MeasurementCount;
			}
		}

		/// <seealso cref="ITraceResultBuffer.GetTimestampAt"/>
		public bool GetTimestampAt(long index, out ulong timestamp)
		{
			// Range checks and the success flag come entirely from the wrapped buffer.
			return m_TisTraceResultBuffer.GetTimestampAt(index, out timestamp);
		}

		/// <seealso cref="ITraceResultBuffer.GetDoubleSampleAt"/>
		public bool GetDoubleSampleAt(IDebugTraceValue value, long index, out double sample)
		{
			// The cast yields null both for a null argument and for an IDebugTraceValue
			// implemented elsewhere.
			IInternalDebugTraceValue debugTraceValue = value as IInternalDebugTraceValue;
			if (debugTraceValue == null)
			{
				// The out parameter must be assigned before returning, so a failed lookup gives 0
				// together with false.
				sample = 0;
				return false;
			}

			// The internal value carries the TIS handle that the wrapped buffer uses to find the
			// channel.
			ITisValue tisValue = debugTraceValue.TisValue;
			return m_TisTraceResultBuffer.GetDoubleSampleAt(tisValue, index, out sample);
		}

		/// <seealso cref="ITraceResultBuffer.GetLongSampleAt"/>
		public bool GetLongSampleAt(IDebugTraceValue value, long index, out long sample)
		{
			// Same cast-then-delegate pattern as the double getter, but read as a signed 64-bit
			// sample.
			IInternalDebugTraceValue debugTraceValue = value as IInternalDebugTraceValue;
			if (debugTraceValue == null)
			{
				sample = 0;
				return false;
			}

			ITisValue tisValue = debugTraceValue.TisValue;
			return m_TisTraceResultBuffer.GetLongSampleAt(tisValue, index, out sample);
		}

		/// <seealso cref="ITraceResultBuffer.GetIntSampleAt"/>
		public bool GetIntSampleAt(IDebugTraceValue value, long index, out int sample)
		{
			// Same pattern, read as a 32-bit int.
			IInternalDebugTraceValue debugTraceValue = value as IInternalDebugTraceValue;
			if (debugTraceValue == null)
			{
				sample = 0;
				return false;
			}

			ITisValue tisValue = debugTraceValue.TisValue;
			return m_TisTraceResultBuffer.GetIntSampleAt(tisValue, index, out sample);
		}

		/// <seealso cref="ITraceResultBuffer.GetULongSampleAt"/>
		public bool GetULongSampleAt(IDebugTraceValue value, long index, out ulong sample)
		{
			// Same pattern, read as an unsigned 64-bit sample.
			IInternalDebugTraceValue debugTraceValue = value as IInternalDebugTraceValue;
			if (debugTraceValue == null)
			{
				sample = 0;
				return false;
			}

			ITisValue tisValue = debugTraceValue.TisValue;
			return m_TisTraceResultBuffer.GetULongSampleAt(tisValue, index, out sample);
		}

		/// <seealso cref="ITraceResultBuffer.GetUIntSampleAt"/>
		public bool GetUIntSampleAt(IDebugTraceValue value, long index, out uint sample)
		{
			// Same pattern, read as an unsigned 32-bit sample.
			IInternalDebugTraceValue debugTraceValue = value as IInternalDebugTraceValue;
			if (debugTraceValue == null)
			{
				sample = 0;
				return false;
			}

			ITisValue tisValue = debugTraceValue.TisValue;
			return m_TisTraceResultBuffer.GetUIntSampleAt(tisValue, index, out sample);
		}

		/// <seealso cref="ITraceResultBuffer.GetBoolSampleAt"/>
		public bool GetBoolSampleAt(IDebugTraceValue value, long index, out bool sample)
		{
			IInternalDebugTraceValue debugTraceValue = value as IInternalDebugTraceValue;
			if (debugTraceValue == null)
			{
				// For the bool getter the default on failure is false, so a caller must check the
				// return value to tell a failed lookup from a real false sample.
				sample = false;
				return false;
			}

			ITisValue tisValue = debugTraceValue.TisValue;
			return m_TisTraceResultBuffer.GetBoolSampleAt(tisValue, index, out sample);
		}
	}
}
