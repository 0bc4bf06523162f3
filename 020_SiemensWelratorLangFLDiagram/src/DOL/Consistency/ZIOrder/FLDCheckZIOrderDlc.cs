using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcServices.ErrorHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.CrossReference.DOLExternal;
using Siemens.Welrator.PlcServices.CompileService.DOLExternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLExternal.Operation;
using Siemens.Welrator.PlcLanguages.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcServices.Information.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDCompileCacheState;

using Siemens.Welrator.Lang.FLDiagram.SwTarget;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ZIOrder
{
    /// <summary>
    /// Implementation of IConsistencyCheck to check and repair the ZIOrders in DB.
    /// </summary>
    internal class FLDCheckZIOrderDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        #region Constructor, Fields, ICheckOnTransaction

        /// <summary>
        /// Copies the per-instance identifier and the static short id into the base provider, so
        /// each instance, clones included, reports under the same component id.
        /// </summary>
        public FLDCheckZIOrderDlc()
        {
            ComponentIdentifier = m_ComponentIdentifier;
            ComponentShortId = m_ComponentShortId;
        }

        /// <summary>
        /// Static so the instance field initializer below can use it. It is also passed to the
        /// logger factory, so log entries carry this short id.
        /// </summary>
        private static string m_ComponentShortId = "FLD";

        /// <summary>
        /// Instance initializers run before the constructor body, so this string is already built
        /// when the constructor assigns it, e.g. "FLD Check ZI Order in FLG XML (C0022:FLD:0032)".
        /// </summary>
        private string m_ComponentIdentifier = string.Format(CultureInfo.InvariantCulture,
            "FLD Check ZI Order in FLG XML (C0022:{0}:0032)", m_ComponentShortId);

        /// <summary>
        /// Process-wide switch shared by all instances. When false, CanDo returns false, so neither
        /// Do path is reached.
        /// </summary>
        public static bool EnableCheck
        {
            get { return m_EnableCheck; }
            set { m_EnableCheck = value; }
        }
        private static bool m_EnableCheck = true;

        /// <summary>
        /// Each working context gets its own attached instance. A failed Attach throws rather than
        /// returning a clone that is not attached.
        /// </summary>
        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            FLDCheckZIOrderDlc clone = new FLDCheckZIOrderDlc();

            if (!clone.Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckTypeOfConstants.Attach method failed.");
            }
            return clone;
        }
        #endregion

        #region CanDo, Do

        /// <summary>
        /// Checks whether the can do method can be invoked on the given instance.
        /// </summary>
        /// <param name="splObject">The instance to do the check on.</param>
        /// <param name="service">The check consistency service identifying the action to execute.</param>
        /// <returns>True if the Do-Method can be executed afterwards, otherwise false.</returns>
        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // The switch is tested first, so the low-level language test is skipped entirely while
            // the check is disabled.
            return (EnableCheck && CheckLanguageAffected.CanDoLowLevel(splObject, service, false));
        }

        /// <summary>
        /// Check whether a function can be executed on the given object
        /// </summary>
        /// <param name="splObject">Object to be checked</param>
        /// <param name="service">Service indentifying the check to do</param>
        /// <returns>true when check can be done</returns>
        private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // No extra low-level work is needed, so this always reports success.
            return true;
        }

        /// <summary>
        /// Executes the check on the given SplObject.
        /// </summary>
        /// <param name="splObject">The SplObject which should be checked.</param>
        /// <param name="service">The check consistency service identifying the action to execute.</param>
        /// <param name="repair">Repair if inconsistencies are found</param>
        /// <param name="isTransactionCheck">Flag to forbid constant folding when Consistency check is called synchronously.</param>
        /// <returns>true if the check succeeded, otherwise false.</returns>
        private bool Do(ISplObjectInfo splObject, ICheckConsistencyService service, bool repair, bool isTransactionCheck)
        {
            if (splObject == null)
            {
                throw new ArgumentNullException("splObject");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            // Objects the high-level language filter rejects count as passed, not failed, so the
            // caller sees no error for them.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, true, true))
            {
                return true;
            }

            bool result = true;

            // A fresh logger per run keeps the repair flag and the component short id tied to this
            // call only.
            IFLDCheckAndRepairLogger diagnosticLogger = GetNewFLDCheckAndRepairLogger(service, repair);

            ICodeBlock block = GetCodeBlock(splObject);

            // Blocks whose language cannot hold FLD compile units skip the check, leave result
            // true and still report success.
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                bool needsToBeCompiled;
                // If the make information cannot say whether the block needs compiling, it is
                // treated as needing it, the conservative choice.
                if (!service.MakeInformation.TryGetNeedsToBeCompiled(block, out needsToBeCompiled))
                {
                    needsToBeCompiled = true;
                }                

                CheckFLDZIOrder comZCezi = new CheckFLDZIOrder(diagnosticLogger, service.Context);
                // With &= a failure cannot be undone later; result only stays true if this check
                // passes.
                result &= comZCezi.ExecuteCommentCheckRepair(block.CompileUnits, repair, isTransactionCheck, needsToBeCompiled);
            }

            // Success is reported only when every part passed. On failure the checker's own log
            // entries stand alone.
            if (result)
            {
                diagnosticLogger.ReportSuccess();
            }

            return result;
        }

        /// <summary>
        /// Diagnostic Logger factory method
        /// </summary>
        /// <param name="service">check and repair service</param> 
        /// <param name="repair">repair flag</param>
        /// <returns>FLDCheckAndRepairLogger-Object</returns>
        private IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
        {
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
        }

        /// <summary>
        /// Is there block logic where FLD compile units could exist?
        /// </summary>
        /// <param name="splObject">SplObject</param>        
        /// <returns>bool mened</returns>
        private bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject);             
        }

        private static ICodeBlock GetCodeBlock(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.GetCodeBlock(splObject);
        }

        #endregion

        #region ICheckOnTransaction - Members

        /// <summary>
        /// Both transaction and object entry points share the same private CanDo, Do and
        /// DoLowLevel.
        /// </summary>
        int ICheckOnTransaction.ProductId
        {
            get { return 34; }
        }

        /// <summary>
        /// Only code block data objects are offered to this check during a transaction.
        /// </summary>
        IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes
        {
            get { yield return Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.TypeId; }
        }

        bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Transaction checks never repair and pass isTransactionCheck as true.
            return Do(splObject, service, false, true);
        }

        bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            // Explicit object checks pass the caller's repair flag through, with
            // isTransactionCheck false.
            return Do(splObject, service, repair, false);
        }

        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion
    }
}
