using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Support
{
	internal static class FlushCoordinatorFactory
	{
        /// <summary>
        /// Fixed to true, so the choice between the two coordinators depends only on the object's
        /// type.
        /// </summary>
        internal static bool IsConfiguredForDelayedFlush => true;

		/// <summary>
		/// Creates the "Coordinator" - responsible for aggregating flushes. 
		/// </summary>
		/// <param name="coreObjectToCoordinateWrite">Core-object for which the data store is managed by the PlcL-infrastructure!</param>
		/// <param name="serviceCookie">Id of the service (persistence logic)</param>
		/// <param name="asyncDataWriteOperation">Delegate to be called to store the data initiate.</param>
		/// <param name="syncDataWriteOperation">Optional Delegate to be called synchronously when writing data. </param>
		/// <returns>FlushDataCoordinator that aggregates flush-requests into one single write-operations.</returns>
		/// <remarks>This class is not thread-safe!</remarks>
		public static FlushCoordinatorBase CreateInstance(ICoreObject coreObjectToCoordinateWrite, int serviceCookie, Action asyncDataWriteOperation,
															  Action syncDataWriteOperation = null)
        {
            // Objects that do not implement IBusinessLogicFlush cannot take a flush flag, so they
            // fall back to direct writing.
            if (IsConfiguredForDelayedFlush && coreObjectToCoordinateWrite is IBusinessLogicFlush)
            {
                return new FlushAndStoreCoordinator(coreObjectToCoordinateWrite, serviceCookie, asyncDataWriteOperation, syncDataWriteOperation);
            }
            return new DirectWriteStoreCoordinator(coreObjectToCoordinateWrite, serviceCookie, asyncDataWriteOperation, syncDataWriteOperation);
        }
	}
}
