/*
 * Adds force handling to the variable table editor. It starts, extends and removes force jobs on
 * the table's device, switches the Forcen and ForceDelete commands on and off, and shows the
 * forced state on the visible rows. Requests arrive through CanDisplayCommand and the public
 * command methods. StartForceJobs either connects the device first or calls Table.StartJobs, and
 * ForceDelete calls Table.StopJobs. Results come back through OnForceJobResult,
 * OnJobLimitationExceeded and the connection state handlers, which refresh rows and raise grid
 * actions by name. Most members return early while Table is null, so GetRootItems, which calls
 * InitView, has to run before they do anything.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    using ApplicationServices.ViewFrameDetour;
    using Businesslogic;
    using Jobs;
    using PLInterface.PLDebug;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Automation.Basics;
    using Automation.CommonServices;
    using Automation.CommonServices.Undo;
    using Automation.DomainServices;
    using Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Model.Debugging;
    using Commands;

    /// <summary>
    /// This is the view extention that handles forcing parts of the table.
    /// To not clutter VarTableView with all the Force stuff. Force is implemented as a table extension.
    /// </summary>
    internal class VarTableViewForceExtension : VarTableViewDomainGridObjectFactory, IVarTableForceView
    {
        #region attributes

        #region private attributes

        /// <summary>
        /// Reference to the associated VarLineCollectionView
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Because of clone which needs always the default value.")]
        private VarLineCollectionView m_VarLineCollectionView = null;

        /// <summary>
        /// Is set to true to indicate that the GoOnline
        /// operation was triggered by a start force job
        /// operation.
        /// </summary>
        private bool m_StartForceJob = false;

        /// <summary>
        /// Is set to true to indicate the first new connection
        /// caused by a start force job operation.
        /// </summary>
        private bool m_NewConnectionInitiatedForce = false;

        /// <summary>
        /// Counts the number of devices with just initiated new connection.
        /// </summary>
        private int m_DevicesOnlineCounterForForce = 0;

        /// <summary>
        /// the flag whether CPU can be forced.
        /// is needed if CPU is disconnected on startup and make an "explicit" online.
        /// </summary>
        private bool m_ReadyForForce = false;

        /// <summary>
        /// Switch for enabling the dynamic command ID IECPL.VATViewer.Forcen.
        /// </summary>
        private bool m_ForceEnabled = false;

        /// <summary>
        /// Switch for enabling the dynamic command Id IECPL.VATViewer.ForceDelete.
        /// </summary>
        private bool m_ForceDeleteEnabled = false;             

        /// <summary>
        /// The line that shows the first address that a job deals with.
        /// </summary>
        private IVarLine m_ForceJobFirstForcedAddressLine;

        /// <summary>
        /// Used as row id when jumping to the first forced address.
        /// </summary>
        private int m_ForceJobFirstForcedAddressLineNum;

        /// <summary>
        /// The kind of force operation that was requested last.
        /// </summary>
        private Action m_ForceAction = Action.None;

        /// <summary>
        /// The line that exceeded the force job limitation.
        /// </summary>
        private IVarLine m_ForceJobLimitationExceededLine;

        /// <summary>
        /// Row id of the line that exceeded the force job limit. It is copied from that line's
        /// LineNum when the ForceJobLimitationExceeded grid action is raised and returned by
        /// GetValueForceJobLimitationExceededRowID. OnDeleteForceJobLimitationExceededLine and
        /// Dispose reset it to 0.
        /// </summary>
        private int m_ForceJobLimitationExceededLineNum;

        /// <summary>
        /// Created lazily by the MergeForcedOperandsAndValuesToForceTableHandling property once
        /// Table exists, and set to null in Dispose.
        /// </summary>
        private MergeForcedOperandsAndValuesToForceTableHandling m_MergeForcedOperandsAndValuesToForceTableHandling;
        #endregion

        #region properties

        /// <summary>
        /// The kind of force operation that was requested last.
        /// </summary>
        internal Action ForceAction
        {
            // Read in OnForceJobResult when a job fails, to choose between the "no forcing" and
            // "no delete forcing" indicators. It is set to Install or Remove just before jobs are
            // started or stopped.
            get
            {
                return m_ForceAction;
            }

            set
            {
                m_ForceAction = value;
            }
        }

        /// <summary>
        /// The handler for merging the force operands and values.
        /// </summary>
        internal MergeForcedOperandsAndValuesToForceTableHandling MergeForcedOperandsAndValuesToForceTableHandling
        {
            get
            {
                // The handler is bound to the table passed at creation, so it is built only once
                // Table is non-null. Until then the property returns null. Once built, the same
                // instance is returned on every access.
                if (m_MergeForcedOperandsAndValuesToForceTableHandling == null && Table != null)
                {
                    m_MergeForcedOperandsAndValuesToForceTableHandling = new MergeForcedOperandsAndValuesToForceTableHandling(Table);
                }

                return m_MergeForcedOperandsAndValuesToForceTableHandling;
            }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Parameterless so that Clone can create a fresh instance and then attach it to a working
        /// context.
        /// </summary>
        public VarTableViewForceExtension() { }
        #endregion
        #endregion

        #region public methods

        /// <summary>
        /// If the preconditions are fulfilled, starts the Force job otherwise stops it.
        /// </summary>
        /// <returns>0 on success, 1 otherwise</returns>
        public long Forcen()
        {
            // Without a table there is nothing to force, so 1 is returned as the failure code.
            if (Table == null)
            {
                return (long)1;
            }

            // All decisions to connect, install or remove force jobs are made in StartForceJobs.
            return StartForceJobs();
        }

        /// <summary>
        /// Mark rows for force with 0.
        /// </summary>
        /// <param name="sCurrentRow">The current row</param>
        /// <returns>0 on success, 1 otherwise</returns>
        public long ForcenToZero(string sCurrentRow)
        {
            if (Table == null)
            {
                return (long)1;
            }

            List<int> lines = new List<int>(1);
            // Convert.ToInt32 throws FormatException for a non-numeric row string and returns 0
            // for null, so a null row acts on the first line.
            int currentRow = System.Convert.ToInt32(sCurrentRow);
            // Out-of-range rows return 1 here, as in ForcenToOne.
            if (currentRow >= Table.VarLineCollection.Count)
            {
                return (long)1;
            }

            lines.Add(currentRow);

            for (int i = 0; i < lines.Count; i++)
            {
                VarLine line = Table.VarLineCollection[lines[i]] as VarLine;
                // A line is changed only if it has content, is not a comment, has a force value
                // cell and CanForceLineInRunningForceJob accepts it. Otherwise nothing happens and
                // 0 is still returned. Example: with 5 lines and row "2", a comment line at index
                // 2 is skipped and the call returns 0.
                if (!line.IsEmpty && !line.IsCommentLine && line.ForceValue != null && Table.CanForceLineInRunningForceJob(line))
                {
                    // The force value is written as the text 16#0 into the line's Value property.
                    line.Properties["Value"].PropertyValue = "16#0";

                    // The force checkbox is ticked only when it is not already checked.
                    if (Table.VarLineCollection[lines[i]].ForceValue != null && !Table.VarLineCollection[lines[i]].ForceValue.Checked)
                    {
                        line.Properties["ForceValueCheckBox"].PropertyValue = true;
                    }

                    // The Forcen button is disabled first and enabled again only when
                    // ForceLineInRunningForceJob returns false. When it returns true, the button
                    // stays disabled.
                    DisableForceButton();

                    if (!Table.ForceLineInRunningForceJob(line))
                    {
                        EnableForceButton();
                    }
                }
            }

            return (long)0;
        }

        /// <summary>
        /// Mark rows for force with 1.
        /// </summary>
        /// <param name="sCurrentRow">The current row</param>
        /// <returns>0 on success, 1 otherwise</returns>
        public long ForcenToOne(string sCurrentRow)
        {
            if (Table == null)
            {
                return (long)1;
            }

            List<int> lines = new List<int>(1);
            int currentRow = System.Convert.ToInt32(sCurrentRow);
            // As in ForcenToZero, an out-of-range row returns 1 here.
            if (currentRow >= Table.VarLineCollection.Count)
            {
                return (long)1;
            }

            lines.Add(currentRow);

            for (int i = 0; i < lines.Count; i++)
            {
                VarLine line = Table.VarLineCollection[lines[i]] as VarLine;
                // Same conditions as in ForcenToZero; only the written text differs, 16#1 here.
                if (!line.IsEmpty && !line.IsCommentLine && line.ForceValue != null && Table.CanForceLineInRunningForceJob(line))
                {
                    line.Properties["Value"].PropertyValue = "16#1";

                    if (Table.VarLineCollection[lines[i]].ForceValue != null && !Table.VarLineCollection[lines[i]].ForceValue.Checked)
                    {
                        line.Properties["ForceValueCheckBox"].PropertyValue = true;
                    }

                    // Same button handling as in ForcenToZero: disabled, then re-enabled only if
                    // ForceLineInRunningForceJob returns false.
                    DisableForceButton();

                    if (!Table.ForceLineInRunningForceJob(line))
                    {
                        EnableForceButton();
                    }
                }
            }

            return (long)0;
        }

        /// <summary>
        /// Send a Force-Del. 
        /// </summary>
        /// <returns>0 on success, 1 otherwise</returns>
        public long ForceDelete()
        {
            if (Table == null)
            {
                return (long)1;
            }
		   
            // The following happens only when the table allows a delete. The ForceDelete button is
            // disabled, and ForceAction becomes Remove so that a failing job raises the
            // delete-specific indicator. Then the force jobs are stopped. When deletion is not
            // allowed, nothing happens and 0 is still returned.
            if (Table.CanForceDelete())
            {
                DisableForceDeleteButton();
                ForceAction = Action.Remove;
                Table.StopJobs(VatJob.Force);
            }

            return (long)0;
        }

        /// <summary>
        /// Merges the operands and values to the force table.
        /// </summary>
        /// <returns>0 on success, 1 otherwise</returns>
        public long MergeForcedOperandsAndValues()
        {
            // The handler returns the first line the merge adapted, or null when nothing was
            // merged, which is reported as 1.
            IVarLine varLine = MergeForcedOperandsAndValuesToForceTableHandling.MergeForcedOperandsAndValues();
            if (varLine == null)
            {
                return (long)1;
            }

            // Rows are refreshed first. Then the line is stored and consumed by the jump in
            // InvokeGridActionShowFirstForcedAddress.
            UpdateAllVisibleLines();
            ForceJobFirstForcedAddressLine = varLine;
            InvokeGridActionShowFirstForcedAddress();

            return (long)0;
        }

        /// <summary>
        /// Invokes the grid action to jump to the first forcing line.
        /// </summary>
        internal void InvokeGridActionShowFirstForcedAddress()
        {
            // Does nothing when no line is pending. The row number is stored before the grid
            // action is raised, because the action's row id comes from
            // GetValueFirstForcedAddressRowID. The pending line is cleared afterwards, so each
            // stored line causes only one jump, while the stored row number stays.
            if (ForceJobFirstForcedAddressLine != null)
            {
                ForceJobFirstForcedAddressLineNum = ForceJobFirstForcedAddressLine.LineNum;
                GridActionHandler.InvokeGridAction("ShowFirstForcedAddress");
                ForceJobFirstForcedAddressLine = null;
            }
        }

        /// <summary>
        /// While GetRootItems is initialising this instance (IsCurrentlyInitialized true), the same
        /// instance is returned instead of a copy. Otherwise a new, empty extension is created and
        /// attached to the given working context, so none of this instance's force state is carried
        /// over.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (IsCurrentlyInitialized)
            {
                return this;
            }
            else
            {
                IDlc clone = new VarTableViewForceExtension();

                clone.Attach(workingContext);

                return clone;
            }
        }

        public override IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
        {
            // A missing context, policy or collection context, or a context that is not an
            // ICoreObject, yields null rather than an exception. A core object of the wrong type
            // throws ArgumentException.
            if (context == null) return null;
            if (policy == null) return null;
            if (collContext == null) return null;
            ICoreObject coreObject = context as ICoreObject;
            if (coreObject == null) return null;

            if (!coreObject.IsTypeOf(VarTableForceData.FullName)) { throw new ArgumentException("Invalid context object for force table editor passed: " + context.GetType().FullName, "context"); }

            // Set for the duration of initialisation so that Clone calls made meanwhile return
            // this instance.
            IsCurrentlyInitialized = true;

            // When a different context object is passed, the old view is cleared and its
            // collection view closed before initialising for the new one. Passing the same context
            // again skips re-initialisation and reuses the existing collection view.
            if (this.ContextObject != context)
            {
                if (this.ContextObject != null)
                {
                    ClearVarTableView();
                    if (m_VarLineCollectionView != null)
                    {
                        m_VarLineCollectionView.Close();
                        m_VarLineCollectionView = null;
                    }
                }

                InitView(coreObject, policy, collContext);
            }

            if (m_VarLineCollectionView == null)
            {
                // The collection view is created from the table's line collection only once per
                // context and returned as is on later calls.
                m_VarLineCollectionView = (Table.VarLineCollection as VarLineCollection).CreateVarLineCollectionView();
            }

            IsCurrentlyInitialized = false;

            return m_VarLineCollectionView;
        }

        public override void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext)
        {
            // InitView does its work only while no table is set. When a table already exists, the
            // call is ignored.
            if (Table == null)
            {
                // Both command switches start enabled, before the base initialisation runs.
                ForceEnabled = true;
                ForceDeleteEnabled = true;

                base.InitView(context, policy, collContext);

                if (Table != null)
                {
                    // A table not yet fully initialised is opened inside a detour created for the
                    // grid's view frame. The using block disposes the detour right after Open
                    // returns.
                    if (!Table.IsInitializedCompletely)
                    {
                        ActiveViewFrameDetourFactory navFactory = new ActiveViewFrameDetourFactory(DomainGrid.ViewFrame);
                        using (navFactory.Create())
                        {
                            Table.Open();
                        }
                    }

                    // Both the back reference and the event sign-in are skipped when base.InitView
                    // leaves Table null.
                    Table.VarTableView = this;

                    SignInEvents();
                }
            }
        }

        public override bool ForceCol
        {
            get
            {
                if (Table == null)
                {
                    return false;
                }

                // The force column counts as shown only when all three force columns
                // (ForceValueCheckBox, ForceValue and ForceValueBMP2) are visible. Any one hidden
                // makes it false.
                bool fcb = Table.GetColumnVisibility("ForceValueCheckBox");
                bool fc = Table.GetColumnVisibility("ForceValue");
                bool fv = Table.GetColumnVisibility("ForceValueBMP2");
                return (fcb && fc && fv);
            }

            internal set
            {
                if (Table == null)
                {
                    return;
                }

                if (Table.IsReadOnly)
                {
                    return;
                }

                // The visibility change goes through the command processor, with one argument per
                // column and the table as the only command object. Without a table, or on a
                // read-only table, visibility stays unchanged.
                ICommand command = Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
                command.Arguments.Add("ForceValueCheckBox", value);
                command.Arguments.Add("ForceValueBMP2", value);
                command.Arguments.Add("ForceValue", value);

                IList itemList = new List<VarTable>(1);
                itemList.Add(Table);
                command.CommandObjects = itemList;
                command.CommandTarget = Service;

                Service.CommandProcessor.Execute(command);
            }
        }

        public override bool Expert
        {
            get
            {
                if (Table == null)
                {
                    return false;
                }

                // Expert mode is read from the table's ExpertMode. The setter changes it through
                // the SetColumnVisibility command, together with the MonitorTrigger column.
                return ((VarTable)(object)Table).ExpertMode;
            }
            internal set
            {
                if (Table == null)
                {
                    return;
                }

                if (Table.IsReadOnly)
                {
                    return;
                }

                ICommand command = Service.CommandProcessor.CreateCommand("IECPL.VatService.SetColumnVisibility");
                command.Arguments.Add("MonitorTrigger", value);
                command.Arguments.Add("ExpertMode", value);

                IList itemList = new List<VarTable>(1);
                itemList.Add(Table);
                command.CommandObjects = itemList;
                command.CommandTarget = Service;

                Service.CommandProcessor.Execute(command);

                // Unlike the ForceCol setter, this setter also refreshes all visible lines after
                // executing the command.
                UpdateAllVisibleLines();
            }
        }

        public override long ServiceHideColumnForce()
        {
            if (Table == null)
            {
                return 0;
            }

            // Returns 0 when the force columns are visible and 1 when any of them is hidden. A
            // missing table also returns 0.
            if (ForceCol)
            {
                return (long)0;
            }
            else
            {
                return (long)1;
            }
        }

        public override long ServiceHideColumnExpandMode()
        {
            if (Table == null)
            {
                return 0;
            }

            // Returns 2 only when expert mode is on and the MonitorTrigger column is visible;
            // otherwise 0.
            if (Expert && Table.GetColumnVisibility("MonitorTrigger"))
            {
                return (long)2;
            }
            else
            {
                return (long)0;
            }
        }

        public override long EnableForce()
        {
            // Toggles the force columns: hidden becomes shown with result 1, and shown becomes
            // hidden with result 0. On a read-only table the setter does nothing, yet the result
            // still reflects the requested toggle.
            if (!ForceCol)
            {
                ForceCol = true;
                return (long)1;
            }
            else
            {
                ForceCol = false;
                return (long)0;
            }
        }

        public override long ShowForceColumn()
        {
            // Only shows, never hides. Returns 0 when the force columns were already visible.
            // Otherwise it shows them and returns 3 if the modify column is also visible, else 1.
            if (!ForceCol)
            {
                ForceCol = true;

                if (ModifyCol)
                {
                    return 3L;
                }
                else
                {
                    return 1L;
                }
            }
            else
            {
                return 0L;
            }
        }

        public override long EnableExpertMode()
        {
            // Toggles expert mode, returning 2 when it was switched on and 0 when switched off.
            if (!Expert)
            {
                Expert = true;
                return (long)2;
            }
            else
            {
                Expert = false;
                return (long)0;
            }
        }

        public override void UpdateLayoutSettings(List<string> changedColumns)
        {
            // A null list is treated as no change at all.
            if (changedColumns == null)
            {
                return;
            }

            // Each changed column group triggers the matching service action. MonitorTrigger and
            // ModifyTrigger share the expand mode action, so one call covers both.
            if (changedColumns.Contains("ForceValue"))
            {
                GridActionHandler.InvokeAction("ServiceHideColumnForce");
            }
            if (changedColumns.Contains("Format"))
            {
                GridActionHandler.InvokeAction("ServiceHideColumnDisplayFormat");
            }
            if (changedColumns.Contains("MonitorValue"))
            {
                GridActionHandler.InvokeAction("ServiceHideColumnMonitorValue");
            }
            if (changedColumns.Contains("MonitorTrigger") || changedColumns.Contains("ModifyTrigger"))
            {
                GridActionHandler.InvokeAction("ServiceHideColumnExpandMode");
            }
            if (changedColumns.Contains("TagComment"))
            {
                GridActionHandler.InvokeAction("ServiceHideColumnTagComment");
            }

            // The column id reaches the grid through the CurrentColId property, so it is assigned
            // right before each ServiceSetColWidth invocation. A column listed twice is handled
            // twice.
            foreach (string columnID in changedColumns)
            {
                CurrentColId = columnID;

                GridActionHandler.InvokeAction("ServiceSetColWidth");
            }
        }

        public override void ServiceInitColWidth()
        {
            // The eight columns of this force view are sized one by one in this order before the
            // base class does its own width initialisation.
            List<string> columnIDToSetWidths = new List<string>();
            columnIDToSetWidths.Add("TagName");
            columnIDToSetWidths.Add("Address");
            columnIDToSetWidths.Add("Format");
            columnIDToSetWidths.Add("MonitorValue");
            columnIDToSetWidths.Add("MonitorTrigger");
            columnIDToSetWidths.Add("ForceValue");
            columnIDToSetWidths.Add("Comment");
            columnIDToSetWidths.Add("TagComment");

            foreach (string columnID in columnIDToSetWidths)
            {
                CurrentColId = columnID;

                GridActionHandler.InvokeAction("ServiceSetColWidth");
            }

            base.ServiceInitColWidth();
        }

        public override object CanDisplayCommand(string CommandID, ICommandUIUpdate updateUI)
        {
            // Commands are offered only while the view has focus and both arguments are set. The
            // result is a boxed bool.
            if (!HasFocus)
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

            // On a read-only table, only commands allowed by
            // IsMonitorAllowedToProcessWithAccessRights go on to the switch; all others are
            // refused.
            if (Table.IsReadOnly)
            {
                if (!IsMonitorAllowedToProcessWithAccessRights(CommandID))
                {
                    return false;
                }
            }

            switch (CommandID)
            {
                // For the toggle commands, the checked state mirrors the current column or mode,
                // and the command itself stays available.
                case "IECPL.VATViewer.EnableDisplayFormat":
                    {
                        if (DisplayFormatCol)
                        {
                            updateUI.Checked = true;
                        }
                        else
                        {
                            updateUI.Checked = false;
                        }
                        return true;
                    }
                case "IECPL.VATViewer.EnableExpertMode":
                    {
                        if (Expert)
                        {
                            updateUI.Checked = true;
                        }
                        else
                        {
                            updateUI.Checked = false;
                        }
                        return true;
                    }
                case "IECPL.VATViewer.EnableTagComment":
                    {
                        if (TagCommentCol)
                        {
                            updateUI.Checked = true;
                        }
                        else
                        {
                            updateUI.Checked = false;
                        }
                        return true;
                    }
                case "IECPL.VATViewer.EnableMonitor":
                    {
                        if (MonitorCol)
                        {
                            updateUI.Checked = true;
                        }
                        else
                        {
                            updateUI.Checked = false;
                        }

                        return true;
                    }
                // The modify column toggle is refused in this view.
                case "IECPL.VATViewer.EnableModify":
                    {
                        return false;
                    }
                case "IECPL.VATViewer.EnableForce":
                    {
                        if (ForceCol)
                        {
                            updateUI.Checked = true;
                        }
                        else
                        {
                            updateUI.Checked = false;
                        }

                        return true;
                    }
                case "IECPL.VATViewer.Monitor":
                    {
                        // Checked while cyclic monitoring runs. Availability comes from
                        // CanMonitor, independently of the checked state.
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
                case "IECPL.VATViewer.MonitorOnce":
                    {
                        return CanMonitorNow();
                    }
                // Every modify variant is refused here, whatever the table state.
                case "IECPL.VATViewer.Modify":
                    {
                        return false;
                    }
                case "IECPL.VATViewer.ModifyOnce":
                    {
                        return false;
                    }
                case "IECPL.VATViewer.ModifyOnceToZero":
                    {
                        return false;
                    }
                case "IECPL.VATViewer.ModifyOnceToOne":
                    {
                        return false;
                    }
                // The force commands delegate to CanForce, CanForceTo and CanForceDelete;
                // ForcenToZero and ForcenToOne share CanForceTo.
                case "IECPL.VATViewer.Forcen":
                    {
                        return CanForce();
                    }
                case "IECPL.VATViewer.ForcenToZero":
                    {
                        return CanForceTo();
                    }
                case "IECPL.VATViewer.ForcenToOne":
                    {
                        return CanForceTo();
                    }
                case "IECPL.VATViewer.ForceDelete":
                    {
                        return CanForceDelete();
                    }
                case "IECPL.VATViewer.ShowForceValues":
                    {
                        // The enabled state and the return value both come from whether the merge
                        // can currently execute.
                        updateUI.Enabled = MergeForcedOperandsAndValuesToForceTableHandling.CanExecuteMergeForcedOperandsAndValues();
                        return updateUI.Enabled;
                    }
                case "IECPL.VATViewer.EnablePeripheralOutputs":
                    {
                        // Three cases. Enabled by this view: checked, and available only if this
                        // view is responsible. Enabled externally: checked but unavailable. Not
                        // enabled: unchecked, and available only in expert mode when
                        // CanEnablePeripheralOutputs allows it.
                        if (IsPeripheralOutputsEnabled())
                        {
                            updateUI.Checked = true;
                            return IsResponsibleForEnabledPeripheralOutput();
                        }
                        else if (IsPeripheralOutputsEnabledExternal())
                        {
                            updateUI.Checked = true;
                            return false;
                        }

                        updateUI.Checked = false;

                        if (Expert)
                        {
                            return CanEnablePeripheralOutputs();
                        }

                        return false;
                    }
                // Unknown command ids are refused.
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// connects the CPU if it is disconnected
        /// </summary>
        public override bool ConnectVatDevicesForForce()
        {
            bool connectResult = false;
            bool stateHasChanged = false;
            // The flag is cleared on every call, so afterwards it is true only if this call found
            // a connecting device or queued a new one.
            m_NewConnectionInitiatedForce = false;
            // Returns false without touching the device when the target editor is already disposed
            // or the table has no device.
            if (TargetEditorDisposed)
            {
                return connectResult;
            }

            if (Table.Device == null)
            {
                return connectResult;
            }

            VatDevice device = (VatDevice)Table.Device;
            // Three device states. A connecting device counts as a new connection and marks the
            // state as changed. A disconnected device is queued for the go-online command only
            // when the table allows going online for forcing; otherwise the method returns false.
            // A connected device changes nothing here.
            if (device.IsConnecting())
            {
                DevicesOnlineCounterForForce++;
                m_NewConnectionInitiatedForce = true;
                stateHasChanged = true;
            }
            else if (!device.IsConnected())
            {
                if (Table.GoOnlineIfForceStarts)
                {
                    AddVatDeviceForGoOnlineCommand(Table.Device);
                    DevicesOnlineCounterForForce++;
                    m_NewConnectionInitiatedForce = true;
                }
                else
                {
                    return false;
                }
            }

            // With no device queued for going online, the device is treated as ready to force.
            // Example: a connected device adds nothing to the command, so if nothing else is
            // queued, ReadyForForce becomes true and a later StartForceJobs skips the connection
            // branch.
            if (GoOnlineCommand == null || GoOnlineCommand.CommandObjects == null || GoOnlineCommand.CommandObjects.Count == 0)
            {
                ReadyForForce = true;
            }

            // The result is true when ExecuteGoOnlineCommand returns true or a connection was
            // already in progress.
            connectResult = ExecuteGoOnlineCommand();

            return (connectResult || stateHasChanged);
        }

        /// <summary>
        /// reacts on the OnlineStateChangedEvent of PLInterface
        /// </summary>
        public override void OnConnectionStateChangeOnline(object resultObject, DeviceResultArgs resultArgs)
        {
            // Connection events that arrive while closing or after disposal are ignored.
            if (IsClosing || IsDisposed)
            {
                return;
            }

            // The online frame action is raised first. Then comes a warning when the device cannot
            // run force jobs, or a mismatch notice when it can but OfflineOnlineMismatch is set.
            // The warning takes precedence.
            GridActionHandler.InvokeGridAction("EditorFrameOnline");
            bool canForce = ((VatDevice)(Table.Device)).CanJob(VarJobBase.GetDebugJobType(VatJob.Force));
            if (!canForce)
            {
                GridActionHandler.InvokeGridAction("ForcingSetWarningPlcCannotForce");
            }
            else if (((VatDevice)(Table.Device)).OfflineOnlineMismatch)
            {
                GridActionHandler.InvokeGridAction("SetForcenPLCOnOffMismatch");
            }

            base.OnConnectionStateChangeOnline(resultObject, resultArgs);
            // While the open-force-table command is running, the merge step and the row refresh
            // are skipped; the base handler has already run.
            if (CmdOpenForceTable.IsCurrentlyExecuted)
            {
                return;
            }

            if (canForce)
            {
                // A null result means no line was adapted, so only the merge indicator is updated.
                // Otherwise the adapted line is stored and the grid jumps to it.
                IVarLine firstAdaptedLine = MergeForcedOperandsAndValuesToForceTableHandling.ShowMessageBoxAndMergeForceOperandsAndValuesIfNeeded();
                if (firstAdaptedLine == null)
                {
                    UpdateMergeForcedOperandsAndValuesState();
                }
                else
                {
                    ForceJobFirstForcedAddressLine = firstAdaptedLine;
                    InvokeGridActionShowFirstForcedAddress();
                }

                UpdateForceStateAllVisibleLines();
            }
        }

        /// <summary>
        /// reacts on the OfflineStateChangedEvent of PLInterface
        /// </summary>
        public override void OnConnectionStateChangeOffline(object resultObject, DeviceResultArgs resultArgs)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }

            // Going offline resets the whole connection-for-force state, so a later StartForceJobs
            // with no running force tries to connect again. Both buttons are re-enabled, including
            // any a pending start had disabled.
            StartForceJob = false;
            DevicesOnlineCounterForForce = 0;
            NewConnectionInitiatedForce = false;
            ReadyForForce = false;
            EnableForceButton();
            EnableForceDeleteButton();

            // Local state is reset before the base handler and the offline frame action run, and
            // rows are refreshed last.
            base.OnConnectionStateChangeOffline(resultObject, resultArgs);
            GridActionHandler.InvokeGridAction("EditorFrameOffline");
            UpdateForceStateAllVisibleLines();
        }

        /// <summary>
        /// Set to true if the GoOnline operation was triggered from a force job start operation.
        /// </summary>
        public override bool StartForceJob
        {
            get
            {
                // Set by StartForceJobs when it returned after starting a connection instead of
                // starting jobs. It is cleared when going offline and on disposal.
                return m_StartForceJob;
            }
            set
            {
                m_StartForceJob = value;
            }
        }

        /// <summary>
        /// Set to true if the first new connection is caused by a start force job operation.
        /// </summary>
        public override bool NewConnectionInitiatedForce
        {
            get
            {
                return m_NewConnectionInitiatedForce;
            }
            set
            {
                m_NewConnectionInitiatedForce = value;
            }
        }

        /// <summary>
        /// The number of devices that return from an online state change for debug.
        /// </summary>
        public override int DevicesOnlineCounterForForce
        {
            get
            {
                // Incremented by ConnectVatDevicesForForce for a connecting or newly queued
                // device, and reset to 0 when going offline or on disposal.
                return m_DevicesOnlineCounterForForce;
            }
            set
            {
                m_DevicesOnlineCounterForForce = value;
            }
        }

        /// <summary>
        /// the flag whether CPU can be forced
        /// </summary>
        public override bool ReadyForForce
        {
            get
            {
                // Set by ConnectVatDevicesForForce when no go-online command is pending. While it
                // is false, StartForceJobs tries to connect before forcing.
                return m_ReadyForForce;
            }
            set
            {
                m_ReadyForForce = value;
            }
        }

        /// <summary>
        /// The first line where a forcing occurs.
        /// </summary>
        public override int ForceJobFirstForcedAddressLineNum
        {
            get
            {
                // Copied from the pending line by InvokeGridActionShowFirstForcedAddress, and
                // returned as the row id by GetValueFirstForcedAddressRowID.
                return m_ForceJobFirstForcedAddressLineNum;
            }
            set
            {
                m_ForceJobFirstForcedAddressLineNum = value;
            }
        }

        /// <summary>
        /// The line that shows the first address that a job deals with.
        /// </summary>
        public override IVarLine ForceJobFirstForcedAddressLine
        {
            get
            {
                // Pending line for the next "show first forced address" jump, cleared once the
                // jump is invoked.
                return m_ForceJobFirstForcedAddressLine;
            }
            set
            {
                m_ForceJobFirstForcedAddressLine = value;
            }
        }

        /// <summary>
        /// Returns whether a force is already running or not.
        /// </summary>
        /// <param name="GetTopRow">Not used</param>
        /// <returns>0 if not forcing, 1 if forcing, 2 if forcing via forcen all was not sucessfull.</returns>
        public override long IsForceRunning(string GetTopRow)
        {
            // The argument is ignored. A table that is forcing returns 2 only when its offline
            // force job exists and has an empty value list; otherwise it returns 1. A table that
            // is not forcing, or a missing table, returns 0.
            if (Table == null)
            {
                return 0L;
            }

            if (Table.IsForcing)
            {
                if (Table.VarJobCollection != null)
                {
                    VarOfflineForceJob forceJob = Table.VarJobCollection.GetOfflineForceJob();
                    if (forceJob != null && forceJob.OfflineDebugForceJob != null && forceJob.OfflineDebugForceJob.GetValueList() != null && forceJob.OfflineDebugForceJob.GetValueList().GetSize() == 0)
                    {
                        return (long)2;
                    }
                }

                return (long)1;
            }
            else
            {
                return 0L;
            }
        }

        /// <summary>
        /// Tells if CanForce should be true.
        /// </summary>
        /// <returns>True if can be forced, false otherwise.</returns>
        public override bool CanForce()
        {
            // All conditions must hold: a table exists, the force columns are visible, there is at
            // least one line, the Forcen switch is on, and the table's own CanForce allows it.
            if (Table == null)
            {
                return false;
            }

            if (!ForceCol)
            {
                return false;
            }

            if (Table.VarLineCollection.Count == 0)
            {
                return false;
            }

            if (!ForceEnabled)
            {
                return false;
            }

            if (Table.CanForce())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells if the commands ForceTo0 or ForceTo1 are enabled.
        /// </summary>
        /// <returns>True if commands are enabled.</returns>
        public override bool CanForceTo()
        {
            if (Table == null)
            {
                return false;
            }

            if (Table.VarLineCollection.Count == 0)
            {
                return false;
            }

            if (!ForceEnabled)
            {
                return false;
            }

            // The decision rests on the primary selection only. No selection provider, no selected
            // line view, or a view without a line gives false. A line whose modify value is
            // already in a job also gives false. Otherwise CanForceLineInRunningForceJob decides.
            if (GridSelectionProvider != null)
            {
                VarLineView firstSelectedItem = GridSelectionProvider.PrimarySelection as VarLineView;
                if (firstSelectedItem != null && firstSelectedItem.Line != null)
                {
                    if (firstSelectedItem.Line.ModifyValue != null && firstSelectedItem.Line.ModifyValue.IsInJob)
                    {
                        return false;
                    }

                    return Table.CanForceLineInRunningForceJob(firstSelectedItem.Line);
                }
            }

            return false;
        }

        /// <summary>
        /// Tells, if the ForceDel call can be issued.
        /// </summary>
        /// <returns>True if it can be issued, false otherwise.</returns>
        public override bool CanForceDelete()
        {
            if (Table == null)
            {
                return false;
            }

            // Needs both the ForceDelete switch and the table's own CanForceDelete.
            if (!ForceDeleteEnabled)
            {
                return false;
            }

            if (Table.CanForceDelete())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does the proper start or stop of a force job.
        /// And is the Brain of the Force operation. So don't mess with it. 
        /// </summary>
        /// <returns>0 if ok, 1 otherwise.</returns>
        public override long StartForceJobs()
        {
            if (Table == null)
            {
                return (long)1;
            }

            // The empty string is passed because IsForceRunning ignores its argument. Result 2
            // (forcing with an empty offline value list) breaks out of the switch and returns 0
            // without doing anything.
            long forceState = IsForceRunning(string.Empty);
            switch (forceState)
            {
                case (long)2:
                    {
                        break;
                    }
                case (long)0:
                    {
                        // When not yet ready, a connection is attempted first. If it returns true,
                        // the start is only recorded in StartForceJob and 0 is returned without
                        // starting jobs. If it returns false, execution goes on as if the device
                        // were ready.
                        if (!ReadyForForce)
                        {
                            if (ConnectVatDevicesForForce())
                            {
                                // The Forcen button is disabled only when there are lines and the
                                // table contains lines to force.
                                if (Table.VarLineCollection.Count > 0)
                                {
                                    if (Table.ContainsLinesToForce)
                                    {
                                        DisableForceButton();
                                    }
                                }

                                StartForceJob = true;

                                return 0L;
                            }
                        }

                        // From here on, CanForce must allow forcing. ForceAction becomes Install
                        // before the jobs start, so a failure is reported with the install
                        // indicator.
                        if (!CanForce())
                        {
                            return (long)1;
                        }

                        if (Table.VarLineCollection.Count > 0)
                        {
                            if (Table.ContainsLinesToForce)
                            {
                                DisableForceButton();
                            }
                        }

                        ForceAction = Action.Install;
                        Table.StartJobs(VatJob.Force);
                        
                        return 0L;
                    }
                case (long)1:
                    {
                        // With a force already running, lines still to force mean Install and a
                        // disabled Forcen button. No such lines mean Remove and a disabled
                        // ForceDelete button. The jobs are started in both cases.
                        if (!CanForce())
                        {
                            return (long)1;
                        }

                        if (Table.ContainsLinesToForce)
                        {
                            ForceAction = Action.Install;
                            DisableForceButton();
                        }
                        else
                        {
                            ForceAction = Action.Remove;
                            DisableForceDeleteButton();
                        }

                        Table.StartJobs(VatJob.Force);

                        return 0L;
                    }
                // Any other state code returns 0 without action.
                default:
                    {
                        return 0L;
                    }
            }

            return 0L;
        }

        /// <summary>
        /// Returns the value of m_ForceJobFirstForcedAddressLineNum which is used as Row ID, when the grid
        /// jumps to the first forced address.
        /// </summary>        
        public override object GetValueFirstForcedAddressRowID()
        {
            // Boxed int: 0 until a jump has stored a row number, and reset to 0 on disposal.
            return m_ForceJobFirstForcedAddressLineNum;
        }

        /// <summary>
        /// Reaction to a result of a force job.
        /// </summary>
        /// <param name="job">The job that caused the result.</param>
        /// <param name="varJobResultArgs">The event arguments.</param>
        public override void OnForceJobResult(VarForceJob job, JobResultArgs varJobResultArgs)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }

            if (job == null)
            {
                return;
            }

            // The base handler runs before the force-specific updates.
            base.OnForceJobResult(job, varJobResultArgs);
            int count = 0;
            switch (varJobResultArgs.Result)
            {
                case JobResult.JobInstalled:
                    {
                        // For a recreated job, every job line whose referenced line belongs to
                        // this table is refreshed and passed the job's force value through
                        // DoMonitorThroughForcenChange. Then the merge indicator is updated,
                        // unless the open-force-table command is running.
                        if (job.IsRecreatedForceJob)
                        {
                            for (int i = 0; i < job.VarValues.Count; i++)
                            {
                                VarLine jobLine = job.VarValues[i] as VarLine;

                                if (jobLine != null)
                                {
                                    VarLine line = jobLine.ReferencedLine as VarLine;
                                    // Referenced lines that belong to another table are skipped,
                                    // so only this view's rows change.
                                    if (line != null && line.Table == Table)
                                    {
                                        line.VarLineView.DoUpdatedLineChange();
                                        line.VarLineView.DoMonitorThroughForcenChange(jobLine.ForceValue.JobValue);
                                    }
                                }
                            }

                            if (!CmdOpenForceTable.IsCurrentlyExecuted)
                            {
                                UpdateMergeForcedOperandsAndValuesState();
                            }
                        }
                        else if (job.IsReplaced && job.OldLineList != null)
                        {
                            // For a replaced job, old lines whose force checkbox is unchecked get
                            // an empty value through DoMonitorThroughForcenChange. Then the forced
                            // lines of the job are updated.
                            count = job.OldLineList.Count;
                            for (int iLine = 0; iLine < count; iLine++)
                            {
                                VarLine oldLine = (VarLine)job.OldLineList[iLine];
                                if (oldLine != null && oldLine.ForceValue != null && !oldLine.ForceValue.Checked)
                                {
                                    VarLine line = oldLine.ReferencedLine as VarLine;
                                    if (line != null && line.Table == Table)
                                    {
                                        line.VarLineView.DoMonitorThroughForcenChange(string.Empty);
                                    }
                                }
                            }

                            UpdateForceStateForcedLines(job);
                        }
                        else
                        {
                            UpdateForceStateForcedLines(job);
                        }

                        // After any install, both buttons are enabled again and the job count
                        // limitation indicator is reset. When this job does not own the physical
                        // force job, the "already established" indicator is set.
                        EnableForceButton();
                        EnableForceDeleteButton();
                        GridActionHandler.InvokeGridAction("ResetForcenNotInstalledBecauseOfJobCountLimitation");
                        if (!job.IsOwnerOfPhysicalForceJob)
                        {
                            GridActionHandler.InvokeGridAction("SetForcenAlreadyEstablished1200");
                        }
                        break;
                    }
                case JobResult.JobDeinstalled:
                    {
                        // Only removed jobs clear the DoMonitorThroughForcenChange value of their
                        // old lines in this table. After any deinstall, both buttons are enabled,
                        // the merge indicator is updated and all three "already established"
                        // indicators are reset.
                        if (job.IsJobRemoved && job.OldLineList != null)
                        {
                            count = job.OldLineList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                VarLine oldLine = (VarLine)job.OldLineList[i];
                                if (oldLine != null)
                                {
                                    var line = oldLine.ReferencedLine as VarLine;
                                    if (line != null && line.Table == Table)
                                    {
                                        line.VarLineView.DoMonitorThroughForcenChange(string.Empty);
                                    }
                                }
                            }
                        }

                        EnableForceButton();
                        EnableForceDeleteButton();
                        UpdateMergeForcedOperandsAndValuesState();
                        GridActionHandler.InvokeGridAction("ResetForcenAlreadyEstablished1200");
                        GridActionHandler.InvokeGridAction("ResetForcenAlreadyEstablishedNoForcing");
                        GridActionHandler.InvokeGridAction("ResetForcenAlreadyEstablishedNoDelForcing");
                        break;
                    }
                case JobResult.JobFailed:
                    {
                        // Child messages with one of the four listed numbers set the indicator
                        // that matches the last requested action, Install or Remove. With
                        // ForceAction None, nothing is set. Several matching messages raise the
                        // same action more than once.
                        if (varJobResultArgs.ErrorMessage != null
                            && varJobResultArgs.ErrorMessage.ChildrenMessage != null
                            && varJobResultArgs.ErrorMessage.ChildrenMessage.Count > 0)
                        {
                            foreach (IMessageCell message in varJobResultArgs.ErrorMessage.ChildrenMessage)
                            {
                                switch (message.MessageNumber)
                                {
                                    case 53412:
                                    case 53415:
                                    case 53416:
                                    case 53422:
                                        {
                                            switch (ForceAction)
                                            {
                                                case Action.Install:
                                                    {
                                                        GridActionHandler.InvokeGridAction("SetForcenAlreadyEstablishedNoForcing");
                                                        break;
                                                    }
                                                case Action.Remove:
                                                    {
                                                        GridActionHandler.InvokeGridAction("SetForcenAlreadyEstablishedNoDelForcing");
                                                        break;
                                                    }
                                            }

                                            break;
                                        }
                                }
                            }
                        }

                        // Buttons are enabled again whether or not a message matched.
                        EnableForceButton();
                        EnableForceDeleteButton();
                        break;
                    }
            }

            // Every result, including ones not handled by the switch, ends with a refresh of the
            // visible rows.
            UpdateForceStateAllVisibleLines();
        }

        /// <summary>
        /// Updates all currently visible lines, displaying whether the value or address is currently forced.
        /// </summary>
        public override void UpdateForceStateAllVisibleLines()
        {
            if (Table == null)
            {
                return;
            }

            VarLine line = null;
            // Only the rows from CurrentTopRow up to, but not including, CurrentBottomRow are
            // refreshed, and none past the last line.
            for (int row = Table.CurrentTopRow; row < Table.CurrentBottomRow && row < Table.VarLineCollection.Count; row++)
            {
                // Rows that are not VarLine instances are skipped.
                line = Table.VarLineCollection[row] as VarLine;
                if (line != null)
                {
                    line.VarLineView.DoUpdateForceStateForceExtension();
                }
            }
        }

        /// <summary>
        /// Gets and sets an indicator for the enabled state of the dynamic command ID Force.
        /// </summary>
        public override bool ForceEnabled
        {
            get
            {
                return m_ForceEnabled;
            }
            set
            {
                m_ForceEnabled = value;
            }
        }

        /// <summary>
        /// Gets and sets an indicator for the enabled state of the dynamic command ID ForceDelete.
        /// </summary>
        public override bool ForceDeleteEnabled
        {
            get
            {
                return m_ForceDeleteEnabled;
            }
            set
            {
                m_ForceDeleteEnabled = value;
            }
        }

        /// <summary>
        /// Enables the dynamic Forcen command.
        /// </summary>
        public override void EnableForceButton()
        {
            // UpdateToolbar is raised only when the switch actually changes, so repeated calls
            // cause no extra toolbar refresh.
            if (!ForceEnabled)
            {
                ForceEnabled = true;
                GridActionHandler.InvokeGridAction("UpdateToolbar");
            }
        }

        /// <summary>
        /// Disables the dyanmic Forcen command.
        /// </summary>
        public override void DisableForceButton()
        {
            // As with EnableForceButton, the toolbar is refreshed only when the switch really
            // changes.
            if (ForceEnabled)
            {
                ForceEnabled = false;
                GridActionHandler.InvokeGridAction("UpdateToolbar");
            }
        }

        /// <summary>
        /// Enables the dynamic ForceDel command.
        /// </summary>
        public override void EnableForceDeleteButton()
        {
            // Same pattern for the ForceDelete switch: UpdateToolbar only on a real change.
            if (!ForceDeleteEnabled)
            {
                ForceDeleteEnabled = true;
                GridActionHandler.InvokeGridAction("UpdateToolbar");
            }
        }

        /// <summary>
        /// Disables the dynamic ForceDel command.
        /// </summary>
        public override void DisableForceDeleteButton()
        {
            // The toolbar is refreshed only when ForceDeleteEnabled goes from true to false.
            if (ForceDeleteEnabled)
            {
                ForceDeleteEnabled = false;
                GridActionHandler.InvokeGridAction("UpdateToolbar");
            }
        }

        /// <summary>
        /// Returns the value of m_ForceJobLimitationExceededLineNum which is used as a Row ID when the grid
        /// jumps to a line that has exceeded the job limitation.
        /// </summary>        
        public override object GetValueForceJobLimitationExceededRowID()
        {
            // Boxed int: 0 until a limitation line has been shown, and 0 again after
            // OnDeleteForceJobLimitationExceededLine or disposal.
            return m_ForceJobLimitationExceededLineNum;
        }

        /// <summary>
        /// Shows the line that exceeded the force job limitation.
        /// </summary>
        public override void UpdateJobLimitationExceeded()
        {
            // Does nothing unless OnJobLimitationExceeded has stored a force line since the last
            // call.
            InvokeGridActionForceJobLimitationExcceded();
        }

        /// <summary>
        /// Called when the job limit is exceeded.
        /// </summary>
        public override void OnJobLimitationExceeded(object sender, JobLimitationResultArgs resultArgs)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }

            // Incomplete events are dropped before the base handler runs. For complete ones the
            // base handler always runs, but only force jobs store their line here, replacing any
            // line still pending.
            if (sender == null || resultArgs == null || resultArgs.Job == null || resultArgs.Line == null)
            {
                return;
            }

            base.OnJobLimitationExceeded(sender, resultArgs);
            VatJob jobType = ((VarJobBase)resultArgs.Job).VarJobType;
            if (jobType == VatJob.Force)
            {
                m_ForceJobLimitationExceededLine = resultArgs.Line;
            }
        }

        public override void OnDeleteForceJobLimitationExceededLine()
        {
            // Clears both the pending line and its row number, so neither a later
            // UpdateJobLimitationExceeded nor the row id getter refers to the deleted line.
            m_ForceJobLimitationExceededLine = null;
            m_ForceJobLimitationExceededLineNum = 0;
        }

        public override void Dispose(bool cleanManagedResources)
        {
            try
            {
                // IsDisposed is set first, so event handlers that check it return early during and
                // after disposal. The base Dispose runs in finally even if closing the collection
                // view throws.
                IsDisposed = true;
                m_MergeForcedOperandsAndValuesToForceTableHandling = null;
                // The collection view is closed before its reference is dropped. Every other field
                // goes back to its initial value.
                if (m_VarLineCollectionView != null)
                {
                    m_VarLineCollectionView.Close();
                }

                m_VarLineCollectionView = null;
                m_ForceJobFirstForcedAddressLine = null;
                m_ForceJobFirstForcedAddressLineNum = 0;
                m_StartForceJob = false;
                m_NewConnectionInitiatedForce = false;
                m_DevicesOnlineCounterForForce = 0;
                m_ReadyForForce = false;
                m_ForceJobLimitationExceededLine = null;
                m_ForceJobLimitationExceededLineNum = 0;
                m_ForceAction = Action.None;
                m_ForceEnabled = false;
                m_ForceDeleteEnabled = false;
            }
            finally
            {
                base.Dispose(cleanManagedResources);
            }
        }

        public override void OnUndoExecuted(object sender = null, UndoEventArgs e = null)
        {
            if (IsClosing || IsDisposed)
            {
                return;
            }

            // After an undo the base handler runs first, then the merge indicator is recomputed
            // for the changed table contents.
            base.OnUndoExecuted(sender, e);
            UpdateMergeForcedOperandsAndValuesState();
        }

        #endregion

        /// <summary>
        /// Controls the visualization of the merge action related to the force table.
        /// </summary>
        public void UpdateMergeForcedOperandsAndValuesState()
        {
            // Raises one of two grid actions depending on whether the merge must execute, so the
            // indicator is set or reset explicitly on every call.
            if (MergeForcedOperandsAndValuesToForceTableHandling.MustExecuteMergeForcedOperandsAndValues())
            {
                GridActionHandler.InvokeGridAction("ForcingIsCurrentlyRunning");
            }
            else
            {
                GridActionHandler.InvokeGridAction("ResetForcingIsCurrentlyRunning");
            }
        }

        #region private methods

        /// <summary>
        /// Invokes the grid action to jump to the line that exceeded the force job limitation.
        /// </summary>
        private void InvokeGridActionForceJobLimitationExcceded()
        {
            // Same pattern as the first forced address jump. The row number is stored before the
            // grid action, so GetValueForceJobLimitationExceededRowID returns it, and the line is
            // cleared so the jump happens once per stored line.
            if (m_ForceJobLimitationExceededLine != null)
            {
                m_ForceJobLimitationExceededLineNum = m_ForceJobLimitationExceededLine.LineNum;
                GridActionHandler.InvokeGridAction("ForceJobLimitationExceeded");
                m_ForceJobLimitationExceededLine = null;
            }
        }


        #endregion

        /// <summary>
        /// The kind of force operation.
        /// </summary>
        internal enum Action
        {
            /// <summary>
            /// No force operation requested.
            /// </summary>
            None,

            /// <summary>
            /// Indicator for install.
            /// </summary>
            Install,

            /// <summary>
            /// Indicator for remove.
            /// </summary>
            Remove
        }
    }
}
