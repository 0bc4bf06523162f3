using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection
{
    /// <summary>
    /// Provides access to the debugging abilities of a device with variable table.
    /// </summary>
    internal interface IVatDeviceAccess
    {
        /// <summary>
        /// Determines if this <see cref="Siemens.Welrator.Lang.Model.Debugging.VatJob"/>is allowed to be performed at
        /// that <see cref="IVatDevice"/>.
        /// <param name="job">job from which job type is determined that is to be validated to have access or not</param>
        /// <param name="notifyOnFailure">method to be invoked if legitimation fails</param>
        /// </summary>
        bool LegitimateFor(VatJob job, NotifyOnLegitimationError notifyOnFailure);

        /// <summary>
        /// Determines if setting periphery outputs is allowed.
        /// </summary>
        /// <param name="notifyOnFailure">method to be invoked if legitimation fails</param>
        /// <returns>returns true if access legitimation </returns>
        bool LegitimateForEnablePeripheryOutputs(NotifyOnLegitimationError notifyOnFailure);
    }

    /// <summary>
    /// Provides access to the debugging abilities of a <see cref="IVatDevice"/>.
    /// </summary>
    internal class VatDeviceAccess : IVatDeviceAccess
    {
        /// <summary>
        /// Gets the device object (init in ctor).
        /// </summary>
        private IVatDevice Device { get; }

        /// <summary>
        /// Creates a new instance of <see cref="VatDeviceAccess"/>.
        /// </summary>
        /// <param name="device">Object to access.</param>
        public VatDeviceAccess(IVatDevice device)
        {
            Device = device;
        }

        /// <summary>
        /// Determines if <see cref="VatJob" /> being passed to this function is allowed to be performed at the <see cref="IVatDevice" />.
        /// </summary>
        /// <remarks>
        /// In case the job legitimation fails, the method is called upon failure.
        /// When the failure method has displayed UI for decision taking (to continue a
        /// <see cref="VatJob.ContinuousWrite" />),
        /// then the returned value is used instead (and the operation will go on).
        /// </remarks>
        /// <param name="job"> job type is determined from this job</param>
        /// <param name="notifyOnFailure">method to be invoked if legitimation fails</param>
        /// <returns>True if legitimated.</returns>
        public bool LegitimateFor(VatJob job, NotifyOnLegitimationError notifyOnFailure)
        {
            // The job is reduced to its debug job type, and that type alone decides access.
            return LegitimateFor(VarJobBase.GetDebugJobType(job), notifyOnFailure);
        }

        /// <summary>
        /// Determines if setting <see cref="IVarTable.PeripheralOutputsEnabled" /> is allowed for the <see cref="IVatDevice" />.
        /// </summary>
        /// <remarks>
        /// In case the job legitimation fails, the method is called upon failure.
        /// </remarks>
        /// <param name="notifyOnFailure">method to be invoked if legitimation fails</param>
        /// <returns>True if legitimated.</returns>
        public bool LegitimateForEnablePeripheryOutputs(NotifyOnLegitimationError notifyOnFailure)
        {
            // Enabling periphery outputs is checked as a job type of its own.
            return LegitimateFor(JobType.EnablePeFmJob, notifyOnFailure);
        }

        /// <summary>
        /// Shared check behind both public entry points.
        /// </summary>
        private bool LegitimateFor(JobType jobType, NotifyOnLegitimationError notifyOnFailure)
        {
            // Without an underlying device the answer is false, and no failure is notified.
            if (Device.Device == null)
                return false;

            // A non-null message means access was refused.
            var message = Device.Device.LegitimateConnection(jobType, true);

            if (message != null)
            {
                // The failure is notified before false is returned. The callback is optional.
                notifyOnFailure?.Invoke(this, new LegitimationErrorResultArgs(jobType, message));
                return false;
            }

            return true;
        }
    }
}
