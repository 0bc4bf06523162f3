using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.ModifyHandling
{
    /// <summary>
    /// Test cross use force handler.
    /// Supported variables in user memory and I/O.
    /// </summary>
	public class ForceHandler : HandlerBase, IForceHandler
    {
        #region creation

        /// <summary>
        /// Constructor.
        /// </summary> 
        public ForceHandler() {}
        
        /// <summary>
        /// Clones the instance of ForceHandler.
        /// </summary>
        /// <param name="workingContext">WorkingContext in which the clone of the dlc is to be associated with.</param>
        /// <returns>A clone of this dlc</returns>        
        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            // The clone is a fresh handler attached to the given context; it takes no state from
            // this instance.
            if (workingContext == null) throw new ArgumentNullException("workingContext");
            Automation.Basics.IDlc dlc = new ForceHandler();
            dlc.Attach(workingContext);
            return dlc;
        }
        #endregion 

        #region overrides

        /// <summary>
        /// Initialize the force handler by core object
        /// </summary>
        public override bool Init(Automation.ObjectFrame.ICoreObject coreObject)
        {
            return base.Init(coreObject);
        }

        /// <summary>
        /// Returns the project-ICoreObject.
        /// </summary>
        ICoreObject IForceHandler.ControllerTarget
        {
            // Exposes the inherited ControllerTarget through the interface.
            get {return ControllerTarget;}
        }

        /// <summary>
        /// Checks whether an operand can be forced
        /// </summary>
        /// <param name="operand">The operand the check</param>
        /// <returns>true</returns>
        /// <seealso cref="Welrator.Lang.VAT.RuntimeModel.ModifyHandling.IForceHandler.CanForce(Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)"/>
        bool IForceHandler.CanForce(IOperand operand)
        {
            // The public entry point rejects null, while the private CanForce just returns false
            // for it.
            if (operand == null) throw new ArgumentNullException("operand");
            return CanForce(operand);
        }
        bool IForceHandler.CanRemoveForce(IOperand operand)
        {
            // Removing a force is never offered by this handler.
            return false;
        }

        /// <summary>
        /// Sets the value of the force table operand to FALSE.
        /// </summary>
        /// <param name="operand">The Operand</param>
        /// <param name="jobResultAsync">Job callback.</param>
        /// <returns>true, if the operand exists and the job is dispatched, else false.</returns>
        /// <seealso cref="Welrator.Lang.VAT.RuntimeModel.ModifyHandling.IForceHandler.ForceToZero(Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand,Welrator.PlcLanguages.PLInterface.PLDebug.JobResultHandler)"/>
        bool IForceHandler.ForceToZero(IOperand operand, JobResultHandler jobResultAsync)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            if (jobResultAsync == null) throw new ArgumentNullException("jobResultAsync");
            // The checks are repeated here because a caller may force without having called
            // CanForce first.
            if (!CanForce(operand)) return false;
            return ForceToValue(operand, Constant0, jobResultAsync);
        }


        /// <summary>
        /// Sets the value of the force table operand to TRUE.
        /// </summary>
        /// <param name="operand">The Operand</param>
        /// <param name="jobResultAsync">Job callback.</param>
        /// <returns>true, if the operand exists and the job is dispatched, else false.</returns>
        /// <seealso cref="Welrator.Lang.VAT.RuntimeModel.ModifyHandling.IForceHandler.ForceToOne(Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand,Welrator.PlcLanguages.PLInterface.PLDebug.JobResultHandler)"/>
        bool IForceHandler.ForceToOne(IOperand operand, JobResultHandler jobResultAsync)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            if (jobResultAsync == null) throw new ArgumentNullException("jobResultAsync");
            // Short-circuits so the force value is only built when every force check passes.
            return CanForce(operand) && ForceToValue(operand, Constant1, jobResultAsync);
        }


        /// <summary>
        /// Sets the value of the force table operand to the user-input value.
        /// A dialog is shown for user input.
        /// </summary>
        /// <param name="operand">The Operand</param>
        /// <param name="jobResultAsync">Job callback.</param>
        /// <returns>true, if the operand exists and the job is dispatched, else false.</returns>
        /// <seealso cref="Welrator.Lang.VAT.RuntimeModel.ModifyHandling.IForceHandler.ForceToValue(Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand,Welrator.PlcLanguages.PLInterface.PLDebug.JobResultHandler)"/>
        bool IForceHandler.ForceToValue(IOperand operand, JobResultHandler jobResultAsync)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            if (jobResultAsync == null) throw new ArgumentNullException("jobResultAsync");
            IDebugDataAddress addr;
            // Fails before any dialog is shown when the operand cannot be forced or has no debug
            // address.
            if (!CanForce(operand) || !CreateDebugDataAddress(operand, out addr))
                return false;
         
            ModifyValueDialog dialog = null;
            bool result = false;
            try
            {
                dialog = new ModifyValueDialog(this, JobType.Force, Lang.VAT.UI.ModifyValueDialogAutoCompletionFactory.Instance);
                dialog.SetOperand(operand, addr);
                // The job barrier is held for as long as the modal dialog is open, so debug service
                // jobs wait until the user confirms or cancels.
                using (Synchronizer.CreateJobBarrierExclusion(DebugService.SynchronizerJobIds))
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // A null constant after OK forces nothing and leaves the result false.
                        if (dialog.ModifyConstant != null)
                            result = ForceToValue(operand, dialog.ModifyConstant, jobResultAsync);
                        // The constant is released only after it has been used to force.
                        dialog.ReleaseConstant();
                    }
                }
            }
            finally
            {
                // The dialog and the address are disposed after the barrier ends, also when an
                // exception is thrown.
                if (dialog != null) dialog.Dispose();
                addr.Dispose();
            }
            return result;
        }


        /// <summary>
        /// Stop the force job for an operand.
        /// </summary>
        /// <param name="operand">The Operand</param>
        /// <param name="jobResultAsync">Job callback</param>
        /// <returns>true, if the operand exists and the job is dispatched, else false.</returns>
        /// <seealso cref="Welrator.Lang.VAT.RuntimeModel.ModifyHandling.IForceHandler.RemoveForce(Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand,Welrator.PlcLanguages.PLInterface.PLDebug.JobResultHandler)"/>
        bool IForceHandler.RemoveForce(IOperand operand, JobResultHandler jobResultAsync)
        {
            // Always false, in line with CanRemoveForce.
            return false;
        }

        // Tags are not supported by any member of this handler (as in the modify handler); an operand string is parsed
        // into an operand for the operand's member, and the parsed operand is released afterwards.
        bool IForceHandler.CanForce(Automation.DomainServices.IBLTag operand)
        {
            throw new NotSupportedException();
        }

        bool IForceHandler.CanForce(string operand)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            IStorage pOperand;
            Automation.CommonServices.IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
                return false;
            bool retVal = (this as IForceHandler).CanForce(pOperand);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IForceHandler.CanRemoveForce(Automation.DomainServices.IBLTag operand)
        {
            throw new NotSupportedException();
        }

        bool IForceHandler.CanRemoveForce(string operand)
        {
            // Removing a force is never offered by this handler.
            return false;
        }

        bool IForceHandler.ForceToZero(Automation.DomainServices.IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        bool IForceHandler.ForceToZero(string operand, JobResultHandler jobResultAsync)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            if (jobResultAsync == null) throw new ArgumentNullException("jobResultAsync");
            IStorage pOperand;
            Automation.CommonServices.IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
                return false;
            bool retVal = (this as IForceHandler).ForceToZero(pOperand, jobResultAsync);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IForceHandler.ForceToOne(Automation.DomainServices.IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        bool IForceHandler.ForceToOne(string operand, JobResultHandler jobResultAsync)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            if (jobResultAsync == null) throw new ArgumentNullException("jobResultAsync");
            IStorage pOperand;
            Automation.CommonServices.IMessageCell parseMessages;
            if (!DebugSyntaxCheck.ParseAddress(operand, out pOperand, out parseMessages))
                return false;
            bool retVal = (this as IForceHandler).ForceToOne(pOperand, jobResultAsync);
            DeleteReferencedIdent(pOperand);
            return retVal;
        }

        bool IForceHandler.ForceToValue(Automation.DomainServices.IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        bool IForceHandler.RemoveForce(Automation.DomainServices.IBLTag operand, JobResultHandler jobResultAsync)
        {
            throw new NotSupportedException();
        }

        #endregion
        #region internals

        internal override void Dispose(bool cleanManagedResources)
        {
            base.Dispose(cleanManagedResources);
        }

        /// <summary>
        /// Checks whether an operand can be forced
        /// </summary>
        /// <param name="operand">The operand to check</param>
        /// <returns>true, if the operand can be forced</returns>
        private bool CanForce(IOperand operand)
        {
            if (operand == null) return false;                  // no operand
            if (AccessControl != null)
                if (!AccessControl.CheckFunctionRight(Automation.Security.AccessControl.FunctionRight.Test)) return false;
            // Checks are ordered from cheap local ones to ones that need the connected device.
            if (Businesslogic.VatValidator.IsSyntaxErrorOperand(operand.Display(), operand)) return false;
            if (Businesslogic.VatValidator.IsDataTypeErrorOperand(operand)) return false;
            if (!Businesslogic.VatValidator.IsOperandTypeSupported(operand.Type.TypeClass)) return false;
            if (DebugDevice.ConnectionState != ConnectionState.Connected) return false; // not online
            // Operands with global access are never forced.
            if (operand is Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)  return false;
            // Creating a data address checks that the operand lies in an area the device can
            // address.
            var da = DebugDevice.CreateDataAddress(operand);    // check area
            if (da == null) return false;
            Automation.CommonServices.IMessageCell message = da.IsFitForJob(JobType.Force);
            // The address is disposed once its job fitness has been read; only the returned
            // message is kept.
            da.Dispose();
            // A null message means the address raised no objection to a force job.
            return message == null;                             // everything is ok
        }

        /// <summary>
        /// Releases a parsed operand unless the user program references it (it then has locations).
        /// </summary>
        private static void DeleteReferencedIdent(IIdent ident)
        {
            if (ident != null && !(ident.Locations != null && System.Linq.Enumerable.Any(ident.Locations)))
            {
                ident.DeleteReference();
            }
        }

        /// <summary>
        /// Checks whether the constant fits the data address of the operand.
        /// </summary>
        /// <param name="operand">The Operand</param>
        /// <param name="constant">The constant</param>
        /// <param name="jobResultAsync">Job callback.</param>
        /// <returns>true, if the address and value can be created and the value fits the address, else false.</returns>
        private bool ForceToValue(IOperand operand, IConstant constant, JobResultHandler jobResultAsync)
        {
            if (operand == null) throw new ArgumentNullException("operand");
            if (constant == null) throw new ArgumentNullException("constant");
            if (jobResultAsync == null) throw new ArgumentNullException("jobResultAsync");            
            IDebugDataAddress addr;
            IDebugValue value;
            if (!CreateDebugDataAddress(operand, out addr))
                return false;
            try
            {
                if (!CreateDebugValue(constant, out value))
                    return false;
                // The result is true only when the value fits the address; no force job is started
                // here, and both the address and the value are disposed afterwards.
                bool fits = value.IsFitForDataAddress(addr) == null;
                IDisposable disposableValue = value as IDisposable;
                if (disposableValue != null) disposableValue.Dispose();
                return fits;
            }
            finally
            {
                addr.Dispose();
            }
        }
        #endregion
    }  
}
