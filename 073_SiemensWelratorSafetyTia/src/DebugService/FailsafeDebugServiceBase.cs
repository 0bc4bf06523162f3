using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// Derived classes decide what counts as an F operand, what matches the channel structure and
    /// how jobs are handled. IsFitForJob applies the shared rules that decide whether an address
    /// may take a job.
    /// </summary>
    internal abstract class FailsafeDebugServiceBase : IDebugFailsafeService, IDisposable
    {
        private readonly IFDebugUtilities m_FDebugUtilities;
        protected readonly IClassifier m_Classifier;
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private bool m_Disposed;

        protected ICoreObject ControllerTarget { get; }

        protected IFailsafeDebugBlFactory FailsafeDebugBlFactory { get; }

        protected IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        /// <summary>
        /// Gets the class <see cref="IFailsafeDebugWriteAccessProxy"/> used to write peripherals.
        /// </summary>
        /// <value>
        /// The failsafe debug write access proxy.
        /// </value>
        protected IFailsafeDebugWriteAccessProxy FailsafeDebugWriteAccessProxy { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeDebugServiceBase" /> class.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="failsafeObjectFactory">Failsafe object factory</param>
        /// <param name="classifier">classifier</param>
        /// <param name="failsafeDebugBlFactory">failsafe debug bl factory</param>
        /// <param name="fDebugUtilities">failsafe debug utilities</param>
        /// <param name="failsafeKnowHowFactory">Failsafe KH factory</param>
        /// <param name="failsafeDebugWriteAccessProxy">failsafe debug write access proxy for accessing peripherals</param>
        protected FailsafeDebugServiceBase(ICoreObject controllerTarget, IFailsafeObjectFactory failsafeObjectFactory,
            IClassifier classifier, IFailsafeDebugBlFactory failsafeDebugBlFactory, IFDebugUtilities fDebugUtilities, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeDebugWriteAccessProxy failsafeDebugWriteAccessProxy)
        {
            // All seven dependencies are required. The checks run before any member is set, so a
            // null argument throws ArgumentNullException naming that parameter and no instance is
            // created.
            if (controllerTarget == null)
                throw new ArgumentNullException("controllerTarget");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            if (classifier == null)
                throw new ArgumentNullException("classifier");
            if (failsafeDebugBlFactory == null)
                throw new ArgumentNullException("failsafeDebugBlFactory");
            if (fDebugUtilities == null)
                throw new ArgumentNullException("fDebugUtilities");
            if (failsafeKnowHowFactory == null)
                throw new ArgumentNullException("failsafeKnowHowFactory");
            if (failsafeDebugWriteAccessProxy == null)
                throw new ArgumentNullException("failsafeDebugWriteAccessProxy");

            ControllerTarget = controllerTarget;
            FailsafeDebugBlFactory = failsafeDebugBlFactory;
            FailsafeKnowHowFactory = failsafeKnowHowFactory;
            FailsafeDebugWriteAccessProxy = failsafeDebugWriteAccessProxy;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_Classifier = classifier;
            m_FDebugUtilities = fDebugUtilities;
        }

        #region IDebugFailsafeService members

        /// <summary>
        /// Determines whether the specified adress is F operand.
        /// </summary>
        /// <param name="address">The operand.</param>
        /// <returns>
        ///   <c>true</c> if the specified adress is F operand, otherwise <c>false</c>.
        /// </returns>
        public abstract bool IsF(IOperand address);

        /// <summary>
        /// Modifies the debug entry.
        /// </summary>
        /// <param name="triggerEvent">The trigger event.</param>
        /// <param name="triggerMode">The trigger mode.</param>
        /// <param name="entry">The entry.</param>
        public abstract IMessageCell ModifyDebugEntry(TriggerEvent triggerEvent, TriggerMode triggerMode,
            IFailsafeEntry entry);

        /// <summary>
        /// If the Job with the given type is allowed in the given situation.
        /// If it is not allowed, it is also defined why it is not allowed.
        /// </summary>
        /// <param name="type">The type</param>
        /// <returns>The <see cref="CanJobResult"/></returns>
        public abstract CanJobResult CanJob(JobType type);

        /// <summary>
        /// Pre-Installation of all types of jobs
        /// </summary>
        /// <param name="jobId">The job id</param>
        /// <param name="type">The type of the job</param>
        /// <param name="triggerEvent">The triggerevent of the job</param>
        /// <param name="triggerMode">the triggermode of the job</param>
        /// <param name="entryList">The entrylist of the job</param>
        /// <param name="protectionLevel">the protectionlevel which is neded to do this job</param>
        /// <returns>
        /// A list of messages which are logged in case something went wrong during the pre-installation
        /// </returns>
        public abstract IMessageCell PreInstall(int jobId, JobType type, TriggerEvent triggerEvent,
            TriggerMode triggerMode, IFailsafeEntry[] entryList, NeededProtectionLevel protectionLevel);

        /// <summary>
        /// The status of a job has chnaged
        /// </summary>
        /// <param name="jobId">The job id</param>
        /// <param name="type">the type of the job</param>
        /// <param name="triggerEvent">The triggerevent of the job</param>
        /// <param name="triggerMode">The triggermode of the job</param>
        /// <param name="state">Current state of the job</param>
        /// <param name="entryList">he entrylist of the job</param>
        /// <returns>
        /// A list of messages which are logged in case something went wrong when the status has changed.
        /// </returns>
        public abstract IMessageCell JobStateChanged(int jobId, JobType type, TriggerEvent triggerEvent,
            TriggerMode triggerMode, JobState state, IFailsafeEntry[] entryList);

        #endregion

        /// <summary>
        /// Determines whether the specified operand matches the channel structure.
        /// </summary>
        /// <param name="address">The operand.</param>
        /// <returns>
        ///   <c>true</c> if the operand matches the channel structure; otherwise, <c>false</c>.
        /// </returns>
        protected abstract bool IsChannelStructMatching(IOperand address);

        public void Dispose()
        {
            // Derived classes release their own resources by overriding Dispose(bool).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This only marks the instance as disposed and releases nothing itself. Calls with
            // disposing false, or after the first call, do nothing.
            if(disposing && !m_Disposed)
            {
                m_Disposed = true;
            }
        }

        /// <summary>
        /// Determines whether the specified operand is input or output.
        /// </summary>
        /// <param name="simpleOperand">The operand.</param>
        /// <returns><c>true</c> if the operand addresses an input or output range; otherwise, <c>false</c>.</returns>
        protected bool IsInputOrOutput(ISimpleAccess simpleOperand)
        {
            // Process-image and periphery ranges both count as I/O, and any other range returns
            // false. A null operand would throw here, but IsFitForJob only passes a non-null one.
            return simpleOperand.Range == OperandRange.Input
                || simpleOperand.Range == OperandRange.Output
                || simpleOperand.Range == OperandRange.PeripheryInput
                || simpleOperand.Range == OperandRange.PeripheryOutput;
        }

        /// <summary>
        /// Every message from this service goes through the shared utilities under the
        /// "FeedbackFDebugService" service id unless a caller passes another. cellParams may be
        /// null, as in IsFitForJob.
        /// </summary>
        protected IMessageCell LogMessageCellFromMessageId(string messageId, string[] cellParams, bool showMessage, string serviceId = "FeedbackFDebugService")
        {
            return m_FDebugUtilities.LogMessageCellFromMessageId(messageId, cellParams, showMessage, serviceId);
        }

        #region IDebugFailsafeService members
        
        /// <summary>
        /// Defines if jobs are usable in the given context.
        /// </summary>
        /// <param name="address">The operand.</param>
        /// <param name="type">job type</param>
        /// <returns>If jobs are usable in the given context.</returns>
        public IMessageCell IsFitForJob(IOperand address, JobType type)
        {
            // IsFitForJob returns null when the job may go ahead and a logged message cell when it
            // may not. READ jobs are always fit, and so are simple operands outside the I/O
            // ranges. Operands that are not ISimpleAccess are never filtered by range, so every
            // non-READ job on them goes on to the F and channel checks.
            ISimpleAccess simpleOperand = address as ISimpleAccess;
            // don't check for I/O-Access and if not a simple operand check for variable only (constants can only be read, not written)
            if (type == JobType.READ || (simpleOperand != null && !IsInputOrOutput(simpleOperand)))
                return null;

            // Only non-F addresses are checked against the channel structure. F addresses skip
            // that check and go straight to the force rule.
            if (!IsF(address))
            {
                if (!IsChannelStructMatching(address))
                {
                    // A non-F address that does not match the channel structure gets an error
                    // cell, so the job counts as unfit.
                    return LogMessageCellFromMessageId("S7FDO_ERR_DONT_MATCH_CHANNEL_STRUCT", null, false);
                }

                return null;
            }

            // On an F address, forcing is the only job type blocked here. WRITE, and any type
            // other than READ and FORCE, falls through to null.
            if (type == JobType.FORCE)
            {
                // The warning is logged without being shown, because showMessage is false, and is
                // handed back to the caller.
                return LogMessageCellFromMessageId("S7FDO_WARN_FORCE_NOT_ALLOWED", null, false);
            }

            return null;
            
        }
        #endregion
    }
}
