namespace Siemens.Welrator.PlcLanguages.VatService.ModifyHandling
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Security.AccessControl;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.VAT.UI;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// This class implements the IModifyHandler interface which provides methods to
    /// modify the value of an INTERACT operand zero or one or any possible value regardless of its type.
    /// </summary>
    public class ModifyHandler : HandlerBase, IModifyHandler
    {
        #region Fields, private

        /// <summary>
        /// Passed to Trigger.SetMode; a wait time of 0 means the job runs without a supervision
        /// time.
        /// </summary>
        private const int s_ModifyWaitTime = 0; // WaitTime 0 := without supervision time

        private Func<JobType, IModifyValueDialog> m_CreateModifyValueDialog;
        internal Func<JobType, IModifyValueDialog> CreateModifyValueDialog
        {
            get
            {
                // When no factory has been assigned, a new default-dialog lambda is returned on
                // every get; assigning null restores this default.
                if (m_CreateModifyValueDialog == null)
                {
                    return (JobType jobType) =>
                    {
                        // create ModifyValueDialog instance with initial start position and default autocompletion
                        return new ModifyValueDialog(this, jobType, ModifyValueDialogAutoCompletionFactory.Instance);
                    };
                }
                else
                {
                    return m_CreateModifyValueDialog;
                }
            }
            set
            {
                m_CreateModifyValueDialog = value;
            }
        }
        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the ModifyHandler class.
        /// </summary>
        public ModifyHandler()
        {
        }

        /// <summary>
        /// Returns a copy of this dlc object.
        /// Do not attach a working context in your DLC object's constructor,
        /// because the clone method attaches a working context in any case.
        /// </summary>
        /// <param name="workingContext">IWorkingContext object.</param>
        /// <returns>Copy of this dlc object.</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The clone is a fresh instance with no state copied from this one, attached only to
            // the given context.
            IDlc dlc = new ModifyHandler();
            dlc.Attach(workingContext);
            return dlc;
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="coreObject">coreobject to attach.</param>
        /// <returns>true if component is ok, false if the component reports failures.</returns>
        public override bool Init(ICoreObject coreObject)
        {
            return base.Init(coreObject);
        }
        #endregion

        #region IModifyHandler Members
        ICoreObject IModifyHandler.ControllerTarget
        {
            get
            {
                return this.ControllerTarget;
            }
        }

        bool IModifyHandler.CanModify(IOperand operand)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            // Check if modify is enabled
            return CanModify(operand);
        }

        bool IModifyHandler.CanModify(IBLTag operand)
        {
            // IBLTag operands are not supported by any member of this handler; all such overloads
            // throw.
            throw new NotSupportedException();
        }

        bool IModifyHandler.CanModify(string operand)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            // Build operand
            IStorage pOperand;
            IMessageCell parseMessages;
            // A parse failure returns false straight away; the parse messages are not passed on to
            // the caller.
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
            {
                return false;
            }

            // The parsed operand is released only after the check has finished with it, and only
            // when it is not referenced by the user program.
            bool retVal = (this as IModifyHandler).CanModify(pOperand);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IModifyHandler.ModifyToZero(IOperand operand, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modify is enabled
            return CanModify(operand) && ModifyToValue(operand, Constant0, jobResultAsync);
        }

        bool IModifyHandler.ModifyToZero(IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        bool IModifyHandler.ModifyToZero(string operand, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modifying is enabled for certain platform
            if (!UmacCheck.CheckOperationWithDomainObject(null, true))
            {
                return false;
            }

            // Build operand
            IStorage pOperand;
            IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
            {
                return false;
            }

            bool retVal = (this as IModifyHandler).ModifyToZero(pOperand, jobResultAsync);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IModifyHandler.ModifyToOne(IOperand operand, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modify is enabled
            return CanModify(operand) && ModifyToValue(operand, Constant1, jobResultAsync);
        }

        bool IModifyHandler.ModifyToOne(IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        bool IModifyHandler.ModifyToOne(string operand, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modifying is enabled for certain platform
            if (!UmacCheck.CheckOperationWithDomainObject(null, true))
            {
                return false;
            }

            // Build operand
            IStorage pOperand;
            IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
            {
                return false;
            }

            bool retVal = (this as IModifyHandler).ModifyToOne(pOperand, jobResultAsync);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IModifyHandler.ModifyToValue(IOperand operand, JobResultHandler jobResultAsync)
        {
            return ModifyToValueInternal(operand, jobResultAsync);
        }

        /// <summary>
        /// An empty predefinedValue is the default used by the interface overload without a
        /// suggested value.
        /// </summary>
        private bool ModifyToValueInternal(IOperand operand, JobResultHandler jobResultAsync, string predefinedValue = "")
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modify is enabled
            IDebugDataAddress pDataAddress;
            // The order matters: the cheap right and syntax checks run first, and the data address
            // is created last, so an early false never leaves an address to dispose.
            if (!this.CanModify(operand)
                || !UmacCheck.CheckOperationWithDomainObject(null, false)
                || !CreateDebugDataAddress(operand, out pDataAddress))
            {
                return false;
            }

            // Initialize edit value dialog
            IModifyValueDialog modifyValueDialog = this.CreateModifyValueDialog(JobType.ModifyJob);
            modifyValueDialog.StartPosition = FormStartPosition.CenterParent;
            modifyValueDialog.SetOperand(operand, pDataAddress);
            modifyValueDialog.SetPredefinedModifyValue(predefinedValue);
            bool useResult = false;
            // The job barrier exclusion is held for the whole time the modal dialog is open and
            // the job is being appended, and is released when the using block ends even if
            // ShowDialog throws.
            using (Synchronizer.CreateJobBarrierExclusion(DebugService.SynchronizerJobIds))
            {
                // Show the dialog to query the user for the new value
                if (modifyValueDialog.ShowDialog() == DialogResult.OK)
                {
                    // Start modify job
                    if (modifyValueDialog.ModifyConstant != null)
                    {
                        useResult = ModifyToValue(operand, modifyValueDialog.ModifyConstant, jobResultAsync);
                    }
                    modifyValueDialog.ReleaseConstant();
                }
            }

            // Clean up
            pDataAddress.Dispose();

            return useResult;
        }

        bool IModifyHandler.ModifyToValue(IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        bool IModifyHandler.ModifyToValue(string operand, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Build operand
            IStorage pOperand;
            IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
            {
                return false;
            }

            bool retVal = (this as IModifyHandler).ModifyToValue(pOperand, jobResultAsync);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IModifyHandler.ModifyToValue(string operand, string constant, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (constant == null)
            {
                throw new ArgumentNullException("constant");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modify is enabled
            // Parse string to IOperand
            IStorage pOperand;
            IConstant pConstant;
            IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages)
                || !CanModify(pOperand)
                || !DebugSyntaxCheck.ParseValue(constant, default(Format), TypeClass.Undefined, out pConstant, out parseMessages))
            {
                // When parsing the address succeeds but a later check fails, the parsed operand
                // is released before returning.
                DeleteReferencedIdent(pOperand);
                return false;
            }

            bool retVal = ModifyToValue(pOperand, pConstant, jobResultAsync);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IModifyHandler.ModifyToValueWithSuggestedValue(string operand, string predefinedValue, JobResultHandler jobResultAsync)
        {
            // Validate arguments
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }
            if (predefinedValue == null)
            {
                throw new ArgumentNullException("predefinedValue");
            }
            if (jobResultAsync == null)
            {
                throw new ArgumentNullException("jobResultAsync");
            }

            // Check if modifying is enabled for certain platform
            if (!UmacCheck.CheckOperationWithDomainObject(null, true))
            {
                return false;
            }

            // Build operand
            // Parse string to IOperand
            IStorage pOperand;
            IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
            {
                return false;
            }

            // Check if modify is enabled
            if (!CanModify(pOperand))
            {
                // As above, the parsed operand is released before returning.
                // ModifyToValueInternal repeats the CanModify check anyway.
                DeleteReferencedIdent(pOperand);
                return false;
            }

            // internally modify value
            bool retVal = ModifyToValueInternal(pOperand, jobResultAsync, predefinedValue);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        #endregion
        #region Internal Members

        // Dispose pattern implementation
        internal override void Dispose(bool cleanManagedResources)
        {
            base.Dispose(cleanManagedResources);
        }

        #endregion

        #region Methods, private

        private bool CreateDebugModifyJob(JobResultHandler jobResult, out IDebugModifyJob debugModifyJob)
        {
            // Create job
            debugModifyJob = (IDebugModifyJob)DebugDevice.CreateJob(JobType.ModifyJob);
            if (debugModifyJob == null)
            {
                return false;
            }

            // Initialize job
            debugModifyJob.Trigger.Event = TriggerEvent.Free;
            debugModifyJob.Trigger.SetMode(TriggerMode.Single, s_ModifyWaitTime);
            // The handler is registered before the job is stored in DebugJobs, and
            // OnDebugJobResult looks up the caller's delegate there, so both steps must happen
            // before Install.
            debugModifyJob.JobResultAsync += OnDebugJobResult;

            // Add accessed job object
            DebugJobs.Add(debugModifyJob, jobResult);

            // Return success
            return true;
        }

        private bool CanModify(IOperand operand)
        {
            // Validate and check arguments
            if (operand == null)
            {
                return false;
            }

            IAccessCheck accessControl = AccessControl;
            if (accessControl != null)
            {
                if (!accessControl.CheckFunctionRight(FunctionRight.Modify))
                {
                    // Modify right not granted
                    return false;
                }
            }

            // Check for syntax errors in operand
            if (Validator.IsSyntaxErrorOperand(operand.Display(), operand)
                || Validator.IsDataTypeErrorOperand(operand)
                || !Validator.IsOperandTypeSupported(operand.Type.TypeClass))
            {
                return false;
            }

            // Check if device is ready for input
            if (DebugDevice.ConnectionState != ConnectionState.Ready)
            {
                return false;
            }

            // Members of global data blocks need reference-free access
            IGlobalAccess globalAccess = operand as IGlobalAccess;
            if (globalAccess != null)
            {
                IMember member = globalAccess.GetMember();
                // Only members of global data blocks are restricted; a member without
                // reference-free memory layout is rejected, while other sections and operands
                // without a resolvable member pass this check.
                if (member != null && globalAccess.Section == Section.GlobalDB && !member.MemoryLayout.IsReferenceFreeAccess)
                {
                    return false;
                }
            }

            // Create data address
            IDebugDataAddress pDataAddress;
            if (!CreateDebugDataAddress(operand, out pDataAddress))
            {
                return false;
            }

            // Check if data address is valid
            IMessageCell result = pDataAddress.IsFitForJob(JobType.ModifyJob);
            pDataAddress.Dispose();
            return result == null;
        }

        private bool ModifyToValue(IOperand operand, IConstant constant, JobResultHandler jobResultAsync)
        {
            // Create data address and data value
            IDebugDataAddress pDataAddress;
            IDebugValue pValue;
            if (!CreateDebugDataAddress(operand, out pDataAddress)
                || !CreateDebugValue(constant, out pValue))
            {
                // If creating the value fails after the address was created, that address is
                // disposed here.
                pDataAddress?.Dispose();
                return false;
            }

            // Check if debug value is valid
            IMessageCell result = pValue.IsFitForDataAddress(pDataAddress);
            if (result != null)
            {
                pValue.Dispose();
                pDataAddress.Dispose();
                return false;
            }

            // Create debug modify job
            IDebugModifyJob pJob;
            if (!CreateDebugModifyJob(jobResultAsync, out pJob))
            {
                pValue.Dispose();
                pDataAddress.Dispose();
                return false;
            }

            // Append address and value to job
            AppendJobResult appendResult;
            ModifyCollision[] collisions;
            appendResult = pJob.Append(pDataAddress, pValue, out collisions);
            // A job is only installed when Append reports Ok and no collisions at all; any
            // collision array, even an empty one, leaves the job uninstalled and makes the call
            // return false.
            if (appendResult != AppendJobResult.Ok || collisions != null)
            {
                pJob.JobResultAsync -= OnDebugJobResult;
                DebugJobs.Remove(pJob);
                pJob.Dispose();
                pValue.Dispose();
                pDataAddress.Dispose();
                return false;
            }

            // Install job
            pJob.Install();

            return true;
        }

        protected override void OnDebugJobResult(object resultObject, JobResultArgs debugJobResultArgs)
        {
            // Check states
            if (resultObject == null || debugJobResultArgs == null)
            {
                return;
            }

            // Find corresponding stored delegate
            IDebugModifyJob debugModifyJob = (IDebugModifyJob)resultObject;
            // Results for jobs not in DebugJobs, for instance after they were cleaned up, are not
            // forwarded to any caller delegate, though they still reach the cleanup switch below.
            if (DebugJobs.ContainsKey(debugModifyJob))
            {
                DebugJobs[debugModifyJob].Invoke(resultObject, debugJobResultArgs);
            }

            // Delete corresponding values or clean up invalid jobs
            switch (debugJobResultArgs.Result)
            {
                // Only these three results end a job; any other result keeps it and its stored
                // delegate, so later results still reach the caller.
                case JobResult.JobCompleted:
                case JobResult.BufferOverflow:
                case JobResult.JobAborted:
                    CleanUpModifyJob(debugModifyJob);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the caller's delegate first, then disposes every value in the job, each value's
        /// data address, and finally the job itself. The job owns these after Append, so nothing
        /// else may dispose them.
        /// </summary>
        private void CleanUpModifyJob(IDebugModifyJob debugJob)
        {
            // Remove accessed debugJob
            if (DebugJobs.ContainsKey(debugJob))
            {
                DebugJobs.Remove(debugJob);
            }

            // Dispose debugJob item and value list
            IDebugValueList debugValueList = debugJob.GetValueList();
            IDebugValue debugValue = debugValueList.GetNext();
            while (debugValue != null)
            {
                debugValue.DataAddress?.Dispose();
                debugValue.Dispose();
                debugValue = debugValueList.GetNext();
            }

            debugJob.Dispose();
        }

        /// <summary>
        /// Delete parsed operand when it is not the same instance as the one within the complete user program.
        /// </summary>
        /// <param name="ident">The operand from the <see cref="DebugSyntaxCheck.ParseAddress(string, out IStorage, out IMessageCell)"/> call.</param>
        private static void DeleteReferencedIdent(IIdent ident)
        {
            if (ident != null)
            {
                // A parsed operand that still has locations is the instance shared with the user
                // program and must not lose its reference; only a parser-created, unreferenced
                // operand is deleted.
                bool referenced = ident.Locations != null && ident.Locations.Any();

                if (!referenced)
                {
                    ident.DeleteReference();
                }
            }
        }
        #endregion
    }
}
