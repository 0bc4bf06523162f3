/*
 * A coordinator that writes immediately on every request, so FlushPending is always false. Both
 * RequestDataFlush and the flush-hook callback run the optional synchronous delegate and then the
 * required asynchronous one. The hook callback accepts only the exact object instance given to the
 * constructor and throws WriteDataException if that object is deleted. FlushCoordinatorFactory
 * uses this class when the object does not implement IBusinessLogicFlush.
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
	/// Flushed data will not be delayed. So this implementation may not be able to handle the load.
	/// </summary>
	internal sealed class DirectWriteStoreCoordinator : FlushCoordinatorBase
	{
		private const string ClassNameForTrace = nameof(FingerprintService) + "." + nameof(DirectWriteStoreCoordinator);

		private readonly ICoreObject m_CoordinationObject;
		private readonly Action m_RequestDataWriteOperationAsync;
		private readonly Action m_RequestDataWriteOperationSync;

		/// <summary>
		/// The object and the async delegate are required, and the cookie must be non-negative. The
		/// sync delegate may be null.
		/// </summary>
		public DirectWriteStoreCoordinator(ICoreObject coreObjectToCoordinateWrite, int serviceCookie, Action asyncDataWriteOperation,
										   Action syncDataWriteOperation = null)
		{
			if (coreObjectToCoordinateWrite == null)
			{
				throw new ArgumentNullException(nameof(coreObjectToCoordinateWrite), "The parameter must not be NULL!");
			}
			if (serviceCookie < 0)
			{
				throw new ArgumentException("The parameter contains an unexpected and possibly illegal value!", nameof(serviceCookie));
			}
			if (asyncDataWriteOperation == null)
			{
				throw new ArgumentNullException(nameof(asyncDataWriteOperation), "The parameter must not be null!");
			}

			m_CoordinationObject = coreObjectToCoordinateWrite;
			m_RequestDataWriteOperationAsync = asyncDataWriteOperation;
			m_RequestDataWriteOperationSync = syncDataWriteOperation;
		}

		/// <summary>
		/// Identity is checked by reference, not by equality.
		/// </summary>
		protected override void Flush(ICoreObject target)
		{
			if (!ReferenceEquals(m_CoordinationObject, target))
			{
				throw new InvalidOperationException("Received flush for wrong object!");
			}
			if (m_CoordinationObject.IsDeleted)
			{
				throw new WriteDataException("Received flush for deleted Object: " + TraceFormatter.BuildTraceInfo(m_CoordinationObject), isDeletedObject: true);
			}
			TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(Flush), TraceService.ObjectTraceId + " - Flushing data to database!");
			FlushData();
		}

		public override void RequestDataFlush()
		{
			TraceService?.TraceDebug?.Trace(ClassNameForTrace + "." + nameof(RequestDataFlush), TraceService.ObjectTraceId + " - Flushing data to database!");
			FlushData();
		}

		public override bool FlushPending => false;

		/// <summary>
		/// The sync delegate runs first, so whatever it prepares is in place before the async write
		/// is requested.
		/// </summary>
		private void FlushData()
		{
			m_RequestDataWriteOperationSync?.Invoke();
			m_RequestDataWriteOperationAsync();
		}
	}
}
