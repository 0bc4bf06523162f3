/*
 * Wraps an IMeasurementService so that results and change notices reach callers on a request
 * context. Each get, read or delete call hands the inner service an interception user tag that
 * holds the caller's tag and callback, plus one of this class's own completion handlers. When the
 * inner service completes, that handler unpacks the originals and calls them through the request
 * context if InvokeRequired is set, or directly otherwise. The MeasurementsChanged event
 * subscribes to the inner service only while it has subscribers. Notices that overlap on another
 * thread are merged so that the latest arguments are delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
	public class MeasurementServiceThreadingDecorator : IMeasurementService
	{
		private IMeasurementService m_measurementService;
		private IDebugSynchronizeInvoke m_requestContext;
		/// <summary>
		/// Lock object that lets only one thread at a time forward change notices through the
		/// request context.
		/// </summary>
		private object m_measurementsChangedSyncLock;
		/// <summary>
		/// Latest change arguments not yet delivered; an arriving notice overwrites it before
		/// trying the lock.
		/// </summary>
		private MeasurementResultArgs m_measurementsChangedArgs;
		/// <summary>
		/// Combined delegate of this decorator's own subscribers; null means none.
		/// </summary>
		private MeasurementCallbackHandler m_measurementsChangedHandler;
		private bool HasNoSubscriber
		{
			get { return (m_measurementsChangedHandler == null); }
		}

		ITracer m_tracer;


		public MeasurementServiceThreadingDecorator(IMeasurementService measurementService, IDebugSynchronizeInvoke requestContext, ITracer tracer)
		{
			if (measurementService == null)
			{
				throw new ArgumentNullException("measurementService");
			}
			if (requestContext == null)
			{
				throw new ArgumentNullException("requestContext");
			}
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}

			m_measurementService = measurementService;
			m_requestContext = requestContext;
			m_measurementsChangedHandler = null;
			m_measurementsChangedSyncLock = new object();
			m_tracer = tracer;
		}

		public event MeasurementCallbackHandler MeasurementsChanged
		{
			add
			{
				// Checked before adding, so only the change from zero to one subscriber hooks
				// OnMeasurementsChanged onto the inner service; later subscribers do not hook it
				// again.
				bool firstSubscriber = HasNoSubscriber;
				m_measurementsChangedHandler += value;
				m_tracer.Log(TraceLevel.Debug, "Subscribing to MeasurementsChanged. firstSubscriber={0}", firstSubscriber);

				if (firstSubscriber)
				{
					m_measurementService.MeasurementsChanged += OnMeasurementsChanged;
				}
			}
			remove
			{
				// Returning early when nothing is subscribed avoids unhooking from the inner
				// service a second time.
				if (HasNoSubscriber)
					return;

				m_measurementsChangedHandler -= value;
				// Only removing the last subscriber unhooks from the inner service, so notices
				// stop coming in while nobody listens.
				bool lastUnsubscriber = HasNoSubscriber;
				m_tracer.Log(TraceLevel.Debug, "Unsubscribing from MeasurementsChanged. lastUnsubscriber={0}", lastUnsubscriber);

				if (lastUnsubscriber)
				{
					m_measurementService.MeasurementsChanged -= OnMeasurementsChanged;
				}
			}
		}

		public void GetMeasurements(MeasurementGetCallbackHandler callback, object userTag)
		{
			m_tracer.LogMethodStart();

			// The caller's tag and callback are wrapped here, and OnGetMeasurementsFinished
			// unpacks them again from the tag the inner service hands back.
			GetMeasurementsInterceptionUserTag interceptedUserTag = new GetMeasurementsInterceptionUserTag(userTag, callback);
			MeasurementGetCallbackHandler interceptingCallback = new MeasurementGetCallbackHandler(OnGetMeasurementsFinished);
			m_measurementService.GetMeasurements(interceptingCallback, interceptedUserTag);

			m_tracer.LogMethodEnd();
		}

		public void ReadMeasurementData(uint measurementRid, MeasurementReadDataCallbackHandler callback, object userTag)
		{
			m_tracer.LogMethodStart();

			ReadDataInterceptionUserTag interceptedUserTag = new ReadDataInterceptionUserTag(userTag, callback);
			MeasurementReadDataCallbackHandler interceptingCallback = new MeasurementReadDataCallbackHandler(OnReadFinished);
			m_measurementService.ReadMeasurementData(measurementRid, interceptingCallback, interceptedUserTag);

			m_tracer.LogMethodEnd();
		}

		public void DeleteMeasurements(IConnection connection, IEnumerable<uint> measurementRids, MeasurementDeleteCallbackHandler callback, object userTag)
		{
			m_tracer.LogMethodStart();

			DeleteInterceptionUserTag interceptedUserTag = new DeleteInterceptionUserTag(userTag, callback);
			MeasurementDeleteCallbackHandler interceptingCallback = new MeasurementDeleteCallbackHandler(OnDeleteFinished);
			m_measurementService.DeleteMeasurements(connection, measurementRids, interceptingCallback, interceptedUserTag);

			m_tracer.LogMethodEnd();
		}

		/// <summary>
		/// Expects the tag built in GetMeasurements. A null tag throws; a tag of another type makes
		/// the cast yield null. Unlike read and delete, no operation ID is passed to Invoke here.
		/// </summary>
		void OnGetMeasurementsFinished(MeasurementGetResultArgs args, object userTag)
		{
			if (userTag == null)
			{
				throw new ArgumentNullException("userTag");
			}

			GetMeasurementsInterceptionUserTag interceptedUserTag = userTag as GetMeasurementsInterceptionUserTag;
			MeasurementGetCallbackHandler callback = interceptedUserTag.OriginalCallback;
			object originUserTag = interceptedUserTag.OriginalUserTag;

			if (m_requestContext.InvokeRequired)
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback on request context");
				m_requestContext.Invoke(callback, new object[] { args, originUserTag });
			}
			else
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback without context switch");
				callback.Invoke(args, originUserTag);
			}
		}

		void OnReadFinished(MeasurementReadDataResultArgs args, object userTag)
		{
			if (userTag == null)
			{
				throw new ArgumentNullException("userTag");
			}

			ReadDataInterceptionUserTag interceptedUserTag = userTag as ReadDataInterceptionUserTag;
			MeasurementReadDataCallbackHandler callback = interceptedUserTag.OriginalCallback;
			object originUserTag = interceptedUserTag.OriginalUserTag;

			// The caller's own tag may carry an operation ID, which is handed on to the request
			// context.
			IDebugTraceAsyncOperationToken token = originUserTag as IDebugTraceAsyncOperationToken;

			if (m_requestContext.InvokeRequired)
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback on request context");
				// An ID of 0 is treated like a missing token and uses the plain Invoke overload.
				if ((token == null) || (token.OperationID == 0))
				{
					m_requestContext.Invoke(callback, new object[] { args, originUserTag });
				}
				else
				{
					m_requestContext.Invoke(callback, new object[] { args, originUserTag }, token.OperationID);
				}
			}
			else
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback without context switch");
				callback.Invoke(args, originUserTag);
			}
		}

		void OnDeleteFinished(MeasurementResultArgs args, object userTag)
		{
			if (userTag == null)
			{
				throw new ArgumentNullException("userTag");
			}

			DeleteInterceptionUserTag interceptedUserTag = userTag as DeleteInterceptionUserTag;
			MeasurementDeleteCallbackHandler callback = interceptedUserTag.OriginalCallback;
			object originUserTag = interceptedUserTag.OriginalUserTag;

			// Same token handling as in OnReadFinished, applied to delete results.
			IDebugTraceAsyncOperationToken token = originUserTag as IDebugTraceAsyncOperationToken;

			if (m_requestContext.InvokeRequired)
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback on request context");
				if ((token == null) || (token.OperationID == 0))
				{
					m_requestContext.Invoke(callback, new object[] { args, originUserTag });
				}
				else
				{
					m_requestContext.Invoke(callback, new object[] { args, originUserTag }, token.OperationID);
				}
			}
			else
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback without context switch");
				callback.Invoke(args, originUserTag);
			}
		}

		void OnMeasurementsChanged(MeasurementResultArgs args)
		{
			if (m_requestContext.InvokeRequired)
			{
				// Only one thread forwards notices at a time; a notice arriving meanwhile just
				// replaces the pending arguments before it tries the lock, and is picked up by the
				// running loop or by another pass after the lock is released.
				m_measurementsChangedArgs = args;
				// TryEnter does not wait. A thread that fails to get the lock leaves its arguments
				// in the field for the lock holder and drops out of the loop to the warning below.
				while (System.Threading.Monitor.TryEnter(m_measurementsChangedSyncLock))
				{
					MeasurementResultArgs currentMeasurementsChangedArgs = null;
					try
					{
						do
						{
							// A snapshot keeps one delegate for this call even if the handler
							// field changes. If it is null, the return releases the lock in
							// finally and leaves pending arguments undelivered.
							MeasurementCallbackHandler measurementsChangedHandlerSnapshot = m_measurementsChangedHandler;
							if (measurementsChangedHandlerSnapshot == null)
							{
								return;
							}
							currentMeasurementsChangedArgs = m_measurementsChangedArgs;
							m_tracer.Log(TraceLevel.Debug, "invoking the callback on request context");
							m_requestContext.Invoke(measurementsChangedHandlerSnapshot, new object[] { currentMeasurementsChangedArgs });
						}
						while (currentMeasurementsChangedArgs != m_measurementsChangedArgs);
					}
					finally
					{
						System.Threading.Monitor.Exit(m_measurementsChangedSyncLock);
					}
					// Arguments can change between leaving the do-loop and releasing the lock. In
					// that case the outer while takes the lock again, unless no subscribers are
					// left.
					if (currentMeasurementsChangedArgs == m_measurementsChangedArgs || HasNoSubscriber)
					{
						return;
					}
				}
				// Reached only when TryEnter fails, because every successful pass leaves through
				// one of the returns.
				m_tracer.Log(TraceLevel.Warning, "invoking the callback ignored while another callback is processed");
				// The thread holding the lock notices these arguments when it checks them, in its
				// loop or after releasing the lock, and delivers them next.
			}
			else
			{
				m_tracer.Log(TraceLevel.Debug, "invoking the callback without context switch");
				// The direct path calls the handler on the current thread with the given
				// arguments; it does not use the lock or the pending-arguments field.
				m_measurementsChangedHandler(args);
			}
		}
	}
}
