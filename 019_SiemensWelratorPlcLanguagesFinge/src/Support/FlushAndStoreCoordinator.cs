/*
 * Defers writes to the object-frame flush. A request sets this service's flush flag on the
 * coordination object, and the write happens when the flush hook later calls Flush.
 * m_FlushCoordinationFlag records whether a hook flush has run since the flag was last set. If a
 * request finds the flag still set after such a flush, it writes directly instead of waiting.
 * FlushCoordinatorBase adapts both coordinators to IFlushHook and holds the optional trace
 * service.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.FingerprintService.Exceptions;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Support
{
	/// <summary>
	/// This class implements the data write synchronization on the coordination object.
	/// Flushed data is being delayed. So this implementation may be overloaded.
	/// After the last flush the RCO-enable object needs to be "touched" in some way (Set Dirty!) to cause another flush.
	/// Otherwise the IFlushHook mechanism doesn't cause another write-operation...
	/// </summary>
	internal sealed class FlushAndStoreCoordinator : FlushCoordinatorBase
	{
		private const string ClassNameForTrace = nameof(FingerprintService) + "." + nameof(FlushAndStoreCoordinator);

		/// <summary>
		/// False right after the flush flag is set, and true once the hook flush has written.
		/// </summary>
		private bool m_FlushCoordinationFlag;
		private readonly ICoreObject m_CoordinationObject;
		private readonly IBusinessLogicFlush m_FlushBL;
		private readonly int m_ServiceCookie;
		private readonly Action m_RequestDataWriteOperationAsync;
		private readonly Action m_RequestDataWriteOperationSync;

		public FlushAndStoreCoordinator(ICoreObject coreObjectToCoordinateFlush, int serviceCookie, Action asyncDataWriteOperation,
										Action syncDataWriteOperation = null)
		{
			if (coreObjectToCoordinateFlush == null)
			{
				throw new ArgumentNullException(nameof(coreObjectToCoordinateFlush), "The parameter must not be NULL!");
			}
			if (serviceCookie < 0)
			{
				throw new ArgumentException("The parameter contains an unexpected and possibly illegal value!", nameof(serviceCookie));
			}
			if (asyncDataWriteOperation == null)
			{
				throw new ArgumentNullException(nameof(asyncDataWriteOperation), "The parameter must not be null!");
			}

			m_ServiceCookie = serviceCookie;
			m_CoordinationObject = coreObjectToCoordinateFlush;
			// The cast requires IBusinessLogicFlush, which the factory checks before choosing this
			// class.
			m_FlushBL = (IBusinessLogicFlush)coreObjectToCoordinateFlush;
			m_RequestDataWriteOperationAsync = asyncDataWriteOperation;
			m_RequestDataWriteOperationSync = syncDataWriteOperation;
		}

		/// <summary>
		/// Requests for deleted or deleting objects are only traced, with no write and no flag.
		/// Otherwise the outcome depends on whether this cookie's flush flag is already set.
		/// </summary>
		public override void RequestDataFlush()
		{
			if (m_CoordinationObject.IsDeleted)
			{
				TraceService?.TraceError?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlush), TraceService.ObjectTraceId + " - Received flush-data request for object that is deleted already!");
			}
			else if (m_CoordinationObject.IsDeleting)
			{
				TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlush), TraceService.ObjectTraceId + " - Received flush-data request for object that is to be deleted!");
			}
			else if (!m_FlushBL.IsFlushFlagSet(m_ServiceCookie))
			{
				TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlush), TraceService.ObjectTraceId + " - Received flush-data request! Setting the FlushFlag!");
				RequestDataFlushFlushFlagNotSet();
			}
			else
			{
				TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlush), TraceService.ObjectTraceId + " - Received flush-data request while the FlushFlag is set already!");
				RequestDataFlushFlushFlagSetAlready();
			}
		}

		public override bool FlushPending => m_FlushBL.IsFlushFlagSet(m_ServiceCookie);

		/// <summary>
		/// The sync delegate runs at request time, while the async write waits for the hook.
		/// Resetting the coordination flag makes later requests wait until that hook flush happens.
		/// </summary>
		private void RequestDataFlushFlushFlagNotSet()
		{
			m_RequestDataWriteOperationSync?.Invoke();
			m_FlushCoordinationFlag = false;
			m_FlushBL.SetFlushFlag(m_ServiceCookie);
		}

		/// <summary>
		/// Example sequence: request 1 sets the flag; request 2 before the hook is ignored; the
		/// hook flush writes and sets the coordination flag; request 3, with the flush flag still
		/// set, writes at once.
		/// </summary>
		private void RequestDataFlushFlushFlagSetAlready()
		{
			if (m_FlushCoordinationFlag == true)
			{
				TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlushFlushFlagSetAlready), TraceService.ObjectTraceId + " - WARNING - Explicitly flushing data as the flush has occured already!");
				m_RequestDataWriteOperationSync?.Invoke();
				m_RequestDataWriteOperationAsync();
			}
			else
			{
				TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlushFlushFlagSetAlready), TraceService.ObjectTraceId + " - Ignoring flush-data request as no flush has occured since the last call yet!");
			}
		}

		/// <summary>
		/// Same checks as the direct coordinator. Marking the coordination flag true afterwards is
		/// what lets a later request write directly.
		/// </summary>
		protected override void Flush(ICoreObject objectToFlush)
		{
			if (!ReferenceEquals(m_CoordinationObject, objectToFlush))
			{
				throw new InvalidOperationException("Received flush for wrong object!");
			}
			if (m_CoordinationObject.IsDeleted)
			{
				throw new WriteDataException("Received flush for deleted Object: " + TraceFormatter.BuildTraceInfo(m_CoordinationObject), isDeletedObject: true);
			}

			TraceService?.TraceDebug?.Trace(ClassNameForTrace + nameof(IFlushHook) + "." + nameof(Flush), TraceService.ObjectTraceId + " - Flushing data to database!");
			m_RequestDataWriteOperationSync?.Invoke();
			m_RequestDataWriteOperationAsync();
			m_FlushCoordinationFlag = true;
		}
	}

	internal abstract class FlushCoordinatorBase : IFlushHook
	{
		public abstract void RequestDataFlush();

		protected abstract void Flush(ICoreObject target);

		public abstract bool FlushPending { get; }

		/// <summary>
		/// May be null; every caller guards it with ?.
		/// </summary>
		protected internal Trace.ITraceInfrastructure TraceService { get; set; }

		#region Implementation of IFlushHook

		/// <summary>
		/// flushAll is ignored, and the hook always reports NoAction after delegating to the
		/// subclass.
		/// </summary>
		FlushAction IFlushHook.Flush(ICoreObject target, bool flushAll)
		{
			Flush(target);
			return FlushAction.NoAction;
		}

		#endregion Implementation of IFlushHook
	}
}
