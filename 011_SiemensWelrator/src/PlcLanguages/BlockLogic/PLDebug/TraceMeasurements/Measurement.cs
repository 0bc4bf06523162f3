/*
 * Holds one trace measurement: its header fields, client data, trace state and result buffer. It
 * is built either from a rid alone or from a MeasurementGetResultItem, which copies that item's
 * rid, job name, number and both times. The buffer and its address binder arrive later through
 * SetLargeBuffer. Bind forwards to that binder and throws until SetLargeBuffer has supplied one.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
	#region IDebugTraceMeasurement

	internal class Measurement : IInternalMeasurement, IDebugTraceMeasurement, IDebugTraceMeasurementHeader
	{
		public uint Rid { get; private set; }

		public String JobName { get; private set; }

		public uint Number { get; private set; }

		public UInt64 ActivationTime { get; private set; }

		public UInt64 SavingTime { get; private set; }

		public byte[] ClientData { get; private set; }

		public TraceState TraceState { get; private set; }

		public ITraceResultBuffer LargeBuffer { get; private set; }

		/// <summary>
		/// Stays null until SetLargeBuffer runs, and Bind checks it to detect an object that is not
		/// ready yet.
		/// </summary>
		private IAddressValueBinder m_binder;

		/// <summary>
		/// Only the rid is set here; job name, number and times keep their default values.
		/// </summary>
		public Measurement(uint rid)
		{
			Rid = rid;
			m_binder = null;
		}

		public Measurement(MeasurementGetResultItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			Rid = item.Rid;
			JobName = item.JobName;
			Number = item.Number;
			ActivationTime = item.ActivationTime;
			SavingTime = item.SavingTime;
			m_binder = null;
		}

		/// <summary>
		/// Calling this before SetLargeBuffer, or after passing a null binder, throws
		/// InvalidOperationException instead of dereferencing null.
		/// </summary>
		public AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue)
		{
			if (m_binder == null)
			{
				throw new InvalidOperationException("Object is not fully initialized yet!");
			}
	
			return m_binder.Bind(dataAddress, out debugTraceValue);
		}

		public void SetClientData(byte[] clientData)
		{
			ClientData = clientData;
		}

		/// <summary>
		/// The buffer and the binder are stored together, so Bind resolves addresses against the
		/// buffer set in the same call.
		/// </summary>
		public void SetLargeBuffer(ITraceResultBuffer largeBuffer, IAddressValueBinder binder)
		{
			LargeBuffer = largeBuffer;
			m_binder = binder;
		}

		public void SetTraceState(TraceState traceState)
		{
			TraceState = traceState;
		}
	}
	#endregion
}
