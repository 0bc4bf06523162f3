using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;

using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Mark = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Common;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    internal class VarTableViewExternal : VarTableView
    {
        #region fields
        /// <summary>
        /// Reference to the Parent object
        /// </summary>
        private ICoreObject m_Parent;

        /// <summary>
        /// Reference to the project folder object
        /// </summary>
        private ICoreObject m_Folder;

        /// <summary>
        /// contains the currently number of var lines
        /// </summary>
        private int m_NumberOfVarLines;

        private bool m_IsInitialized;

        /// <summary>
        /// Storage for monitor addresses for external vat.
        /// </summary>
        private IList<string> m_MonitorAddresses;

        private Dictionary<IDomainGridObject, object> m_MonitorAddressesInitialDictionary;

        /// <summary>
        /// Storage for monitor addresses(IList<IDomainGridObject>) for external vat.
        /// </summary>
        private IList<IDomainGridObject> m_MonitorAddressesList;


        /// <summary>
        /// Storage for trigger name for external vat views.
        /// </summary>
        private string m_TriggerName;
        /// <summary>
        /// Storage for monitor values for external vat views.
        /// </summary>
        private IList<string> m_MonitorValues;

        /// <summary>
        /// Storage for the result IDs of the monitor values for external vat views.
        /// </summary>
        private IList<long> m_MonitorValueResultIds;

        /// <summary>
        /// Contains monitor value pairs of the format <DomainGridObject, MonitorValue>.
        /// </summary>
        private Dictionary<IDomainGridObject, object> m_MonitorValuesDictionary;

        /// <summary>
        /// Contains monitor value result pairs of the format <DomainGridObject, MonitorValueResult>.
        /// </summary>
        private Dictionary<IDomainGridObject, long> m_MonitorValueResultIdsDictionary;

        /// <summary>
        /// True, if the monitor was running when a command began.
        /// </summary>
        private bool m_EventBeginCommandMonitorWasRunning;

        /// <summary>
        /// False, if something has happened that makes it impossible to return correct values, so that the browser has to do
        /// a new query.
        /// </summary>
        private bool m_IsMonitorResultValid;

        /// <summary>
        /// true if MonitorValue and MonitorValueResult are available
        /// </summary>
        private bool m_IsMonitorResultAvailable;

        /// <summary>
        /// Contains an ArrayList with empty strings.
        /// </summary>
        private IList m_EmptyArrayListMonitorValues;

        /// <summary>
        /// Contains an ArrayList with the default entry.
        /// </summary>
        private IList m_DefaultArrayListMonitorValueResultIds;

        /// <summary>
        /// Contains a dictionary of entries for <DomainGridObject, string.Empty> pairs.
        /// </summary>
        private Dictionary<IDomainGridObject, object> m_EmptyMonitorValuesDictionary;

        /// <summary>
        /// Contains a dictionary of entries for <DomainGridObject, result id> pairs.
        /// </summary>
        private Dictionary<IDomainGridObject, long> m_DefaultMonitorValueResultIdsDictionary;

        /// <summary>
        /// Reference to the associated domain grid.
        /// It is set from the dockable that is currently displaying this varTableView.
        /// </summary>
        private DomainGrid m_DomainGrid;

        /// <summary>
        /// Event handler to connect to viewframe's <see cref="IFrame.Closed"/> event.
        /// </summary>
        private EventHandler m_ViewFrameClosed;

        #endregion


        /// <summary>
        /// list of var lines which were monitored single shot
        /// </summary>
        private List<VarLine> m_MonitorSingleShotVarLines = new List<VarLine>();

        /// <summary>
        /// list of var lines which were monitored once
        /// </summary>
        private List<VarLine> m_MonitorOnceVarLines = new List<VarLine>();


        /// <summary>
        /// Intern constructor to create a new var table view.
        /// </summary>
        private VarTableViewExternal()
        {
            m_IsMonitorResultValid = false;
            SignInForModifyJobResults = false;
            SignInForForceJobResults = false;
            SignInForPeripheralOutputsChange = false;
            // VarTableView wants to be notified if its VarTable is deleted
            SignInForVarTableDeletedEvent = true;
            SignInForMarkJobResults = true;
            SignInForMnemonicChange = false;
        }



        #region External hosting methods

        /// <summary>
        /// Set the path to the folder or an object, which is able to return the folder.
        /// </summary>
        /// <param name="parent">Target folder or folder parent object.</param>
        public void SetParent(Object parent)
        {
            // The view stays blocked, with every public call returning early, until a folder has
            // been found. An early return leaves it blocked.
            this.m_IsInitialized = false;

            if (parent == null) return;

            // Set the parent.
            this.m_Parent = parent as ICoreObject;
            if (this.m_Parent == null)
            {
                IServiceProvider serviceProvider = parent as IServiceProvider;
                if (serviceProvider != null)
                {
                    this.m_Parent = serviceProvider.GetService(typeof(ICoreObject)) as ICoreObject;
                }
                if (this.m_Parent == null)
                {
                    return;
                }
            }

            // VAT always works on the offline target even if the SetParent is called from online parent.
            ICoreObject parentAsOfflineTarget = this.m_Parent.GetTarget();
            if (parentAsOfflineTarget == null)
            {
                return;
            }
            // An online object is mapped to its offline counterpart. Without one the view stays
            // uninitialized.
            if (parentAsOfflineTarget.GetObjectType().IsTypeOf(OnlineObjectData.FullName))
            {
                ICoreObject target = Service.OnlineService.FindOfflineTarget(parentAsOfflineTarget);
                if (target == null)
                {
                    return;
                }
                parentAsOfflineTarget = target;
            }

            // Get the target folder for the VAT. The folderService does it all for us. (based on the parent)
            // First we need the data type for accessing the var tables.
            IObjectTypeInfo varTableObjectType = parentAsOfflineTarget.Context.Meta.GetObjectType(VarTableData.FullName);
            IFolderService folderService = WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService") as IFolderService;

            if (varTableObjectType == null)
                return;
            if (folderService == null)
                return;
            this.m_Folder = folderService.GetAppropriateFolder(parentAsOfflineTarget, varTableObjectType.FullName, false, false);
            if (this.m_Folder != null) this.m_IsInitialized = true;
        }

        /// <summary>
        /// Interface for an external host to create a transient (not persisted) VAT and start the monitor job.
        /// First a VAT is created if it doesn't exist. Then the var lines are filled with the monitoring variables and the
        /// monitoring is started.
        /// </summary>
        /// <param name="addressesObject">List of addresses, for Vat's output "IList<string>", for Vat's input "Dictionary<IDomainGridObject, object>".</param>
        /// <param name="triggerName">Name of the trigger which should be used. If it doesn't exist the default cyclic trigger is used.</param>
        /// <param name="targetEditor">Host environment (editor) which implements the necessary interfaces</param>
        /// <param name="sWaitTime">Vat monitor job wait time in ms as string since this function should be also 
        /// used be external hosts with broken type marshalling. Can be a string like '500'</param>
        public void CreateTransientVarTableAndStartMonitor(
            object addressesObject,
            string triggerName,
            object targetEditor,
            string sWaitTime)
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return;
            }

            if (addressesObject == null)
            {
                return;
            }

            if (triggerName == null)
            {
                return;
            }

            if (targetEditor == null)
            {
                return;
            }

            // we need an external host which is clever enough to call SetDomainGrid(editorThis) first
            // that also means we have to be definitely connected to an external editor
            if ((IDomainGrid)targetEditor == null)
            {
                return;
            }
            if (sWaitTime == null)
            {
                return;
            }
            // Int32.Parse throws on a value that is not a number. The string type is there only
            // for hosts that cannot pass integers.
            MonitorWaitTime = Int32.Parse(sWaitTime);

            // check the type of the passed list of addresses
            IList<string> stringAddresses = null;
            Dictionary<IDomainGridObject, object> dictionaryAddresses = null;
            if (addressesObject is IList<string>)
            {
                stringAddresses = addressesObject as IList<string>;
                if (stringAddresses == null || stringAddresses.Count == 0)
                {
                    return;
                }
            }
            else if (addressesObject is Dictionary<IDomainGridObject, object>)
            {
                dictionaryAddresses = addressesObject as Dictionary<IDomainGridObject, object>;
                if (dictionaryAddresses == null || dictionaryAddresses.Count == 0)
                {
                    return;
                }
            }
            else
            {
                // no valid type found
                return;
            }

            // The first grid passed in is kept. A later call with another editor does not replace
            // it.
            if (DomainGrid == null)
            {
                DomainGrid = targetEditor as DomainGrid;
                if (DomainGrid == null)
                {
                    // we are not the right 'targetEditor'
                    return;
                }
            }

            // create a var table if it does not exist
            if (Table == null)
            {
                this.CreateVarTable();
            }
            // fill the monitor addresses
            if (stringAddresses != null)
            {
                FillVarTable(stringAddresses, triggerName);
            }
            else if (dictionaryAddresses != null)
            {
                FillVarTable(dictionaryAddresses, triggerName);
            }
            StartMonitorJobs();
        }

        /// <summary>
        /// Interface for an external host to inform the VAT about a user action that will call a businesslogic operation, e.g. an insert
        /// of a new var.<p/>
        /// Attention:<br/>
        /// Be sure to call first SetCommandBeginEvent() and then SetCommandEndEvent() for each command you create.
        /// </summary>
        public void SetCommandBeginEvent()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return;
            }
            // remember if there is a jobresult due to a activated monitor
            if (Table != null && 1L == IsMonitorRunning())
            {
                m_EventBeginCommandMonitorWasRunning = true;
            }
        }

        /// <summary>
        /// Interface for an external host to inform the VAT about a user action that will call a businesslogic operation, e.g. an insert
        /// of a new var.<p/>
        /// Attention:<br/>
        /// Be sure to call first SetCommandBeginEvent() and then SetCommandEndEvent() for each command you create.
        /// </summary>
        public void SetCommandEndEvent()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return;
            }
            // we reached the end of a command, so reset the variable to false
            if (m_EventBeginCommandMonitorWasRunning)
            {
                m_EventBeginCommandMonitorWasRunning = false;
            }
        }

        /// <summary>
        /// This method indicates if this instance is between a CommandBeginEvent and a CommandEndEvent.
        /// </summary>
        /// <returns>1 if the instance is between a begin and end command event, otherwise 0.</returns>
        public long IsBetweenCommandBeginAndEndEvent()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return 0L;
            }
            if (m_EventBeginCommandMonitorWasRunning)
            {
                return 1L;
            }
            return 0L;
        }

        /// <summary>
        /// Interface to check if the monitor values are allowed to be shown.
        /// </summary>
        /// <returns>1 if the cyclic monitor is active, otherwise 0.</returns>
        public long IsShowMonitorValuesPossible()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return 0L;
            }

            if (MonitorCyclicIsActive == false)
            {
                return 0L;
            }
            return 1L;
        }

        /// <summary>
        /// Interface to check if the monitor is active or not.
        /// </summary>
        /// <returns>1 if the monitor is active, 0 if not.</returns>
        public long IsMonitorRunning()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return 0L;
            }

            return base.IsMonitorRunning(string.Empty);
        }

        /// <summary>
        /// Restarts the monitor with new addresses.
        /// This method should be called after new addresses have have been affiliated to the corresponding external view object be revived. <p/>
        /// Be sure to call it
        /// after the bl call.
        /// </summary>
        /// <param name="addressesObject">List of addresses, for Vat's output "IList<string>", for Vat's input "Dictionary<IDomainGridObject, object>".</param>
        /// <param name="triggerName">Name of the trigger which should be used. If it doesn't exist the default cyclic trigger is used.</param>
        public void RestartMonitor(object addressesObject, string triggerName)
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return;
            }

            if (addressesObject == null || Table == null)
            {
                return;
            }

            // check the type of the passed list of addresses
            IList<string> stringAddresses = null;
            Dictionary<IDomainGridObject, object> dictionaryAddresses = null;
            // Any non-generic IList passes this test, but only an IList<string> gets past the cast
            // below. Other lists return without change.
            if (addressesObject is IList)
            {
                stringAddresses = addressesObject as IList<string>;
                if (stringAddresses == null || stringAddresses.Count == 0)
                {
                    return;
                }
            }
            else if (addressesObject is Dictionary<IDomainGridObject, object>)
            {
                dictionaryAddresses = addressesObject as Dictionary<IDomainGridObject, object>;
                if (dictionaryAddresses == null || dictionaryAddresses.Count == 0)
                {
                    return;
                }
            }
            else
            {
                // no valid type found
                return;
            }

            bool monitorJobWasActive = false;
            // check if monitor is available
            if (1L == IsMonitorRunning())
            {
                // we need to clear the monitor results since they now refer to an invalid address (list)
                m_IsMonitorResultValid = false;
                m_IsMonitorResultAvailable = false;
                SendResultAvailableNotificationCommand();
                monitorJobWasActive = true;
                // we are in the middle of jobResults - clear pending results for the monitor job
                Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
            }

            // fill the new addresses ...
            if (stringAddresses != null)
            {
                FillVarTable(stringAddresses, triggerName);
            }
            else if (dictionaryAddresses != null)
            {
                FillVarTable(dictionaryAddresses, triggerName);
            }

            if (monitorJobWasActive)
            {
                // Initial results go out before the monitor job is confirmed, so each new row has
                // an entry before the first real result arrives.
                SendInitialResultsIfNecessary();
                // ... and repair the monitor job
                Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
            }
        }

        /// <summary>
        /// To get the current monitor values (most recent)
        /// </summary>
        /// <returns>Null if no monitor values are stored.<br/>
        /// A list of empty strings if the monitor values are not available or invalid.<br/>
        /// Otherwise a copy of the monitor values.
        /// </returns>
        public object GetMonitorValues()
        {
            if (this.m_IsInitialized == false)
            {
                return null;
            }

            // This null check comes before the availability and validity checks. With nothing
            // stored, the caller gets null even when results are marked unavailable.
            if (m_MonitorValues == null)
            {
                return null;
            }

            if (!m_IsMonitorResultAvailable)
            {
                return m_EmptyArrayListMonitorValues;
            }
            if (!m_IsMonitorResultValid)
            {
                return m_EmptyArrayListMonitorValues;
            }
            // The stored list is handed out once, as a copy, and then dropped. A second call
            // before the next job result returns null, so the host gets each result set only once.
            object result = new List<string>(m_MonitorValues);
            m_MonitorValues = null;
            return result;
        }

        /// <summary>
        /// To get the current monitor value result ids (most recent)
        /// </summary>
        /// <returns>
        /// A list of default result ids if the monitor values are not available or invalid.<br/>
        /// Otherwise a copy of the result ids, or null if none are stored.
        /// </returns>
        public object GetMonitorValueResultIds()
        {
            if (this.m_IsInitialized == false)
            {
                return null;
            }

            // This getter checks availability and validity before the null check, the reverse of
            // GetMonitorValues. A stale or unavailable state therefore always yields the default
            // id list, even when nothing is stored.
            if (!m_IsMonitorResultAvailable)
            {
                return m_DefaultArrayListMonitorValueResultIds;
            }
            if (!m_IsMonitorResultValid)
            {
                return m_DefaultArrayListMonitorValueResultIds;
            }

            if (m_MonitorValueResultIds == null)
            {
                return null;
            }
            object result = new List<long>(m_MonitorValueResultIds);
            m_MonitorValueResultIds = null;
            return result;
        }

        /// <summary>
        /// To get the current monitor values in a dictionary (most recent)
        /// The key is the domain grid object.
        /// The value is the monitor value.
        /// </summary>
        /// <returns>A dictionary of empty strings if the monitor values are invalid.<br/>
        /// Otherwise a copy of the monitor values, or null if none are stored.
        /// </returns>
        public object GetMonitorValuesDictionary()
        {
            if (this.m_IsInitialized == false)
            {
                return null;
            }

            // The dictionary getters look only at validity, not at m_IsMonitorResultAvailable.
            // While results are marked unavailable but still valid, they return the stored
            // dictionary.
            if (!m_IsMonitorResultValid)
            {
                return m_EmptyMonitorValuesDictionary;
            }

            if (m_MonitorValuesDictionary == null)
            {
                return null;
            }
            // The copy is handed out once and the stored dictionary is dropped, so a repeated call
            // returns null until new results arrive.
            object result = new Dictionary<IDomainGridObject, object>(m_MonitorValuesDictionary);
            m_MonitorValuesDictionary = null;
            return result;
        }

        /// <summary>
        /// To get the current monitor value result ids in a dictionary (most recent)
        /// The key is the domain grid object. 
        /// The value is the id for monitor value(on connection state changes)
        /// The value is the id for monitor value result(on monitor job results)
        /// </summary>
        /// <returns>
        /// A dictionary of default result ids if the monitor values are invalid.<br/>
        /// Otherwise a copy of the result ids, or null if none are stored.
        /// </returns>
        public object GetMonitorValueResultIdsDictionary()
        {
            if (this.m_IsInitialized == false)
            {
                return null;
            }

            if (!m_IsMonitorResultValid)
            {
                return m_DefaultMonitorValueResultIdsDictionary;
            }

            if (m_MonitorValueResultIdsDictionary == null)
            {
                return null;
            }

            object result = new Dictionary<IDomainGridObject, long>(m_MonitorValueResultIdsDictionary);
            m_MonitorValueResultIdsDictionary = null;
            return result;
        }

        /// <summary>
        /// To fill the VAT with new contents, e.g. after undo or redo.
        /// </summary>
        internal void ReInitializeVarTable()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return;
            }

            // While undo or redo is being persisted, the table is not refilled. FillVarTable and
            // the notifications check the same state and would do nothing anyway.
            if (Service.UndoState.IsUndoRedoInPersistenceActive)
            {
                return;
            }

            if (Table == null)
            {
                return;
            }

            // flag to indicate monitoring (nees to be restarted if was active)
            bool monitoringWasActive = false;
            // check if monitoring is active
            if (1L == IsMonitorRunning())
            {
                // Results are invalidated and the host is notified before refilling, so the host
                // never pairs old values with the new rows.
                monitoringWasActive = true;
                // we need to clear the monitor results since they now refer to an invalid address (list)
                m_IsMonitorResultValid = false;
                m_IsMonitorResultAvailable = false;
                SendResultAvailableNotificationCommand();
            }
            // restart the monitor with last addresses
            if (m_MonitorAddresses != null)
            {
                // The stored addresses are copied and the field is cleared before refilling,
                // because FillVarTable stores the list it receives and may remove its last empty
                // entry.
                IList<string> tmpAddresses = new List<string>(m_MonitorAddresses);
                m_MonitorAddresses = null;
                FillVarTable(tmpAddresses, m_TriggerName);
            }
            else if (m_MonitorAddressesInitialDictionary != null)
            {
                Dictionary<IDomainGridObject, object> tmpAddresses = new Dictionary<IDomainGridObject, object>(m_MonitorAddressesInitialDictionary);
                m_MonitorAddressesInitialDictionary = null;
                FillVarTable(tmpAddresses, m_TriggerName);
            }
            // if a monitor was active, restart it
            if (monitoringWasActive)
            {
                // Only an active monitor gets fresh initial results. Otherwise the host keeps the
                // invalid state until monitoring starts.
                SendInitialResultsIfNecessary();
            }
        }
        #endregion


        /// <summary>
        /// * Make a copy of a VarTableView.
        /// </summary>
        /// <param name="workingContext">The working context for the copy of the VarTableView.</param>
        /// <returns>A copy of the VarTableView instance.</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            IDlc copy = new VarTableViewExternal();
            copy.Attach(workingContext);
            return copy;
        }



        /// <summary>
        /// Checker if commands are allow to dislay.
        /// </summary>
        /// <param name="CommandID">The ID of calling command.</param>
        /// <param name="updateUI">A instance of processing command.</param>
        /// <returns>True if command is allowed otherwise false.</returns>
        public override object CanDisplayCommand(string CommandID, ICommandUIUpdate updateUI)
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return false;
            }
            if (CommandID == null)
            {
                return false;
            }
            if (updateUI == null)
            {
                return false;
            }


            switch (CommandID)
            {
                // First check in which editor the command needs to be checked.
                case "InterfaceEditor.Monitor":
                case "TagEditor.Monitor":
                case "XREF.Monitor":
                    {
                        if (Table != null && MonitorCyclicIsActive)
                        {
                            updateUI.Checked = true;
                        }
                        else
                        {
                            updateUI.Checked = false;
                        }
                        return CanMonitor();
                    }
                case "InterfaceEditor.ModifyNow":
                case "TagEditor.ModifyNow":
                case "XREF.ModifyNow":
                    {
                        return CanModifyNow();
                    }
                default:
                    return false;
            }
        }




        /// <summary>
        /// Change the area of var table
        /// </summary>
        /// <param name="sStartRow">Start row number to monitor</param>
        /// <param name="sEndRow">End row number to monitor</param>
        /// <returns>0 succeeded</returns>
        public override long SetClientArea(string sStartRow, string sEndRow)
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return 0L;
            }

            // Any change of the visible area makes stored results invalid until the next job
            // result.
            m_IsMonitorResultValid = false;
            // Convert.ToInt32 turns a null string into 0 and throws on text that is not a number.
            int startRow = Convert.ToInt32(sStartRow);
            int endRow = Convert.ToInt32(sEndRow);
            if (Table != null)
            {
                ((IVarTableLayout)Table).SetClientArea(startRow, endRow);
            }
            return 0L;
        }




        /// <summary>
        /// Overwrite OnConnectionStateChangeOnline event handler of VarTableView
        /// </summary>
        /// <param name="resultObject">Connection state change result object</param>
        /// <param name="resultArgs">Connection state change result arguments retrieved from result object </param>
        public override void OnConnectionStateChangeOnline(object resultObject, DeviceResultArgs resultArgs)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }
            base.OnConnectionStateChangeOnline(resultObject, resultArgs);
        }




        /// <summary>
        /// * Overwrite OnConnectionStateChangeOffline event handler of VarTableView
        /// </summary>
        /// <param name="resultObject">Connection state change result object</param>
        /// <param name="resultArgs">Connection state change result arguments retrieved from result object </param>
        public override void OnConnectionStateChangeOffline(object resultObject, DeviceResultArgs resultArgs)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }
            base.OnConnectionStateChangeOffline(resultObject, resultArgs);
            this.m_IsMonitorResultValid = false;
            // clear monitor switch
            MonitorCyclicIsActive = false;
            // clear the mon column
            GridActionHandler.InvokeAction("HideMonitorColumnOnMonitorJobRemoved");
            // set monitor button
            EnableMonitorButton();
            // clear var table
            ClearVarTableView();
        }




        /// <summary>
        /// *Overwrite ClearVarTableView event handler of VarTableView.
        /// Clears all internal monitor lists unless the view is detaching.
        /// </summary>
        public override void ClearVarTableView()
        {
            // While detaching, the internal lists are kept, because Dispose calls this method too.
            if (Detaching)
            {
                return;
            }
            CleanInteralLists();
        }




        /// <summary>
        /// * Overwrite CanMonitor of VarTableView.
        /// </summary>
        /// <returns>true if monitor can be done</returns>
        public override bool CanMonitor()
        {
            if (MonitorEnabled == false)
            {
                return false;
            }
            if (Table != null)
            {
                // Monitoring is allowed only when no monitor job is half installed or half
                // removed.
                if (!Table.AllMonitorJobsInstalled() || !Table.AllMonitorJobsRemoved())
                {
                    return false;
                }
            }

            if (m_Parent != null)
            {
                // Without a parent, and for objects from a reference project, monitoring is not
                // offered.
                return !ProjectStateHelper.IsFromReferenceProject(m_Parent);
            }

            return false;
        }




        /// <summary>
        /// *overwrite StartMonitorJobs of VarTableView.
        /// </summary>
        /// <returns>0 succeeded, otherwise 1</returns>
        public override long StartMonitorJobs()
        {
            if (Table == null)
            {
                return 1L;
            }

            // Starting is refused while the monitor optimization level is changing.
            if (Table.IsMonOptLevelChangeInProgress)
            {
                return 1L;
            }

            if (!MonitorCyclicIsActive)
            {
                StartMonitorJob = true;
                if (!ReadyForMonitor)
                {
                    // If the devices still have to connect, monitoring is not started here.
                    // StartMonitorJob stays set so it can start once the devices are ready.
                    if (ConnectVatDevicesForMonitor())
                    {
                        // Check if Monitor can be performed
                        // Disable Monitor Button.
                        // Monitor will be activated again once "IsMonitorResultAvailable" notification is sent.
                        if (Table.VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
                        {
                            DisableMonitorButton();
                        }
                        StartMonitorJob = true;
                        return 0L;
                    }
                    else if (!ReadyForMonitor)
                    {
                        return 0L;
                    }
                }
                // Check if Monitor can be performed
                // Disable Monitor Button.
                // Monitor will be activated again once "IsMonitorResultAvailable" notification is sent.
                if (Table.VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
                {
                    DisableMonitorButton();
                }
                // Initial results go out before the jobs start, so rows have a status before the
                // first job result.
                SendInitialResultsIfNecessary();
                MonitorCyclicIsActive = true;

                ((IVarTable)Table).StartJobs(VatJob.Monitor, MonitorWaitTime);
            }
            return 0L;
        }




        /// <summary>
        /// *Overwrite StopMonitorJobs of VarTableView.<br/>
        /// </summary>
        /// <returns>0 if the monitor was running and has been stopped, otherwise 1.</returns>
        public override long StopMonitorJobs()
        {
            // block calls if this VarTableView is currently closing
            if (this.m_IsInitialized == false)
            {
                return 1L;
            }
            // define the var table
            if (Table == null)
            {
                return 1L;
            }

            if (Table.IsMonOptLevelChangeInProgress)
            {
                return 1L;
            }

            // if the monitor is not running, stop monitor job is not needed.
            if (1L == IsMonitorRunning())
            {
                // Check if monitor results can be obtained.
                // Disable Monitor Button.
                // Monitor will be activated again once "IsMonitorResultAvailable" notification is sent.

                if (Table.VarLineCollection.Count > 0 && Table.CurrentTopRow != Table.CurrentBottomRow && Table.ContainsLinesToMonitor)
                {
                    DisableMonitorButton();
                }

                // when cyclically jobs are activated, monitor values are not available.
                this.m_IsMonitorResultAvailable = false;
                // only if no OnBeginCommandEvent was called we can stop the update in any case
                // otherwise we need to continue the monitoring
                if (1L != IsBetweenCommandBeginAndEndEvent())
                {
                    // Between SetCommandBeginEvent and SetCommandEndEvent the cyclic flag stays
                    // set, so monitoring resumes after the command. The monitor column stays
                    // visible in that case.
                    MonitorCyclicIsActive = false;
                }

                base.StopMonitorJobs();
                if (!MonitorCyclicIsActive)
                {
                    // clear the mon column
                    GridActionHandler.InvokeAction("HideMonitorColumnOnMonitorJobRemoved");
                }

                return 0L;
            }

            return 1L;
        }




        /// <summary>
        /// * Overwrite OnMonitorJobResult of VarTableView
        /// </summary>
        /// <param name="job">VAT job which indicates monitor job or others.</param>
        /// <param name="varJobResultArgs">includes job result with its argument values retrieved from job</param>
        public override void OnMonitorJobResult(VarMonitorJob job, JobResultArgs varJobResultArgs)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }
            if (job == null)
            {
                return;
            }
            if (Table == null)
            {
                return;
            }

            // call method in base class
            base.OnMonitorJobResult(job, varJobResultArgs);

            // event standard processings
            JobResult result = varJobResultArgs.Result;
            switch (result)
            {
                case JobResult.OkChg:
                    // first check if cyclic jobs or single shot mode is active 
                    if (!MonitorCyclicIsActive)
                    {
                        return;
                    }

                    // A result with no changes leaves the previous values and flags untouched.
                    if (varJobResultArgs.Changes > 0)
                    {
                        IList<string> monitorValues = new List<string>(Table.VarLineCollection.Count);
                        if (monitorValues == null)
                        {
                            return;
                        }
                        IList<long> monitorValueResultIds = new List<long>(Table.VarLineCollection.Count);
                        if (monitorValueResultIds == null)
                        {
                            return;
                        }
                        Dictionary<IDomainGridObject, object> monitorValuesDictionary = new Dictionary<IDomainGridObject, object>();
                        if (monitorValuesDictionary == null)
                        {
                            return;
                        }
                        Dictionary<IDomainGridObject, long> monitorValueResultIdsDictionary = new Dictionary<IDomainGridObject, long>();
                        if (monitorValueResultIdsDictionary == null)
                        {
                            return;
                        }
                        // watch for single shot jobs or for once jobs
                        if (job.SingleShot ||
                            job.Trigger == Table.GetTriggerByName(PreDefinedTrigger.VarAccess.ToString()))
                        {
                            // single shot job
                            // monitor values are invalid after single shot job
                            int varLinesCount = Table.VarLineCollection.Count;
                            for (int i = 0; i < varLinesCount; i++)
                            {
                                long eventId = 0L;
                                VarLine varLine = ((IVarTable)Table).VarLineCollection[i] as VarLine;
                                if (varLine != null)
                                {
                                    if (!varLine.IsDeleting)
                                    {
                                        if (!varLine.IsDisposed)
                                        {
                                            varLine.MonitorValueChanged = true;
                                            VarValue monitorValue = (VarValue)varLine.MonitorValue;
                                            string strMonitorValue = monitorValue.GetMonitorValueDisplayString();
                                            varLine.VarLineView.DetermineMonitorAttributes(varJobResultArgs.Result, true, out eventId);
                                            monitorValues.Add(strMonitorValue);
                                            monitorValueResultIds.Add(eventId);
                                            if (varLine.DomGridObj != null)
                                            {
                                                // A grid object bound to several lines keeps the
                                                // values of the first line. The lists still get one
                                                // entry per line, so they can be longer than the
                                                // dictionaries.
                                                if (!monitorValuesDictionary.ContainsKey(varLine.DomGridObj))
                                                {
                                                    monitorValuesDictionary.Add(varLine.DomGridObj, strMonitorValue);
                                                    monitorValueResultIdsDictionary.Add(varLine.DomGridObj, eventId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // inform consumer about monitoring values
                            m_MonitorValues = monitorValues;
                            m_MonitorValueResultIds = monitorValueResultIds;
                            m_MonitorValuesDictionary = monitorValuesDictionary;
                            m_MonitorValueResultIdsDictionary = monitorValueResultIdsDictionary;
                            m_IsMonitorResultValid = true;
                            m_IsMonitorResultAvailable = true;
                            SendResultAvailableNotificationCommand();
                            // if lines with 'monitorSingleShot' are available monitor them after a little time after the lines above were monitored.
                            if (m_MonitorSingleShotVarLines != null && m_MonitorSingleShotVarLines.Count > 0)
                            {
                                ISynchronizedSingleshotTimer monitorSingleShotTimer = Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                                monitorSingleShotTimer.Tick += TimerEventProcessorMonitorSingleShot;
                                // Lines monitored single shot are read again about 1000 ms after
                                // this result has been published.
                                monitorSingleShotTimer.Start(1000);
                            }

                        }
                        else
                        {
                            // the trigger is cyclic 
                            // job mode could be possible:
                            // Once, Cyclic but not single shot 
                            if (ExecutionMode.Once == job.VarJobExecutionMode)
                            {
                                int varLinesCount = Table.VarLineCollection.Count;
                                for (int i = 0; i < varLinesCount; i++)
                                {
                                    long eventId = 0L;
                                    VarLine varLine = ((IVarTable)Table).VarLineCollection[i] as VarLine;
                                    if (varLine != null)
                                    {
                                        if (!varLine.IsDeleting)
                                        {
                                            if (!varLine.IsDisposed)
                                            {
                                                varLine.MonitorValueChanged = true;
                                                VarValue monitorValue = (VarValue)varLine.MonitorValue;
                                                string monitorValueStr = monitorValue.GetMonitorValueDisplayString();
                                                varLine.VarLineView.DetermineMonitorAttributes(varJobResultArgs.Result, false, out eventId);
                                                // The forced-state id replaces the id from
                                                // DetermineMonitorAttributes only when the address
                                                // is forced and no force value of this line is in a
                                                // job. A forced line whose force value is in a job
                                                // keeps the normal id.
                                                if (varLine.Address.CanUseInOnlineJobs && varLine.Address.IsForced)
                                                {
                                                    if (varLine.ForceValue == null || (varLine.ForceValue != null && !varLine.ForceValue.IsInJob))
                                                    {
                                                        IList<OperandRange> forceTisOperandRanges = varLine.Address.ForceTisOperandRanges;
                                                        OperandRange indexOperandRange = varLine.Address.Range;
                                                        DebugValueJobFlags forceDebugValueFlags = varLine.Address.MaxForceDebugValueFlags;
                                                        // The branches are tried in order and the first
                                                        // match wins. An operand range in the force list
                                                        // with the free-field flag set always ends here,
                                                        // even though the next branch also tests that flag.
                                                        if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)
                                                             && (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0)
                                                        {
                                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                            {
                                                                eventId = 17023; // VE_CFU_INP_FREPQ
                                                            }
                                                            else
                                                            {
                                                                eventId = 17028; // VE_CFU_INQ_FREPQ
                                                            }
                                                        }
                                                        else if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)
                                                             && ((forceDebugValueFlags & DebugValueJobFlags.CaCtSet) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtClr) != 0
                                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtTri) != 0
                                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtForce) == 0 && forceDebugValueFlags != 0))
                                                        {
                                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                            {
                                                                if (varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice)
                                                                {
                                                                    eventId = 17021; // VE_CFU_INP_FRE_P
                                                                }
                                                                else
                                                                {
                                                                    eventId = 17022; // VE_CFU_IND_FRE_D
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice)
                                                                {
                                                                    eventId = 17026; // VE_CFU_INQ_FRE_P
                                                                }
                                                                else
                                                                {
                                                                    eventId = 17027; // VE_CFU_INQ_FRE_D
                                                                }
                                                            }
                                                        }
                                                        else if (indexOperandRange == OperandRange.PAR1 || indexOperandRange == OperandRange.PAR2 ||
                                                            (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)))
                                                        {
                                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                            {
                                                                eventId = 17020; // VE_CFU_INP_FRE
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                                            {
                                                                eventId = 17024; // VE_CFU_PER_FRE
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                                            {
                                                                eventId = 17025; // VE_CFU_INQ_FRE
                                                            }
                                                        }
                                                        else if (indexOperandRange == OperandRange.CPU_BATTERY ||
                                                            indexOperandRange == OperandRange.CPU_BATTERY_TIME)
                                                        {
                                                            // Battery ranges get the device-specific ids only on
                                                            // a plus device with a matching flag. Otherwise the
                                                            // id depends on the mark alone.
                                                            if ((varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice) &&
                                                                 ((forceDebugValueFlags & DebugValueJobFlags.CaCtSet) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtClr) != 0
                                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtTri) != 0
                                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtForce) == 0 && forceDebugValueFlags != 0))
                                                            {
                                                                if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                {
                                                                    eventId = 17021; // VE_CFU_INP_FRE_P
                                                                }
                                                                else
                                                                {
                                                                    eventId = 17026; // VE_CFU_INQ_FRE_P
                                                                }
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                            {
                                                                eventId = 17029; // VE_CFU_CPU_BAT_FIN
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                                            {
                                                                eventId = 17030; // VE_CFU_CPU_BAT_FPER
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                                            {
                                                                eventId = 17031; // VE_CFU_CPU_BAT_FINQ
                                                            }
                                                        }
                                                        else if (indexOperandRange == OperandRange.TIMERS)
                                                        {
                                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                            {
                                                                eventId = 17020; // VE_CFU_INP_FRE
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                                            {
                                                                eventId = 17020; // VE_CFU_INP_FRE
                                                            }
                                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                                            {
                                                                eventId = 17025; // VE_CFU_INQ_FRE
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A forced address without a matching force range
                                                        // falls back to 17020.
                                                        eventId = 17020; // VE_CFU_INP_FRE
                                                    }
                                                }

                                                monitorValues.Add(monitorValueStr);
                                                monitorValueResultIds.Add(eventId);
                                                if (varLine.DomGridObj != null)
                                                {
                                                    if (!monitorValuesDictionary.ContainsKey(varLine.DomGridObj))
                                                    {
                                                        monitorValuesDictionary.Add(varLine.DomGridObj, monitorValueStr);
                                                        monitorValueResultIdsDictionary.Add(varLine.DomGridObj, eventId);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // inform consumer about monitoring values
                                m_MonitorValues = monitorValues;
                                m_MonitorValueResultIds = monitorValueResultIds;
                                m_MonitorValuesDictionary = monitorValuesDictionary;
                                m_MonitorValueResultIdsDictionary = monitorValueResultIdsDictionary;
                                m_IsMonitorResultValid = true;
                                m_IsMonitorResultAvailable = true;
                                SendResultAvailableNotificationCommand();
                                // if lines with 'monitorOnce' are available monitor them after a little time after the lines above were monitored.
                                if (m_MonitorOnceVarLines != null && m_MonitorOnceVarLines.Count > 0)
                                {
                                    ISynchronizedSingleshotTimer monitorOnceTimer = Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                                    monitorOnceTimer.Tick += TimerEventProcessorMonitorOnce;
                                    monitorOnceTimer.Start(1000);
                                }
                                else
                                {
                                    EnableMonitorButton();
                                }
                            }
                            else // monitor watch list
                            {
                                int varLinesCount = Table.VarLineCollection.Count;
                                for (int i = 0; i < varLinesCount; i++)
                                {
                                    long eventId = 0L;
                                    VarLine varLine = ((IVarTable)Table).VarLineCollection[i] as VarLine;
                                    if (varLine != null)
                                    {
                                        if (varLine.IsDeleting == false)
                                        {
                                            if (varLine.IsDisposed == false)
                                            {
                                                IVarValueInternal monitorValue = varLine.MonitorValue;
                                                // Unlike the once path, the watch-list path skips
                                                // lines that have no monitor value. Such rows are
                                                // missing from the lists, so list positions can
                                                // differ from line positions.
                                                if (monitorValue != null)
                                                {
                                                    string monitorValueString = monitorValue.GetMonitorValueDisplayString();
                                                    varLine.VarLineView.DetermineMonitorAttributes(varJobResultArgs.Result, false, out eventId);
                                                    if (varLine.Address.CanUseInOnlineJobs && varLine.Address.IsForced)
                                                    {
                                                        if (varLine.ForceValue == null || (varLine.ForceValue != null && !varLine.ForceValue.IsInJob))
                                                        {
                                                            IList<OperandRange> forceTisOperandRanges = varLine.Address.ForceTisOperandRanges;
                                                            OperandRange indexOperandRange = varLine.Address.Range;
                                                            DebugValueJobFlags forceDebugValueFlags = varLine.Address.MaxForceDebugValueFlags;
                                                            if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)
                                                                 && (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0)
                                                            {
                                                                if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                {
                                                                    eventId = 17023; // VE_CFU_INP_FREPQ
                                                                }
                                                                else
                                                                {
                                                                    eventId = 17028; // VE_CFU_INQ_FREPQ
                                                                }
                                                            }
                                                            else if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)
                                                                 && ((forceDebugValueFlags & DebugValueJobFlags.CaCtSet) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtClr) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtTri) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtForce) == 0 && forceDebugValueFlags != 0))
                                                            {
                                                                if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                {
                                                                    if (varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice)
                                                                    {
                                                                        eventId = 17021; // VE_CFU_INP_FRE_P
                                                                    }
                                                                    else
                                                                    {
                                                                        eventId = 17022; // VE_CFU_IND_FRE_D
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice)
                                                                    {
                                                                        eventId = 17026; // VE_CFU_INQ_FRE_P
                                                                    }
                                                                    else
                                                                    {
                                                                        eventId = 17027; // VE_CFU_INQ_FRE_D
                                                                    }
                                                                }
                                                            }
                                                            else if (indexOperandRange == OperandRange.PAR1 || indexOperandRange == OperandRange.PAR2 ||
                                                               (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)))
                                                            {
                                                                if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                {
                                                                    eventId = 17020; // VE_CFU_INP_FRE
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                                                {
                                                                    eventId = 17024; // VE_CFU_PER_FRE
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                                                {
                                                                    eventId = 17025; // VE_CFU_INQ_FRE
                                                                }
                                                            }
                                                            else if (indexOperandRange == OperandRange.CPU_BATTERY ||
                                                                indexOperandRange == OperandRange.CPU_BATTERY_TIME)
                                                            {
                                                                if ((varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice) &&
                                                                    ((forceDebugValueFlags & DebugValueJobFlags.CaCtSet) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtClr) != 0 ||
                                                                     (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtTri) != 0 ||
                                                                     (forceDebugValueFlags & DebugValueJobFlags.CaCtForce) == 0 && forceDebugValueFlags != 0))
                                                                {
                                                                    if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                    {
                                                                        eventId = 17021; // VE_CFU_INP_FRE_P
                                                                    }
                                                                    else
                                                                    {
                                                                        eventId = 17026; // VE_CFU_INQ_FRE_P
                                                                    }
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                {
                                                                    eventId = 17029; // VE_CFU_CPU_BAT_FIN
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                                                {
                                                                    eventId = 17030; // VE_CFU_CPU_BAT_FPER
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                                                {
                                                                    eventId = 17031; // VE_CFU_CPU_BAT_FINQ
                                                                }
                                                            }
                                                            else if (indexOperandRange == OperandRange.TIMERS)
                                                            {
                                                                if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                                {
                                                                    eventId = 17020; // VE_CFU_INP_FRE
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                                                {
                                                                    eventId = 17020; // VE_CFU_INP_FRE
                                                                }
                                                                else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                                                {
                                                                    eventId = 17025; // VE_CFU_INQ_FRE
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            eventId = 17020; // VE_CFU_INP_FRE
                                                        }
                                                    }

                                                    monitorValues.Add(monitorValueString);
                                                    monitorValueResultIds.Add(eventId);
                                                    if (varLine.DomGridObj != null)
                                                    {
                                                        if (!monitorValuesDictionary.ContainsKey(varLine.DomGridObj))
                                                        {
                                                            monitorValuesDictionary.Add(varLine.DomGridObj, monitorValueString);
                                                            monitorValueResultIdsDictionary.Add(varLine.DomGridObj, eventId);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                m_MonitorValues = monitorValues;
                                m_MonitorValueResultIds = monitorValueResultIds;
                                m_MonitorValuesDictionary = monitorValuesDictionary;
                                m_MonitorValueResultIdsDictionary = monitorValueResultIdsDictionary;
                                m_IsMonitorResultValid = true;
                                m_IsMonitorResultAvailable = true;
                                SendResultAvailableNotificationCommand();
                            }
                        }
                    }
                    break;
                case JobResult.Terminated:
                    // to make the row text field editable again.
                    if (job.Trigger.Name != PreDefinedTrigger.VarAccess.ToString())
                        // because varAccess is no cyclic job. And trigger null pointer exception will happen..          
                        EnableMonitorButton();

                    break;
                case JobResult.Stopped:
                    break;
                case JobResult.Failed:
                    // jobs on devices which are connected pending generate 'failed' jobs
                    break;
                case JobResult.JobRemoved:
                    if (job.IsJobRemoved)
                    {
                        List<string> monitorValues = new List<string>(Table.VarLineCollection.Count);
                        if (monitorValues == null)
                        {
                            return;
                        }
                        List<long> monitorValueResultIds = new List<long>(Table.VarLineCollection.Count);
                        if (monitorValueResultIds == null)
                        {
                            return;
                        }
                        Dictionary<IDomainGridObject, object> monitorValuesDictionary = new Dictionary<IDomainGridObject, object>();
                        if (monitorValuesDictionary == null)
                        {
                            return;
                        }
                        Dictionary<IDomainGridObject, long> monitorValueResultIdsDictionary = new Dictionary<IDomainGridObject, long>();
                        if (monitorValueResultIdsDictionary == null)
                        {
                            return;
                        }

                        // Update the monitor value since job is removed.
                        int varLinesCount = Table.VarLineCollection.Count;
                        for (int i = 0; i < varLinesCount; i++)
                        {
                            long eventId = 0L;
                            VarLine varLine = ((IVarTable)Table).VarLineCollection[i] as VarLine;
                            if (varLine != null)
                            {
                                if (varLine.IsDeleting == false)
                                {
                                    if (varLine.IsDisposed == false)
                                    {
                                        // Every row gets an empty value and the job-removed id, so
                                        // the host clears its monitor column.
                                        varLine.VarLineView.DetermineMonitorAttributes(JobResult.JobRemoved, false, out eventId);
                                        monitorValues.Add(string.Empty);
                                        monitorValueResultIds.Add(eventId);

                                        if (varLine.DomGridObj != null)
                                        {
                                            if (monitorValuesDictionary.ContainsKey(varLine.DomGridObj) == false)
                                            {
                                                monitorValuesDictionary.Add(varLine.DomGridObj, string.Empty);
                                                monitorValueResultIdsDictionary.Add(varLine.DomGridObj, eventId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        m_MonitorValues = monitorValues;
                        m_MonitorValueResultIds = monitorValueResultIds;
                        m_MonitorValuesDictionary = monitorValuesDictionary;
                        m_MonitorValueResultIdsDictionary = monitorValueResultIdsDictionary;
                        // The notification is sent while the results are still marked valid.
                        // Validity is cleared only afterwards, so later reads get the empty
                        // defaults.
                        SendResultAvailableNotificationCommand();

                        // clear switch
                        m_IsMonitorResultValid = false;
                        // clear the mon column
                        if (!MonitorCyclicIsActive)
                        {
                            GridActionHandler.InvokeAction("HideMonitorColumnOnMonitorJobRemoved");
                        }
                        EnableMonitorButton();
                    }
                    break;
                default:
                    break;
            }
        }




        #region ExternalClientAPI
        /// <summary>
        /// Not used for external var tables.
        /// </summary>
        public override void UpdateMonitorValueAllVisibleLines()
        {
        }

        /// <summary>
        /// This method returns the forcing address of an object that is being forced.
        /// </summary>
        /// <param name="domainGridObject">A IDomainGridObject instance containing symbolic or absolute address.</param>
        /// <returns>The forcing address of the object 'domainGridObject', if 'domainGridObject' is null or not part of the Vat, <br/>
        /// the function initializes the forcing address with the empty string.
        /// </returns>
        public override object GetForcingAddresses(object domainGridObject)
        {
            string retVal = String.Empty;
            if (domainGridObject == null)
            {
                return retVal;
            }
            IDomainGridObject gridObject = domainGridObject as IDomainGridObject;
            if (gridObject == null)
            {
                return retVal;
            }
            IVarLine varLine = FindVarLineForDomainGridObject(gridObject);
            if (varLine == null)
            {
                return retVal;
            }
            retVal = ((VarAddress)varLine.Address).ForcingAddresses;
            // Remove the "%" in the forcing address string
            retVal = retVal.Replace('%', ' ');
            return retVal;
        }

        /// <summary>
        /// This method returns the force value of an object that is being forced.
        /// </summary>
        /// <param name="domainGridObject">A IDomainGridObject instance containing symbolic or absolute address.</param>
        /// <returns>The force value of the object 'domainGridObject', if 'domainGridObject' is null or not part of the Vat, <br/>
        /// the function initializes the forcing value with the empty string.
        /// </returns>
        public override object GetForceValue(object domainGridObject)
        {
            string retVal = String.Empty;
            if (domainGridObject == null)
            {
                return retVal;
            }
            IDomainGridObject gridObject = domainGridObject as IDomainGridObject;
            if (gridObject == null)
            {
                return retVal;
            }
            IVarLine varLine = FindVarLineForDomainGridObject(gridObject);
            if (varLine == null)
            {
                return retVal;
            }
            retVal = ((VarAddress)varLine.Address).ForcingValue;
            // Remove the "%" in the forcing value string
            retVal = retVal.Replace('%', ' ');
            return retVal;
        }



        /// <summary>
        /// This method returns the address or tagname for an IDomainGridobject.
        /// It returns the Address, if the address is not empty, otherwise, it returns the Tag.
        /// If the address and the tag are empty, it retuns an empty string.
        /// </summary>
        /// <param name="domainGridObject">A IDomainGridObject instance containing symbolic or absolute address.</param>
        /// <returns>The address or tag name of the object 'domainGridObject', if 'domainGridObject' is null or not part of the Vat, <br/>
        /// the function returns the empty string.
        /// </returns>
        public override object GetAddressOrTagName(object domainGridObject)
        {
            string retVal = String.Empty;
            if (domainGridObject == null)
            {
                return retVal;
            }
            IDomainGridObject gridObject = domainGridObject as IDomainGridObject;
            if (gridObject == null)
            {
                return retVal;
            }
            IVarLine varLine = FindVarLineForDomainGridObject(gridObject);
            if (varLine == null)
            {
                return retVal;
            }

            // The absolute address is preferred, and the symbol is returned only when no address
            // is set.
            string OperandString = varLine.Address.Address;

            // Return absolute address if the debug target is there. Otherwise, the symbol address.
            if (string.IsNullOrEmpty(OperandString))
            {
                OperandString = varLine.Address.Symbol;
            }

            return OperandString;
        }




        /// <summary>
        /// Method which service calls, if the monitor results of DEBUG_MARK job are available.
        /// </summary>
        /// <param name="sender">The object describing the event "DEBUG_MARK".</param>
        /// <param name="resultArgs">Contains job result object and result code object</param>
        public override void OnDebugMarkJobChange(Object sender, JobResultArgs resultArgs)
        {
            List<string> valueBoolField = new List<string>(Table.VarLineCollection.Count);
            List<long> valueResults = new List<long>(Table.VarLineCollection.Count);
            Dictionary<IDomainGridObject, object> valueBoolFieldDictionary = new Dictionary<IDomainGridObject, object>();
            Dictionary<IDomainGridObject, long> valueResultsDictionary = new Dictionary<IDomainGridObject, long>();
            int varLinesCount = Table.VarLineCollection.Count;
            for (int i = 0; i < varLinesCount; i++)
            {
                long eventId = 0L;
                VarLine varLine = ((IVarTable)Table).VarLineCollection[i] as VarLine;
                if (varLine != null)
                {
                    if (varLine.IsDeleting == false)
                    {
                        if (varLine.IsDisposed == false)
                        {
                            IVarValueInternal boolValue = varLine.MonitorValue;
                            if (boolValue != null)
                            {
                                string monitorValueString = boolValue.GetMonitorValueDisplayString();
                                // Debug-mark results are always treated as OkChg when the row
                                // attributes are computed.
                                varLine.VarLineView.DetermineMonitorAttributes(JobResult.OkChg, false, out eventId);
                                if (varLine.Address.CanUseInOnlineJobs && varLine.Address.IsForced)
                                {
                                    if (varLine.ForceValue == null || (varLine.ForceValue != null && !varLine.ForceValue.IsInJob))
                                    {
                                        IList<OperandRange> forceTisOperandRanges = varLine.Address.ForceTisOperandRanges;
                                        OperandRange indexOperandRange = varLine.Address.Range;
                                        DebugValueJobFlags forceDebugValueFlags = varLine.Address.MaxForceDebugValueFlags;
                                        if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)
                                             && (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0)
                                        {
                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                            {
                                                eventId = 17023; // VE_CFU_INP_FREPQ
                                            }
                                            else
                                            {
                                                eventId = 17028; // VE_CFU_INQ_FREPQ
                                            }
                                        }
                                        else if (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)
                                             && ((forceDebugValueFlags & DebugValueJobFlags.CaCtSet) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtClr) != 0
                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtTri) != 0
                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtForce) == 0 && forceDebugValueFlags != 0))
                                        {
                                            // Like the monitor paths, this branch selects by the
                                            // OnlineInput mark.
                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                            {
                                                if (varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice)
                                                {
                                                    eventId = 17021; // VE_CFU_INP_FRE_P
                                                }
                                                else
                                                {
                                                    eventId = 17022; // VE_CFU_IND_FRE_D
                                                }
                                            }
                                            else
                                            {
                                                if (varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice)
                                                {
                                                    eventId = 17026; // VE_CFU_INQ_FRE_P
                                                }
                                                else
                                                {
                                                    eventId = 17027; // VE_CFU_INQ_FRE_D
                                                }
                                            }
                                        }
                                        else if (indexOperandRange == OperandRange.PAR1 || indexOperandRange == OperandRange.PAR2 ||
                                            (forceTisOperandRanges != null && forceTisOperandRanges.Contains(indexOperandRange)))
                                        {
                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                            {
                                                eventId = 17020; // VE_CFU_INP_FRE
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                            {
                                                eventId = 17024; // VE_CFU_PER_FRE
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                            {
                                                eventId = 17025; // VE_CFU_INQ_FRE
                                            }
                                        }
                                        else if (indexOperandRange == OperandRange.CPU_BATTERY ||
                                            indexOperandRange == OperandRange.CPU_BATTERY_TIME)
                                        {
                                            if ((varLine.Address.VatDevice != null && varLine.Address.VatDevice.IsPlusDevice) &&
                                                 ((forceDebugValueFlags & DebugValueJobFlags.CaCtSet) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtClr) != 0
                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtFreField) != 0 || (forceDebugValueFlags & DebugValueJobFlags.CaCtTri) != 0
                                                || (forceDebugValueFlags & DebugValueJobFlags.CaCtForce) == 0 && forceDebugValueFlags != 0))
                                            {
                                                if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                                {
                                                    eventId = 17021; // VE_CFU_INP_FRE_P
                                                }
                                                else
                                                {
                                                    eventId = 17026; // VE_CFU_INQ_FRE_P
                                                }
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                            {
                                                eventId = 17029; // VE_CFU_CPU_BAT_FIN
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                            {
                                                eventId = 17030; // VE_CFU_CPU_BAT_FPER
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                            {
                                                eventId = 17031; // VE_CFU_CPU_BAT_FINQ
                                            }
                                        }
                                        else if (indexOperandRange == OperandRange.TIMERS)
                                        {
                                            if ((varLine.Address.MaxForceMark & Mark.OnlineInput) > 0)
                                            {
                                                eventId = 17020; // VE_CFU_INP_FRE
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.PlcOutput) > 0)
                                            {
                                                eventId = 17020; // VE_CFU_INP_FRE
                                            }
                                            else if ((varLine.Address.MaxForceMark & Mark.OnlineOutput) > 0)
                                            {
                                                eventId = 17025; // VE_CFU_INQ_FRE
                                            }
                                        }
                                    }
                                    else
                                    {
                                        eventId = 17020; // VE_CFU_INP_FRE
                                    }
                                }

                                valueBoolField.Add(monitorValueString);
                                valueResults.Add(eventId);

                                if (varLine.DomGridObj != null)
                                {
                                    if (valueBoolFieldDictionary.ContainsKey(varLine.DomGridObj) == false)
                                    {
                                        valueBoolFieldDictionary.Add(varLine.DomGridObj, monitorValueString);
                                        valueResultsDictionary.Add(varLine.DomGridObj, eventId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            m_MonitorValues = valueBoolField;
            m_MonitorValueResultIds = valueResults;
            m_MonitorValuesDictionary = valueBoolFieldDictionary;
            m_MonitorValueResultIdsDictionary = valueResultsDictionary;
            m_IsMonitorResultValid = true;
            m_IsMonitorResultAvailable = true;
            SendResultAvailableNotificationCommand();
        }



        /// <summary>
        /// Method will be triggered after an undo or redo was executed.<br/>
        /// The var table is filled again with the last addresses.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event arguments depends on specific object</param>
        public override void OnUndoExecuted(object sender, UndoEventArgs e)
        {
            ReInitializeVarTable();
        }



        /// <summary>
        /// Method will be triggered before an undo or redo is executed. Nothing to do here.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event arguments depends on specific object</param>
        public override void OnUndoExecuting(object sender, UndoEventArgs e)
        {

        }


        /// <summary>
        /// Method will be triggered by OnVarTableDeleted event of VarTable.<br/>
        /// VarTable instance will be disposed from VarTableView which has been added as a event observer To VarTable's OnVarTableDeleted event
        /// </summary>
        /// <param name="sender">This instance should be disposed</param>
        /// <param name="e">Event arguments depends on specific object</param>
        public override void OnVarTableDeleted(object sender, VarTableEventArgs e)
        {
            // we (VAT) must unregister ourself
            SignOutEvents();

            // Events are signed out before the lists and the table are dropped, so no handler runs
            // on a released table.
            CleanInteralLists();
            Table = null;
        }



        /// <summary>
        /// Event handler which is called if mnemonic settings have changed. 
        /// </summary>
        /// <param name="sender">Contains the Settings Key Full Path</param>
        /// <param name="e">Contains Rename args</param>
        public override void OnMnemonicChangedEventHandler(Object sender, SettingChangedEventArgs e)
        {

        }
        #endregion



        #region methods
        /// <summary>
        /// * Create a new VAT 
        /// </summary>
        private void CreateVarTable()
        {
            if (Table == null)
            {
                // This flag is used to suppress the refresh action caused  rowinsterted, rowsdeleted etc.events
                // See handler VarTableView.OnModificationEventHandler()
                this.IsCurrentlyInitialized = true;
                // The table is created as a virtual table without a name, so it is not saved with
                // the project.
                Table = (IVarTableInternal)Service.CreateVirtualVarTable(m_Folder.GetTarget(), string.Empty, string.Empty);
                Table.Open();

                Table.VarTableView = this;
                this.InitView("External", null);
                this.IsCurrentlyInitialized = false;
            }
        }



        /// <summary>
        /// Fill the var table with new line entries.
        /// </summary>
        /// <param name="addresses">list of addresses is the number of var lines</param>
        /// <param name="triggerName">name of trigger</param>
        private void FillVarTable(IList<string> addresses, string triggerName)
        {
            if (Table == null)
            {
                return;
            }
            if (addresses == null || triggerName == null)
            {
                return;
            }
            if (Service.UndoState.IsUndoRedoInPersistenceActive)
            {
                return;
            }

            if (!CheckTriggerName(triggerName))
            {
                triggerName = PreDefinedTrigger.DefaultCyclic.ToString();
            }

            // check, if the last element is empty.
            // this is normal, if the address list comes from a listbox.
            if (String.IsNullOrEmpty(addresses[addresses.Count - 1]))
            {
                // This removes the trailing empty entry from the caller's own list, not from a
                // copy. A list holding just one empty string ends up with a count of zero.
                addresses.RemoveAt(addresses.Count - 1);
            }

            // Lines are only ever appended, never removed, so m_NumberOfVarLines can exceed the
            // current address count. Lines past the addresses are blanked further down.
            if (addresses.Count > m_NumberOfVarLines)
            {
                // calculate the number of entries we have to add.
                // as far as we know, the number of existing entries never decreases.
                int addCount = addresses.Count - m_NumberOfVarLines;
                this.AppendVarLines(addCount);
                m_NumberOfVarLines = ((IVarTable)Table).VarLineCollection.Count;
            }

            m_MonitorAddresses = addresses;
            m_TriggerName = triggerName;
            for (int i = 0; i < m_MonitorAddresses.Count; i++)
            {
                IVarLine varLine = ((IVarTable)Table).VarLineCollection[i];
                if (varLine != null)
                    if (varLine.Address != null)
                        if (varLine.MonitorValue != null)
                        {
                            varLine.Address.SetAddressString(addresses[i]);
                            if (varLine.MonitorValue.Trigger != triggerName)
                            {
                                varLine.MonitorValue.Trigger = triggerName;
                            }
                        }
            }

            // Lines beyond the new address count are kept but given an empty address. For example,
            // with 5 existing lines and 3 addresses, lines 3 and 4 are blanked.
            for (int i = m_MonitorAddresses.Count; i < m_NumberOfVarLines; i++)
            {
                IVarLine varLine = ((IVarTable)Table).VarLineCollection[i];
                if (varLine != null)
                    if (varLine.Address != null)
                        if (varLine.MonitorValue != null)
                        {
                            varLine.Address.SetAddressString(string.Empty);
                            if (varLine.MonitorValue.Trigger != triggerName)
                            {
                                varLine.MonitorValue.Trigger = triggerName;
                            }
                        }
            }

            ((IVarTableLayout)Table).SetClientArea(0, m_MonitorAddresses.Count);
        }



        /// <summary>
        /// Fill the var table with new line entries.
        /// </summary>
        /// <param name="addresses"> Dictionary of <DomainGridObject, symbolic address>. The dictionary lists the domainGridObject for the rows and also the addresses to be monitored (as symbolic address).</param>
        /// <param name="triggerName">name of trigger</param>
        private void FillVarTable(Dictionary<IDomainGridObject, object> addresses, string triggerName)
        {
            if (Table == null)
            {
                return;
            }
            if (addresses == null || triggerName == null)
            {
                return;
            }
            if (Service.UndoState.IsUndoRedoInPersistenceActive)
            {
                return;
            }

            if (!CheckTriggerName(triggerName))
            {
                triggerName = PreDefinedTrigger.DefaultCyclic.ToString();
            }

            if (addresses.Count > m_NumberOfVarLines)
            {
                // calculate the number of entries we have to add.
                // as far as we know, the number of existing entries never decreases.
                int addCount = addresses.Count - m_NumberOfVarLines;
                this.AppendVarLines(addCount);
                m_NumberOfVarLines = ((IVarTable)Table).VarLineCollection.Count;
            }

            // The list is dropped here and recreated below, so an earlier caller's reference is
            // never filled with new grid objects.
            if (m_MonitorAddressesList != null)
            {
                m_MonitorAddressesList.Clear();
                m_MonitorAddressesList = null;
            }

            // Fill the Monitor value and Monitor value result id dictionaries
            // with default values
            if (m_EmptyMonitorValuesDictionary == null)
            {
                m_EmptyMonitorValuesDictionary = new Dictionary<IDomainGridObject, object>();
            }
            else
            {
                m_EmptyMonitorValuesDictionary.Clear();
            }

            if (m_DefaultMonitorValueResultIdsDictionary == null)
            {
                m_DefaultMonitorValueResultIdsDictionary = new Dictionary<IDomainGridObject, long>();
            }
            else
            {
                m_DefaultMonitorValueResultIdsDictionary.Clear();
            }
            if (m_MonitorAddressesList == null)
            {
                m_MonitorAddressesList = new List<IDomainGridObject>();
            }
            else
            {
                m_MonitorAddressesList.Clear();
            }

            m_TriggerName = triggerName;
            // The caller's dictionary is kept by reference. ReInitializeVarTable replays it after
            // undo or redo.
            m_MonitorAddressesInitialDictionary = addresses;
            // clear the var lines
            for (int i = 0; i < m_NumberOfVarLines; i++)
            {
                IVarLine varLine = ((IVarTable)Table).VarLineCollection[i];
                if (varLine != null)
                {
                    if (varLine.Address != null)
                    {
                        varLine.Address.SetAddressString(String.Empty);
                        varLine.Address.SetTagString(String.Empty);
                        ((VarLine)varLine).DomGridObj = null;
                        if (varLine.MonitorValue != null)
                        {
                            if (varLine.MonitorValue.Trigger != triggerName)
                            {
                                varLine.MonitorValue.Trigger = triggerName;
                            }
                        }
                    }
                }
            }
            int addressIndex = 0;
            // fill the lines with the new addresses
            foreach (KeyValuePair<IDomainGridObject, object> pair in addresses)
            {
                // Each dictionary entry maps to the line at the same position in enumeration
                // order. This index stays in range because lines were appended up to at least
                // addresses.Count.
                VarLine varLine = (VarLine)((IVarTable)Table).VarLineCollection[addressIndex++];
                // If the line has no address, only the domain grid objects are set.
                if (varLine != null && varLine.Address != null)
                {
                    // Entries skipped with continue still use up a line index. They get no
                    // DomGridObj and no default entries, so that row stays blank and the later
                    // rows do not shift.
                    IBrowsable browsable = pair.Key as IBrowsable;
                    if (browsable != null && browsable.IsDeleted)
                    {
                        // the IDomainGridObject for the address variable is already deleted.
                        continue;
                    }

                    IStructureItem structureItem = pair.Key as IStructureItem;
                    IBLTag tag = pair.Key as IBLTag;
                    if (tag != null && tag.HasInconsistentData())
                    {
                        continue;
                    }

                    // A structured element with a name path is bound through an ident built
                    // directly from the structure item. Other tags bind by tag, and entries with
                    // no tag bind by the address string in the value.
                    if (IsStructuredTagElementWithNamePath(tag, structureItem))
                    {
                        // manually build VarIdent
                        IIdent varIdent = Table.IdentAccess.CreateIdent(structureItem);
                        varLine.Address.SetIdentWithoutParsing(varIdent);
                    }
                    else if (tag != null)
                    {
                        varLine.Address.SetTag(tag);
                    }
                    else
                    {
                        varLine.Address.SetAddressString((string)pair.Value);
                    }

                    if (varLine.MonitorValue != null)
                    {
                        if (varLine.MonitorValue.Trigger != triggerName)
                        {
                            varLine.MonitorValue.Trigger = triggerName;
                        }
                    }
                }
                varLine.DomGridObj = pair.Key;
                m_MonitorAddressesList.Add(pair.Key);

                // Fill both dictionaries with the default values.
                m_EmptyMonitorValuesDictionary.Add(pair.Key, string.Empty);

                // The default result id separates a valid operand that cannot be used in online
                // jobs (17012) from every other line (17000). Hosts see this before any job result
                // exists.
                if (varLine.Address.IsValid && varLine.Address.Operand != null && varLine.Address.CanUseInOnlineJobs == false)
                {
                    m_DefaultMonitorValueResultIdsDictionary.Add(pair.Key, 17012); // DBG_VEMTR_OAORDERR 0x4104
                }
                else
                {
                    m_DefaultMonitorValueResultIdsDictionary.Add(pair.Key, 17000L);
                }
            }

            ((IVarTableLayout)Table).SetClientArea(0, m_MonitorAddressesList.Count);
        }

        private static bool IsStructuredTagElementWithNamePath(IBLTag tag, IStructureItem structureItem)
        {
            // A structure element is built from its name path only if the tag supports NamePath,
            // the path is not empty and the item has a parent.
            return tag != null
                   && tag.IsAttributeSupported("NamePath")
                       // when BLtag path names are available, we can build VarIdent to access structure element also in extervat
                   && structureItem != null && !string.IsNullOrEmpty(structureItem.GetQuotedNamePath())
                   && structureItem.Parent != null;
        }



        /// <summary>
        /// * Append lines to the table corresponding to the VatTable's lines.
        /// The existing lines never will be overwritten
        /// The lines will only be added until the amount of addresses is reached
        /// </summary>
        /// <param name="numberToCreate">number of lines to create</param>
        private void AppendVarLines(int numberToCreate)
        {
            if (Table != null)
            {
                if (m_EmptyArrayListMonitorValues == null)
                {
                    m_EmptyArrayListMonitorValues = new List<string>();
                }
                if (m_DefaultArrayListMonitorValueResultIds == null)
                {
                    m_DefaultArrayListMonitorValueResultIds = new List<long>();
                }
                for (int i = 0; i < numberToCreate; i++)
                {
                    Table.NewLine();
                    m_EmptyArrayListMonitorValues.Add(string.Empty);
                    // The default lists grow by one entry for each appended line, so their length
                    // always equals the number of lines created, not the number of current
                    // addresses.
                    m_DefaultArrayListMonitorValueResultIds.Add(17000L);
                }
            }
        }



        /// <summary>
        /// Check if the trigger exist.
        /// </summary>
        /// <param name="triggerName">Name of the trigger (possibly) add into the varTable.</param>
        /// <returns> true, if the trigger exists. false otherwise.</returns>
        private bool CheckTriggerName(string triggerName)
        {
            if (string.IsNullOrEmpty(triggerName))
            {
                return false;
            }
            // An unknown trigger counts as missing, and the caller then falls back to the default
            // cyclic trigger.
            if (Table.GetTriggerByName(triggerName) == null)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// This method finds the (first) var line for a property <see cref="VarLine.DomGridObj"/> containing 'gridObject' as a value in VarTable's VarLineCollection.
        /// </summary>
        /// <param name="gridObject">The grid object whose corresponding line should be found in var lines collection.</param>
        /// <returns>The var line whose grid object is 'gridObject'. If no line is found, this functions returns null.</returns>
        private IVarLine FindVarLineForDomainGridObject(IDomainGridObject gridObject)
        {
            IVarLine varLine = null;
            if (gridObject == null)
            {
                return varLine;
            }
            if (Table != null)
            {
                if (Table.VarLineCollection != null)
                {
                    if (((IVarTable)Table).VarLineCollection.Count > 0)
                    {
                        for (int varLineIndex = 0; varLineIndex < ((IVarTable)Table).VarLineCollection.Count; varLineIndex++)
                        {
                            IVarLine currentLine = ((IVarTable)Table).VarLineCollection[varLineIndex];
                            if (currentLine != null)
                            {
                                // <see cref="VarLine.DomGridObj"/> is never null unless VarTableViewExternal is closing.
                                if (((VarLine)currentLine).DomGridObj == gridObject)
                                {
                                    // found
                                    varLine = currentLine;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return varLine;
        }




        /// <summary>
        /// Check if initial Monitor Results are to be send and send it.
        /// </summary>
        private void SendInitialResultsIfNecessary()
        {
            if (Service.UndoState.IsUndoRedoInPersistenceActive)
            {
                return;
            }

            // an initial JobResult.Monitor job result event 
            // indicating communication failure for all var lines
            // so that you don't miss any updates until the first result come in

            Dictionary<IDomainGridObject, object> monitorValuesDictionary = new Dictionary<IDomainGridObject, object>();
            if (monitorValuesDictionary == null)
            {
                return;
            }
            Dictionary<IDomainGridObject, long> monitorValueIdsDictionary = new Dictionary<IDomainGridObject, long>();
            if (monitorValueIdsDictionary == null)
            {
                return;
            }

            foreach (VarLine varLine in ((IVarTable)Table).VarLineCollection)
            {
                long eventId = 17000L;
                // Only lines bound to a grid object are reported, because the dictionaries are
                // keyed by that object.
                if (varLine.DomGridObj != null)
                {
                    IVarAddressInternal varAdress = varLine.Address;

                    // A line with neither an address nor a symbol is reported as inactive (17000).
                    if (String.IsNullOrEmpty(varAdress.Address) && String.IsNullOrEmpty(varAdress.Symbol))
                    {
                        eventId = 17000; // (==VE_CFU_NOT_ACTIVE)
                    }
                    else if (!varLine.CanMonitorAddress())
                    {
                        // A line that cannot be monitored gets an id for the reason IsFitFor
                        // reports, and 17013 for any other reason.
                        switch (varLine.Address.IsFitFor(VatJob.Monitor))
                        {
                            case CounterArgument.AddrOnlyPeriphery:
                                eventId = 17018; // VE_CFU_PERONLY
                                break;
                            case CounterArgument.AddrOnlyTiming:
                                eventId = 17017; // VE_CFU_TIME_ONLY
                                break;
                            case CounterArgument.AddrOnlyProcOutputs:
                                eventId = 17016; // VE_CFU_PAONLY
                                break;
                            default:
                                eventId = 17013; // VE_CVR_NO_...
                                break;
                        }
                    }
                    else if (varAdress.Operand != null && !varAdress.CanUseInOnlineJobs)
                    {
                        eventId = 17012; // (VE_CFU_OAORDERR== DBG_VEMTR_OAORDERR but conflicts also existed with similiar error cases) 
                    }
                    monitorValuesDictionary.Add(varLine.DomGridObj, string.Empty);
                    monitorValueIdsDictionary.Add(varLine.DomGridObj, eventId);
                }
            }

            m_MonitorValuesDictionary = monitorValuesDictionary;
            m_MonitorValueResultIdsDictionary = monitorValueIdsDictionary;
            // Initial results are marked valid and available so the host can show a status for
            // every row right away. The values are empty strings and each row gets an id for its
            // reason.
            m_IsMonitorResultValid = true;
            m_IsMonitorResultAvailable = true;
            SendResultAvailableNotificationCommand();
        }



        /// <summary>
        /// Send notification command to Varaible Browser whether monitor is avilable
        /// </summary>
        private void SendResultAvailableNotificationCommand()
        {
            // No notification is sent while detaching, during undo or redo persistence, or after
            // the editor or frame has gone away.
            if (Detaching) return;
            if (Service.UndoState.IsUndoRedoInPersistenceActive) return;
            if (DomainGrid != null && !TargetEditorDisposed && !ViewFrameAlreadyClosed)
            {
                // send notifications to the browser that something has changed 
                DomainGrid.InvokeAction("IsShowMonitorValuesPossible");
            }
        }



        /// <summary>
        /// Clear all internal data and references which are old and does not usable anymore.
        /// </summary>
        private void CleanInteralLists()
        {
            if (m_MonitorAddresses != null)
            {
                m_MonitorAddresses.Clear();
                m_MonitorAddresses = null;
            }

            if (m_MonitorAddressesInitialDictionary != null)
            {
                m_MonitorAddressesInitialDictionary.Clear();
                m_MonitorAddressesInitialDictionary = null;
            }

            if (m_MonitorAddressesList != null)
            {
                m_MonitorAddressesList.Clear();
                m_MonitorAddressesList = null;
            }

            if (m_MonitorValues != null)
            {
                m_MonitorValues.Clear();
                m_MonitorValues = null;
            }

            if (m_MonitorValueResultIds != null)
            {
                m_MonitorValueResultIds.Clear();
                m_MonitorValueResultIds = null;
            }

            if (m_MonitorValuesDictionary != null)
            {
                m_MonitorValuesDictionary.Clear();
                m_MonitorValuesDictionary = null;
            }

            if (m_MonitorValueResultIdsDictionary != null)
            {
                m_MonitorValueResultIdsDictionary.Clear();
                m_MonitorValueResultIdsDictionary = null;
            }

            if (m_MonitorSingleShotVarLines != null)
            {
                m_MonitorSingleShotVarLines.Clear();
                m_MonitorSingleShotVarLines = null;
            }

            if (m_MonitorOnceVarLines != null)
            {
                m_MonitorOnceVarLines.Clear();
                m_MonitorOnceVarLines = null;
            }

            if (m_EmptyArrayListMonitorValues != null)
            {
                m_EmptyArrayListMonitorValues.Clear();
                m_EmptyArrayListMonitorValues = null;
            }

            if (m_DefaultArrayListMonitorValueResultIds != null)
            {
                m_DefaultArrayListMonitorValueResultIds.Clear();
                m_DefaultArrayListMonitorValueResultIds = null;
            }

            if (m_EmptyMonitorValuesDictionary != null)
            {
                m_EmptyMonitorValuesDictionary.Clear();
                m_EmptyMonitorValuesDictionary = null;
            }

            if (m_DefaultMonitorValueResultIdsDictionary != null)
            {
                m_DefaultMonitorValueResultIdsDictionary.Clear();
                m_DefaultMonitorValueResultIdsDictionary = null;
            }
        }


        #endregion


        #region variation from and to local vat access

        public override DomainGrid DomainGrid
        {
            get
            {
                return m_DomainGrid;
            }
            set
            {
                AssignDomainGrid(value);
            }
        }

        internal virtual void AssignDomainGrid(DomainGrid value)
        {
            // Null is rejected, so a grid once assigned can only be released through Dispose.
            if (value == null) throw new ArgumentNullException("value");
            if (m_DomainGrid == value)
            {
                // already assigned
                return;
            }

            // A view that is bound to a grid cannot be moved to another one. Assigning a second
            // grid throws.
            if (m_DomainGrid != null)
            {
                // When the Vat is in ExtVat mode it can never leave this mode - so VAT is no more
                // usable as soon as VatTypes has been obtained from VatService (-> memory leak)
                throw new VatServiceInvalidOperationException("Assigning another domain grid is not allowed!");
            }

            m_DomainGrid = value;
            if (DomainGrid != null)
            {
                TargetEditorDisposed = false;
                if (DomainGrid.ViewFrame != null)
                {
                    // The handler instance is stored so that Dispose can unsubscribe exactly this
                    // delegate.
                    if (m_ViewFrameClosed == null)
                        m_ViewFrameClosed = new EventHandler(OnViewFrameClosed);
                    ((IFrame)DomainGrid.ViewFrame).Closed += m_ViewFrameClosed;
                }
            }
        }
        #endregion

        #region Init / Cleanup

        /// <summary>
        /// Initialize the var table view and assigns the Var Table.
        /// Moves the VarTable creation into this class.
        /// </summary>
        /// <param name="policy">External or internal</param>
        /// <param name="collContext">The collection context from the domain grid to create new objects.</param>
        internal void InitView(string policy, IDomainGridObjectCollectionContext collContext)
        {
            // SignInEvents must follow InitView, because the domain grid is only available after
            // it.
            InitView(Table.GetTarget(), policy, collContext);

            // only now the domain grid isn't null any more
            SignInEvents();
        }

        /// <summary>
        /// Releases the references of this view and disconnects from the view frame.
        /// </summary>
        /// <param name="cleanManagedResources">True to clean managed resources.</param>
        public override void Dispose(bool cleanManagedResources)
        {
            try
            {
                // IsDisposed is set first so that event handlers running during cleanup return
                // early. The base Dispose always runs, even if cleanup throws.
                IsDisposed = true;
                m_Parent = null;
                m_Folder = null;
                TargetEditorDisposed = true;
                if (DomainGrid != null && DomainGrid.ViewFrame != null && m_ViewFrameClosed != null)
                {
                    ((IFrame)DomainGrid.ViewFrame).Closed -= m_ViewFrameClosed;
                    m_ViewFrameClosed = null;
                }
                m_DomainGrid = null;
                ClearVarTableView();
                m_TriggerName = null;
                m_EventBeginCommandMonitorWasRunning = false;
                // Resetting the line count means a later fill would append lines from zero again.
                m_NumberOfVarLines = 0;
                m_IsMonitorResultValid = false;
                m_IsMonitorResultAvailable = false;
                m_IsInitialized = false;
            }
            finally
            {
                base.Dispose(cleanManagedResources);
            }
        }
        #endregion
    }
}
