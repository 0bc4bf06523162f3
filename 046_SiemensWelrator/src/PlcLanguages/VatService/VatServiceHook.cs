using System;
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Commands;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary> 
    /// Class to process object frame related events. 
    /// Implemented interfaces: 
    /// ICreateHook, ICoreHook, ICanDeleteHook, ICanMoveHook, IDeletingHook
    /// </summary>
    internal class VatServiceHook : ICreateHook, ICoreHook, ICanDeleteHook, ICanMoveHook, IDeletingHook, IDisposable
    {
        #region private work variables

        /// <summary>
        /// Just a reference to the thread synchronizer of the standard build version service. 
        /// Used to decide, whether terminating jobs can be called from the current working thread.
        /// </summary>
        private ISynchronizer m_ThreadSynchronizer;
        /// <summary>
        /// Just a reference to the debug service of the standard build version service. 
        /// Included to decide, whether terminating jobs can be called from the current 
        /// working thread.
        /// </summary>
        private IDebugService m_DebugService;
        /// <summary>
        /// Just a reference to the feedback service of the standard build version service. 
        /// Discribes the current working context (User interface vs. service). 
        /// Used to control, whether "UserFeedback" can be done by this service.
        /// </summary>
        private IFeedbackService m_FeedbackService;
        /// <summary>
        /// Contains a reference to the dictionary of the service containing all opened VarTables
        /// </summary>
        private IDictionary<ICoreObject, IVarTable> m_OpenedVarTables;
        #endregion

        /// <summary>
        /// Constructor of the internal class <see cref="VatServiceHook"/>
        /// </summary>
        /// <param name="threadSynchronizer">standard build version service's thread synchronizer
        /// Used to decide, whether terminating jobs can be called from the current working thread.</param>
        /// <param name="debugService">standard build version service's debug service. Included to decide, whether
        /// terminating jobs can be called from the current working thread.</param>
        /// <param name="feedbackService">standard build version service's feedback service. Discribes the current
        /// working context (User interface vs. service). Used to control, whether "UserFeedback" can be done by this service.</param>
        /// <param name="openedVarTables">standard build version service's dictionary containing all
        /// opened VarTables</param>
        internal VatServiceHook(ISynchronizer threadSynchronizer, IDebugService debugService,
                                IFeedbackService feedbackService, ref IDictionary<ICoreObject, IVarTable> openedVarTables)
        {
            // These fields only hold references handed in by the service. The opened-tables
            // dictionary is the service's own instance, so GetOpenedVarTable sees tables opened or
            // closed later without the hook being registered again.
            m_ThreadSynchronizer = threadSynchronizer;
            m_DebugService = debugService;
            m_FeedbackService = feedbackService;
            m_OpenedVarTables = openedVarTables;
        }

        #region ICreateHook implementation
        /// <summary>
        /// ICreateHook implementation method. Will be called
        /// after an object was created.
        /// </summary>
        /// <param name="createdObject">created core object
        /// </param>
        /// <param name="customInitializer">custom initialization data
        /// </param>
        public void OnCreate(ICoreObject createdObject, object customInitializer)
        {
            // During file migration both steps below are skipped, including the ident manager
            // model, not just the data storage the comment names.
            if (GlobalContext.CurrentContext.HasFlag(OperationContext.MigratingFile))
            {
                return; //creation of a VarItemContainerDataStorage is already handled by the migrator
            }
            // This runs first. An exception from InstantiateIdentManagerModel therefore leaves
            // OnCreate after this step has already run.
            VatCoreObjectFactory.CreateVarItemContainerDataStorageIfNotExists(createdObject);

            // Since 13.0 - IKB: We must instanceate the Ikb Ident Manager model for the
            // created VatCoreObject in order to react on name changes of symbols.
            InstantiateIdentManagerModel(createdObject);
        }
        #endregion

        #region ICanDeleteHook implementation
        /// <summary>
        /// Gets called if this object is about to be deleted. With this mechanism 
        /// the deletion of the object can be prevented.
        /// </summary>
        /// <param name="objectToDelete">The object which gets deleted.</param>
        /// <param name="deleteContext">An interface to inspect the delete operation</param>
        public bool OnCanDelete(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
            // A null object or context refuses the delete instead of throwing.
            if (null == objectToDelete)
            {
                return false; //canDelete check is unsuccessful because of missing input parameter
            }
            if (null == deleteContext)
            {
                return false;
            }

            //The CanDeleteAllowed request is sent from e.g. the FlagNetEditor to the Hook.
            //Connection to PLC is freed on closing the VarTables. Therefore always allow CanDelete
            if (deleteContext.IsCalledFromUpdateUICommand())
            {
                // UI update queries only ask whether the delete command is enabled. No job check
                // and no user prompt happen on this path.
                return CmdCommonDeleteTable.IsDeleteCommandAllowedOnCoreObject(objectToDelete);
            }
            //Check if VarTables are running modify or enable periphery output jobs
            var canDelete = CanDeleteWithoutDeletingJobs(objectToDelete);
            if (!canDelete)
            {
                canDelete = CanDelete(objectToDelete);
            }
            return canDelete;
        }
        #endregion

        #region ICanMoveHook implementation
        /// <summary>
        /// Gets called if this object is about to be moved, copied or cloned.
        /// With this mechanism the move/copy operation of the object can be 
        /// prevented.
        /// </summary>
        /// <param name="action">The action indicates what will be done with the
        /// object, whether it is Move, Copy or Clone.</param>
        /// <param name="moveObject">The object which gets moved.</param>
        /// <param name="copyContext">Indicates where the object will be copied to.</param>
        public bool OnCanMove(Action action, ICoreObject moveObject, ICopyContext copyContext)
        {
            // Action.None or any missing argument refuses the move instead of throwing.
            if (action == Action.None)
            {
                return false; //null task returns false
            }
            if (null == moveObject)
            {
                return false;
            }
            if (null == copyContext)
            {
                return false;
            }
            //The CanMoveAllowed request is sent from e.g. the FlagNetEditor to the Hook.
            //Connection to PLC is freed on closing the VarTables and from jobs in 
            // TIA flag net editor (FlagNetTable tests). 
            //Therefore always allow CanMove because of e.g. opening other VarTables
            // of the PLB which causes a delete of the old VarTables in a blockgroup.
            if (copyContext.IsCalledFromUpdateUICommand())
            {
                // UI update queries only check whether cut is allowed; running jobs are not
                // considered here.
                return VarTableBase.IsCutAllowedOnCoreObject(moveObject);
            }
            // Parents are compared by the identity of their ICoreAttributes.Target; the casts to
            // object force a reference comparison. A null TargetParent, as for a move to the
            // recycle bin, or a different parent gets the same rules as OnCanDelete.
            var canMove = false;

            // a) moving inside the same parent
            //Check if VarTables are running modify or enable periphery output jobs
            if ((null != copyContext.TargetParent) && //on copyContext.TargetParent == null check if VarTable will be moved in recycle bin
                ((object)((ICoreAttributes)copyContext.TargetParent.GetAttributeSet(typeof(ICoreAttributes))).Target ==
                (object)((ICoreAttributes)moveObject.GetParent().GetAttributeSet(typeof(ICoreAttributes))).Target))
            {
                // A move within the same parent is allowed without checking jobs.
                canMove = true; //on move inside same parent creation of VarTable is allowed
            }
            //b) moving in the recycle bin or to another block group
            else
            {
                //same as OnCanDelete() 
                //check if VarTables are running modify or enable periphery output jobs
                canMove = CanDeleteWithoutDeletingJobs(moveObject);
                if (!canMove)
                { //if VarTables are running modify or enable periphery output jobs call jobTerminator                     
                    // The move goes ahead only if the terminator reports that the running jobs
                    // were stopped.
                    canMove = CanDelete(moveObject);
                }
            }
            return canMove;
        }
        #endregion

        #region IDeletingHook implementation

        /// <summary>
        /// Marks a deleted force table for checkin.
        /// Will called by hook instance before deleting an object.
        /// </summary>
        /// <param name="objectToDelete">The object that will delete.</param>
        /// <param name="deleteContext">An interface to inspect the delete operation.</param>
        public void OnDeleting(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
            if (null == objectToDelete)
            {
                return;
            }
            //A "force table" (core object type VarTableForceData) is deleted.
            if (!objectToDelete.IsTypeOf(VarTableForceData.FullName))
            {
                return;
            }
            if (null == deleteContext)
            {
                return;
            }
            // Only a real delete of a VarTableForceData object marks it for checkin. Any other
            // action means the object will be restored, so it stays unmarked.
            if (deleteContext.Action != Action.Delete)
            {
                return; // do nothing. the object will "resurrected"
            }
            objectToDelete.MarkForCheckin(false);
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Dispose VatServiceHook-Object
        /// </summary>
        public void Dispose()
        {
            m_ThreadSynchronizer = null;
            m_DebugService = null;
            m_FeedbackService = null;
            m_OpenedVarTables = null;
            GC.SuppressFinalize(this);
        }


        #endregion

        #region private methods
        /// <summary>
        /// Checks whether termination of jobs is currently possible or not.
        /// Termination of jobs has to be done on the UI thread. Termination is allowed if
        /// the UI thread was locked by an ObjectFrame.
        /// </summary>
        /// <param name="objectToDelete">Object which is waiting for deletion.</param>
        /// <returns>true, if job termination is currently possible, otherwise false.</returns>
        internal bool CanDelete(ICoreObject objectToDelete)
        {
            // Defaults to false, so the delete is blocked when the business logic is not a
            // VarTable or the table has no Device.
            var canDelete = false;
            if (null == objectToDelete)
            {
                return canDelete;
            }
            var varTable = ((IBusinessLogicConnector)objectToDelete).GetBusinessLogic("PlcLanguages.VatService")
                                                                    as VarTable;
            if ((null != varTable) && (null != varTable.Device))
            {
                IList<IVarTable> peripheralOutputTables, modifyJobTables, modifyFailsafeOperandTables;
                // Only this one table is checked. It can land in the peripheral-output list and in
                // one of the two modify lists at once.
                GetTablesWithRunningModifyOrEnablePeripheryOutputJobs(new[] { varTable }, out peripheralOutputTables,
                                                                      out modifyJobTables,
                                                                      out modifyFailsafeOperandTables);
                // The terminator's result decides the delete, so the user is involved only when it
                // has jobs to stop.
                var jobTerminator = new JobTerminator(m_ThreadSynchronizer,
                                                      m_DebugService.SynchronizerJobIds, m_FeedbackService);
                canDelete = jobTerminator.TryTerminatingRunningJobsWithUserFeedback(peripheralOutputTables,
                                                                                    modifyJobTables,
                                                                                    modifyFailsafeOperandTables);
            }
            return canDelete;
        }

        /// <summary>
        /// Instanciates the IDENT manager model for the given VAT core object.
        /// </summary>
        /// <param name="vatCoreObject"></param>
        private void InstantiateIdentManagerModel(ICoreObject vatCoreObject)
        {
            if (vatCoreObject == null)
            {
                throw new ArgumentNullException("vatCoreObject");
            }

            // Precondition: the object must implement IWorkingContextProvider, otherwise this cast
            // throws InvalidCastException.
            var workingContext = ((IWorkingContextProvider)vatCoreObject).WorkingContext;
            var dlc = workingContext.DlcManager.Load("PlcLanguages.BlockLogic.IdentManager") as
                Lang.IdentManager.DOLExternal.Factory.IIdentManagerFactory;
            // A missing DLC, or one of another type, yields null through "as". It is turned into a
            // VatServiceException that leaves OnCreate.
            if (dlc == null)
            {
                throw new VatServiceException("Could not load Dlc IIdentManagerFactory for creation of IdentManager model");
            }
            // VatIdentManagerContextProvider.GetIdentManagerContext uses the same identifier
            // literal; keep the two equal.
            dlc.CreateIdentManagerModelInstance(vatCoreObject, "5A17885B-96B9-4BED-89AA-0F1C3A209109");
        }

        /// <summary>
        /// Returns all IVatDevice, IList&lt;IVarTable&gt; peripheralOutputTables,
        /// IList&lt;IVarTable&gt; modifyJobTables, IList&lt;IVarTable&gt; modifyFailsafeOperandTables
        /// </summary>
        /// <param name="tables">for which to check how many jobs have been issued</param>
        /// <param name="peripheralOutputTables">peripheral output job issueing tables</param>
        /// <param name="modifyJobTables">modify job issueing tables</param>
        /// <param name="modifyFailsafeOperandTables">modify job issueing tables containing failsafe operands</param>
        private void GetTablesWithRunningModifyOrEnablePeripheryOutputJobs(
            IEnumerable<IVarTableInternal> tables,
            out IList<IVarTable> peripheralOutputTables,
            out IList<IVarTable> modifyJobTables, out IList<IVarTable> modifyFailsafeOperandTables)
        {
            // The lists are always created, so callers get empty lists rather than null when no
            // table qualifies.
            peripheralOutputTables = new List<IVarTable>();
            modifyJobTables = new List<IVarTable>();
            modifyFailsafeOperandTables = new List<IVarTable>();
            foreach (var varTable in tables)
            {
                // Precondition: every table needs a non-null Device. CanDelete checks this before
                // calling.
                if (varTable.Device.IsResponsibleForEnabledPeripheralOutput(varTable) &&
                    (!varTable.DisablesPeripheryOutputs))
                {  //not responsible, if e.g. ==> controller has been accessed over other IKB than the one 
                    //the table enables the periphery output with. 
                    peripheralOutputTables.Add(varTable);
                }
                // Tables already stopping their modify jobs are skipped, since they need no
                // further termination request.
                if (varTable.IsModifying && !varTable.IsStoppingModifyJobs)
                {
                    var modifyJobs = varTable.VarJobCollection.FindJobs(VatJob.Modify, true);
                    // IsModifying alone is not enough; a table is listed only with at least one
                    // modify job found.
                    if ((null != modifyJobs) && (modifyJobs.Count > 0))
                    {
                        // The two modify lists never share a table; the failsafe operand flag
                        // decides which one receives it.
                        if (varTable.RunningModifyJobsContainFailsafeOperands)
                        {
                            modifyFailsafeOperandTables.Add(varTable);
                        }
                        else
                        {
                            modifyJobTables.Add(varTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to check if a VarTable can be opened, closed or deleted without causing a 
        /// job termination.
        /// </summary>
        /// <param name="objectToDelete"></param>
        /// <returns></returns>
        private bool CanDeleteWithoutDeletingJobs(ICoreObject objectToDelete)
        {
            if (null == objectToDelete)
            {
                return false;
            }
            // Any other object type returns false. That makes OnCanDelete and OnCanMove fall
            // through to CanDelete.
            if (!objectToDelete.IsTypeOf(VarTableData.FullName))
            {
                return false;
            }
            var openedVarTable = GetOpenedVarTable(objectToDelete);
            //If the varTable is not opened by the service, it can always be deleted
            if (null == openedVarTable)
            {
                return true;
            }
            //If the varTable is opened but not performing modify or peripheral-outputs enabled, it can be deleted.
            if (openedVarTable.IsModifying || openedVarTable.IsPeripheralOutputsEnabled)
            {
                // A running modify job or enabled peripheral outputs are each enough to require
                // job termination.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the varTable that is found in the opened var table Dictionary with the <see cref="ICoreObject"/> as key.
        /// </summary>
        public IVarTable GetOpenedVarTable(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            // The assert is compiled out in release builds. A missing dictionary, as after
            // Dispose, then yields null, so every table counts as not opened.
            Debug.Assert(m_OpenedVarTables != null);
            if (m_OpenedVarTables == null)
                return null;
            // Checking ContainsKey before the indexer turns an unknown object into null instead of
            // a KeyNotFoundException.
            if (!m_OpenedVarTables.ContainsKey(coreObject))
                return null;
            return m_OpenedVarTables[coreObject];
        }
        #endregion
    }
}
