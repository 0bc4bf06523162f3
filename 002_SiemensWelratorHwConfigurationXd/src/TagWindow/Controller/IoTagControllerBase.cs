using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;

using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Access;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Command;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Controller
{
    /// <summary>
    /// Helper controller for NewTagWindow
    /// </summary>
    internal class IoTagControllerBase : IDisposable
    {
        #region IoTagControllerBase Fields

        /// <summary>
        /// Module consists of all IO tags selected from PLC tag Table
        /// </summary>
        private IConfigBase m_SelectedModuleConfigObject = null;

        /// <summary>
        /// Stores the current work Context
        /// </summary>
        protected IWorkingContext m_WorkingContext = null;

        /// <summary>
        /// IoTagCommandTarget Controller for NewTagWindow
        /// </summary>
        private IoTagCommandTarget m_IoTagCommandTarget = null;

        /// <summary>
        /// m_Grid is used to retrieve the grid
        /// </summary>
        protected IGrid m_Grid = null;

        /// <summary>
        /// m_ControllerTarget is used to get controller target that includes logical infos
        /// </summary>
        private ICoreObject m_ControllerTarget = null;

        /// <summary>
        /// m_SelectedModuleCoreObject is used get details of selected controller object
        /// </summary>
        protected ICoreObject m_SelectedModuleCoreObject = null;

        /// <summary>
        /// m_DeletedTag is used to track the opeartion of deleting tag
        /// </summary>
        private string m_DeletedTag = null;

        /// <summary>
        /// m_DeletedRowIdentifier at tracking the gridrow when an opeartion of deletion method is called
        /// </summary>
        private GridRowItem m_DeletedRowIdentifier = null;

        /// <summary>
        /// Used for dispose pattern
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// IIoTagsAccess object to fetch required io channel information from the scope object
        /// </summary>
        private IIoTagsAccess m_IoTagsAccess;

        /// <summary>
        /// m_view is to check if the view associted to the grid is readOnly view or not
        /// </summary>
        private IIoTagView m_view = null;
        #endregion

        #region IoTagControllerBase Properties
        /// <summary>
        /// Gets whether the grid is readOnly or not
        /// </summary>
        internal bool ReadOnly
        {
            get
            {
                // A controller without a view is treated as editable.
                return m_view == null ? false : m_view.ReadOnly;
            }
        }

        /// <summary>
        /// Gets the grid data
        /// </summary>
        internal GridViewData m_ViewData
        {
            get
            {
                return m_Grid.Body.GridData as GridViewData;
            }
        }

        /// <summary>
        /// Module consists of all IO tags selected from PLC tag Table
        /// </summary>
        internal IConfigBase SelectedModuleConfigObject
        {
            get
            {
                return m_SelectedModuleConfigObject;
            }
        }

        /// <summary>
        /// Gets the current WorkingContext
        /// </summary>
        internal IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// IoTagCommandTarget Controller
        /// </summary>
        internal IoTagCommandTarget IoTagCommandTarget
        {
            get
            {
                // Created on first use and bound to this controller.
                if (m_IoTagCommandTarget == null)
                {
                    m_IoTagCommandTarget = new IoTagCommandTarget(this);
                }
                return m_IoTagCommandTarget;
            }
        }

        /// <summary>
        /// Current control target
        /// </summary>
        internal ICoreObject ControllerTarget
        {
            get
            {
                // Resolved once from the selected module and then cached. It stays null while no
                // module is selected.
                if (m_ControllerTarget == null && m_SelectedModuleCoreObject != null)
                {
                    m_ControllerTarget = TagUtility.GetControllerTarget(m_SelectedModuleCoreObject, m_SelectedModuleCoreObject.LoadHwcnBasicsFacadeDlc());
                }
                return m_ControllerTarget;
            }
        }

        /// <summary>
        /// Property used to get the hiddencolumns
        /// </summary>
        protected IDictionary<string, List<string>> Hiddencolumns
        {
            get
            {
                return m_view.HiddenColumnInfo();
            }
        }
        #endregion
        #region IoTagControllerBase Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">IIoTagView instance</param>
        /// <param name="workingContext">IWorkingContext instance</param>
        /// <param name="coreObject">ICoreObject instance</param>
        public IoTagControllerBase(IIoTagView view, IWorkingContext workingContext, ICoreObject coreObject)
        {
            m_view = view;
            if (m_view != null)
            {
                m_Grid = m_view.GetGrid();
            }
            m_WorkingContext = workingContext;
            // Without a working context there is no IO tag access, and every channel-loading
            // method returns without rows.
            m_IoTagsAccess = m_WorkingContext?.DlcManager.Load(typeof(IoTagsAccess).FullName) as IIoTagsAccess;
            m_SelectedModuleCoreObject = coreObject;
            disposedValue = false;
            m_SelectedModuleConfigObject = TagUtility.GetConfigObjectFromCoreObject(m_SelectedModuleCoreObject);
        }

        #endregion
        #region IoTagControllerBase Methods

        /// <summary>
        /// This method checks if a old tag is alraedy existing in the controller if not it creates a new tag.
        /// </summary>
        /// <param name="editedRow">row at which a new tage has to be created</param>
        /// <param name="tagName">new tag name</param>
        internal void CreateNewTag(ITagRowItem editedRow, string tagName)
        {
            // On a CPU an existing tag at the row is renamed through a command rather than created
            // again. When more than one tag matches the row, nothing is done.
            if (DeviceItemType.IsCpu(m_SelectedModuleCoreObject))
            {
                var oldTags = GetExactMatchingTagsAtSelectedRow(editedRow);
                if (oldTags == null || oldTags.Count == 0)
                {
                    CreateIOTag(editedRow, tagName);
                }
                else if (oldTags.Count == 1)
                {
                    // Ordinal comparison, so a change only in letter case still counts as a
                    // rename.
                    if (string.Compare(oldTags[0].Name, tagName, StringComparison.Ordinal) != 0)
                        InvokeTagOperation("Common.SetProperty", editedRow, tagName, TagOperation.UpdateName);
                }
            }
            else
            {
                // Outside a CPU a tag is always created, without looking for an existing one.
                CreateIOTag(editedRow, tagName);
            }
        }

        /// <summary>
        /// Sets the new value to model and the view. Since the model update is necessary.
        /// at this point. Otherwise the update of the model doesn't occur until leaving the grid.
        /// </summary>
        /// <returns></returns>
        internal string SetChannelName(string tagName, ITagRowItem gridRow)
        {
            // Returns an empty string when the row has no channel or the channel has no name
            // value. Otherwise it returns the value held after the update, which is the old name
            // if validation failed or the property is read-only.
            if ((gridRow?.IoChannel) == null)
            {
                return string.Empty;
            }

            IPropertyAdapter namePropertyAdapter = GridViewData.GetPropertyContainer(gridRow.IoChannel as IBrowsable)[IoChannelConstants.IoChannelName];

            if (namePropertyAdapter.PropertyValue == null)
            {
                return string.Empty;
            }

            // the old value does not equal the new value.
            if (namePropertyAdapter.PropertyValue.ToString() != tagName)
            {
                // Validation runs before the model is written, so an invalid name never reaches
                // the model.
                IPropertyValidateValue validateValue = ((IServiceProvider)namePropertyAdapter).GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;
                if (validateValue == null)
                {
                    throw new IoChannelException("NamePropertyAdapter has no IPropertyValidateValue interface.");
                }

                if (validateValue.ValidateValue(tagName, null, System.Globalization.CultureInfo.CurrentCulture, new RolloutInfo()))
                {
                    // A read-only name property is left unchanged without any error.
                    if (!namePropertyAdapter.ReadOnly)
                        namePropertyAdapter.PropertyValue = tagName;
                }
                else
                {
                    // An invalid name is discarded by reloading the grid from the model.
                    m_view.ReloadGridData();
                }
            }

            // In the global properties dialog the grid is refreshed even when the name is
            // unchanged.
            if ((m_view as IView)?.ViewFrame.ViewId == "Global_Properties_Dialog")
            {
                m_view.RefreshGrid();
            }

            return namePropertyAdapter.PropertyValue.ToString();
        }

        /// <summary>
        /// This Method stores the details for Invoking a tag operation
        /// </summary>
        /// <param name="commandString">Command which needs to be invoked as part of tag operation</param>
        /// <param name="gridRowItem">Grid row on which the tag operation is done</param>
        /// <param name="newValue">New value that must be updated w.r.t. tag operation</param>
        /// <param name="tagOperation">Tag operation needs to be done</param>
        internal void InvokeTagOperation(string commandString, ITagRowItem gridRowItem, string newValue, TagOperation tagOperation)
        {

            // The command reads the row's property container, the edit action and the new value
            // from these named arguments.
            NameObjectCollection arguments = new NameObjectCollection
            {
                // for create command
                { "TagPropertyContainer", gridRowItem.PropertyContainer },
                { "EditAction", tagOperation },
                { "NewValue", newValue }
            };
            IoTagCommandTarget.CreateAndExecuteCommand(commandString, arguments);
        }

        /// <summary>
        /// This Method retrives the IOTag available in the row
        /// </summary>
        /// <param name="row">Grid row to retrieve the io tags</param>
        /// <returns>List of IO tags associates with a grid row</returns>
        internal IList<IBLTag> GetExactMatchingTagsAtSelectedRow(ITagRowItem row)
        {
            // Always returns a list, empty when the row, its address or a match is missing.
            IList<IBLTag> tags = new List<IBLTag>();
            if (row == null || row.Address == null)
            {
                return tags;
            }

            // Addresses containing "%M" have no IO channel. Their tag is looked up among the
            // controller target tags by logical address, giving at most one entry.
            if (row.Address.Contains("%M"))
            {
                IBLTag tag = GetPlcClockOrSystemMemoryTagAtLogicalAddress(row.Address);


                if (tag == null)
                {
                    return tags;
                }
                tags.Add(tag);
            }
            else
            {
                 if (row.IoChannel != null)
                    tags = row.IoChannel.ExactMatchBLTagCollection.ToList<IBLTag>();
            }
            return tags;
        }

        /// <summary>
        /// This method sets the comments inside the new tag created by passing a default tag name and sets comments in it.
        /// </summary>
        /// <param name="rowIdentifier">grid row instance</param>
        /// <param name="tagComment">comments from the grid column</param>
        internal void CreateIOTagOnNewCommentAdded(ITagRowItem rowIdentifier, string tagComment)
        {
            // A comment typed on a row without a tag first creates a tag named "Tag_1". The
            // comment is set only if a name came back.
            var ioTag = CreateIOTag(rowIdentifier, "Tag_1");
            if (!string.IsNullOrEmpty(ioTag))
                InvokeTagOperation("Common.SetProperty", rowIdentifier, tagComment, TagOperation.UpdateComment);
        }

        /// <summary>
        /// This method retrives the view data from the selected view cell/area
        /// </summary>
        /// <returns>string[] of selected columns from a selected view cell/area</returns>
        internal string[] GetSelectedColumnsInfo()
        {
            return TagUtility.GetColumnsFromFirstSelectedArea(m_Grid);
        }

        /// <summary>
        /// This method retrives the view data from the selected view cell/area
        /// </summary>
        /// <returns>ITagRowItem[] that has total information about selected rows in the tag editor</returns>
        internal ITagRowItem[] GetSelectedRowsInfo()
        {
            return TagUtility.GetValidRowsFromFirstSelectedArea(m_Grid);
        }

        /// <summary>
        /// This method does the copy operation when user enables the copy button
        /// </summary>
        /// <param name="isCommadTransaction">Flag to determine whether it has to be processed as part of command transaction or not</param>
        internal void ProcessTagsCopyRequest(bool isCommadTransaction)
        {

            if (m_WorkingContext == null)
                return;

            using (IClipboardUtility copyUtility = ClipboardUtility.CreateSourceSiteUtility(m_WorkingContext))
            {
                if (copyUtility.Formatter == null)
                    return;

                ITextGridFormatter formatter = copyUtility.FormatterCache.GetWritableFormatter(typeof(ITextGridFormatter)) as ITextGridFormatter;

                if (formatter == null)
                    return;

                IFormatterCache formatterCache = copyUtility.FormatterCache;

                ArrayList selectedAreas = TagUtility.GetSelectedAreaList(m_Grid);

                if (selectedAreas == null)
                    return;

                // The clipboard block is as wide as the widest selected area and as tall as the
                // rows of all areas together. Empty or invalid rows are not counted.
                int copiedRows = 0;
                int copiedColumns = 0;
                foreach (AreaDescription area in selectedAreas)
                {

                    if (area == null)
                        continue;

                    int noOfSelectedColumns = area.ColumnIdentifiers.Length;

                    if (copiedColumns < noOfSelectedColumns)
                    {
                        copiedColumns = noOfSelectedColumns;
                    }

                    ITagRowItem[] rows = GetValidSelectedNonEmptyGridRows(area.RowIdentifiers);

                    if (rows.Length == 0)
                        continue;


                    copiedRows += rows.Length;

                    

                    if (rows.GetLength(0) > 0)
                    {
                        foreach (ITagRowItem tagItem in rows)
                        {
                            // Each row's tag also supplies its own copy data to the formatter
                            // cache, in addition to the text grid written below.
                            GetCopySource(tagItem, formatterCache);
                        }
                    }
                  
                }

                formatter.ColumnCount = copiedColumns;
                formatter.RowCount = copiedRows;

                PerformCopyToClipboardOperation(formatter, selectedAreas);


                // When the copy belongs to a command transaction, the formatter is put into
                // no-snapshot mode before the clipboard is set.
                if (isCommadTransaction)
                    ((IIndependentFormatterConfiguration)copyUtility.Formatter).SetNoSnapshotMode();
                copyUtility.ClipboardService.SetClipboardData(copyUtility.DataObject);
            }
        }


        /// <summary>
        /// This method does the paste operation where, user enables the paste button
        /// </summary>
        internal void ProcessTagsPasteRequest()
        {
            if (m_WorkingContext == null)
                return;

            using (IClipboardUtility pasteUtility = ClipboardUtility.CreateDestinationSiteUtility(m_WorkingContext))
            {
                ITextGridFormatter formatter = pasteUtility.FormatterCache.GetReadOnlyFormatter(typeof(ITextGridFormatter)) as ITextGridFormatter;

                if (formatter == null)
                    return;

                AreaDescription selectedArea = TagUtility.GetFirstSelectedArea(m_Grid);

                if (selectedArea == null)
                    return;

                ITagRowItem[] rows = GetValidSelectedNonEmptyGridRows(selectedArea.RowIdentifiers);

                if (rows.Length == 0)
                    return;

                //Get the Start Paste Row
                ITagRowItem pasteStartRowIdentifier = rows[0];

                // The insert/overwrite choice is offered only when the name column is pasted and
                // the target rows already hold tags. Cancelling gives mode None, so nothing is
                // pasted.
                if (UserTagHelper.CheckIfAnyTagExistsOnPasteRequest(m_ViewData, pasteStartRowIdentifier.Address, formatter.RowCount)
                    && selectedArea.ContainsColumnIdentifier("Text_Name"))
                {
                    using (InsertOverwriteDialog dlg = new InsertOverwriteDialog())
                    {
                        dlg.Text = new MultiLanguageString("HeadingPasteDlg", typeof(TagWindowResources)).ToString();
                        dlg.InsertRadioButtonText = new MultiLanguageString("MsgPasteDlgInsert", typeof(TagWindowResources)).ToString();
                        dlg.OverwriteRadioButtonText = new MultiLanguageString("MsgPasteDlgOverwrite", typeof(TagWindowResources)).ToString();
                        dlg.FillOutMode = dlg.ShowDialog() == DialogResult.OK ? dlg.FillOutMode : AutoFilloutMode.None;
                        switch (dlg.FillOutMode)
                        {
                            case AutoFilloutMode.OnlyFillRows:
                                UpdateTagsOnPasteRequest(formatter, selectedArea, pasteStartRowIdentifier, true);
                                break;

                            case AutoFilloutMode.InsertAndOverwrite:
                                UpdateTagsOnPasteRequest(formatter, selectedArea, pasteStartRowIdentifier, false);
                                break;

                            case AutoFilloutMode.None:
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // Without a conflict, or when the name column is not pasted, existing tags are
                    // overwritten.
                    UpdateTagsOnPasteRequest(formatter, selectedArea, pasteStartRowIdentifier, false);
                }
            }
        }

        /// <summary>
        /// This method checks if the selected row is valid or not
        /// </summary>
        /// <returns>bool based on the result</returns>
        internal bool IsInValidSelectedRow()
        {
            ITagRowItem[] rows = TagUtility.GetValidRowsFromFirstSelectedArea(m_Grid);
            // True when nothing valid is selected or the only selected row is read-only. A
            // multi-row selection is always valid here.
            return (rows == null || rows.Length == 0
                || (rows.Length == 1 && UserTagHelper.IsReadonlyRow(rows[0])));
        }

        /// <summary>
        /// This method does the delete operation where, user enables the delete button
        /// </summary>
        internal void ProcessTagsDeleteRequest()
        {

            ArrayList selectedAreaList = TagUtility.GetSelectedAreaList(m_Grid);

            if (selectedAreaList == null)
                return;

            foreach (AreaDescription selectedAreaDescription in selectedAreaList)
            {
                if (selectedAreaDescription == null)
                    continue;

                string[] selectedColumns = selectedAreaDescription.ColumnIdentifiers;

                bool isNameColumnSelected = selectedAreaDescription.ContainsColumnIdentifier("Text_Name");
                bool isCommentColumnSelected = selectedColumns.Contains("Text_Comment");

                // The branches are tried in order. A name-column selection that covers fewer than
                // all columns but one clears tag names, and a true result ends the whole request,
                // so later selected areas are left untouched.
                if (isNameColumnSelected && selectedColumns.Length < m_Grid.Body.Columns.Count - 1)
                {
                    ITagRowItem[] selectedRows = GetValidSelectedNonEmptyGridRows(selectedAreaDescription.RowIdentifiers);

                    if (selectedRows.Length == 0)
                        continue;

                    if (DeleteTagNameBySelection(selectedRows))
                        break;

                }

                else if (isCommentColumnSelected && selectedColumns.Length <= 4)
                {
                    // A selection of at most 4 columns that includes the comment column clears
                    // only the comments and keeps the tags.
                    DeleteTagCommentsBySelection(selectedAreaDescription);
                }

                else if (isNameColumnSelected && isCommentColumnSelected)
                {
                    // Only a selection that includes both name and comment and matches neither
                    // branch above deletes whole tags.
                    DeleteTagsBySelectionOfRows(selectedAreaDescription);
                }
            }
        }

        /// <summary>
        /// This method does the automatic increment of Tags when the user enables autofillout feature.It
        /// uses  autoFillOutArea for autofillout processing
        /// </summary>
        internal void ProcessAutoFillOutTags(AutoFillOutEventArgs eventArgs)
        {
            if (eventArgs == null || eventArgs.AutoFillOutArea == null)
            {
                return;
            }

            ITagRowItem[] autoFillOutRows = GetValidSelectedNonEmptyGridRows(eventArgs.AutoFillOutArea.RowIdentifiers);

            if (autoFillOutRows == null || autoFillOutRows.Length == 0)
                return;

            SelectionManager selectionManager = m_Grid.Body.SelectionManager as SelectionManager;

            if (selectionManager == null || selectionManager.AutoFillDirection == SelectionManagerMovingDirections.None)
                return;

            ITagRowItem referredRow;

            // Downward autofill numbers from the first row of the area, and upward autofill
            // numbers from the last row.
            if (selectionManager.AutoFillDirection == SelectionManagerMovingDirections.Down)
            {
                referredRow = autoFillOutRows[0];

                if (referredRow == null)
                    return;
                AutoFillDownwardDirection(referredRow, autoFillOutRows, eventArgs);

            }
            else if (selectionManager.AutoFillDirection == SelectionManagerMovingDirections.Up)
            {
                referredRow = autoFillOutRows[autoFillOutRows.Length - 1];

                if (referredRow == null)
                    return;
                AutofillUpwardDirection(referredRow, autoFillOutRows, eventArgs);
            }
        }

        /// <summary>
        /// This method helps to get the tag table from the controller target; 
        /// </summary>
        /// <param name="tagTableName">tagTableName for which the coreobject needs to be returned</param>
        /// <returns>return the coreobject of the tagtable</returns>
        internal ICoreObject GetTagTable(string tagTableName)
        {
            if (ControllerTarget == null)
                return null;

            var tagTableObjectType = ControllerTarget.Persistence.Meta.GetObjectType(typeof(TagTableData).FullName);

            // Only tag tables with active links to the controller target are searched. The first
            // one whose name matches exactly, with case, is returned.
            using (ICoreObjectCollection inverseTargets = ControllerTarget.GetLinkedObjects(TagTableData.InRelations.InverseTarget, tagTableObjectType,
            GetLinkedObjectsFlags.ReturnReadable | GetLinkedObjectsFlags.OnlyActiveLinks))
            {
                if (inverseTargets == null)
                    return null;

                foreach (ICoreObject inverseTarget in inverseTargets)
                {
                    if (string.CompareOrdinal(((ICoreAttributes)inverseTarget.GetAttributeSet(typeof(ICoreAttributes))).Name, tagTableName) == 0)
                        return inverseTarget;
                }
            }

            return null;
        }

        /// <summary>
        /// If the given module has properties to create io channels and tags, 
        /// returns an io channels collection else null.
        /// Returns true if the properties are found irrespective of the data availability.
        /// </summary>
        internal bool ShowTagsUsingIoChannelSupportedAttribute(ICoreObject coreObject)
        {

            bool ioChannelSupported;

            // Returns false only when the attribute cannot be read. Once it is read the method
            // returns true, even if no channel data was found.
            if (CoreAttributeAccess.GetAttribute(coreObject, "IoChannelSupported",
                        null, out ioChannelSupported, false, true) != CoreAttributeAccess.AccessCode.NoError)
                return false;


            // A module without IO channel support hides the grid but still counts as handled.
            if (ioChannelSupported == false)
            {
                m_view.ShowGrid(false);
                return true;
            }
            bool isModuleDataAvailable = ShowIoChannels(coreObject);
            m_view.ShowGrid(isModuleDataAvailable);
            return true;
        }

        /// <summary>
        /// This method determines the different types of subtypes of the given module and 
        /// obtains the tags from scope object accordingly.
        /// </summary>
        internal bool ShowTagsUsingSubtype(ICoreObject coreObject)
        {
            // A CPU is checked before the subtype is read and shows its clock/system memory tags
            // and submodule channels. Bus system subtypes show nothing.
            if (DeviceItemType.IsCpu(coreObject))
                return ShowPlcClockMemoryTags(coreObject);

            Subtype sub = Subtype.Get(coreObject);
            if (sub.BusSystem == true)
                return false;

            if (DeviceItemType.IsHeadmodule(coreObject))
            {
                if (sub.SystemASiSlave || sub.SystemASiMultiSlave || sub.DpASiMaster || sub.DSStarter || sub.DSStarter3RW5 || sub.M200D || sub.IeASiMaster || sub.SafetyRelay)
                {
                    return ShowIoTagsForSignalModules(coreObject);
                }
                else if (UserTagHelper.IsContainsIntegratedSubmodules(sub))
                {
                    return AddChannelsFromIntegratedSubmodulesOfSlaves(coreObject);

                }
                else
                {
                    return ShowTagsForInvisibleIoRef(coreObject);
                }
            }
            else if (UserTagHelper.IsSignalModule(sub) || sub.SystemASiMaster)
            {
                return ShowIoTagsForSignalModules(coreObject);
            }
            else if (DeviceItemType.IsDevice(coreObject))
            {
                // A device is walked child by child using subtype rules. A child that is itself a
                // device is walked in the same way.
                ShowDeviceTags(coreObject, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the headmodule containing the clock memory
        /// </summary>
        /// <param name="coreObject">head module or the CPU containing the clock memory properties</param>
        /// <returns>returns the headmodule containing the plc clock memory properties, if the property is not found returns null</returns>
        internal ICoreObject GetModuleContainingClockMemory(ICoreObject coreObject)
        {
            return UserTagHelper.GetModuleContainingClockMemory(coreObject);
        }

        /// <summary>
        /// Gets the headmodule containing the quality info property
        /// </summary>
        /// <param name="coreObject">Device  containing the headmodule with quality info property</param>
        /// <returns>returns the headmodule containing the quality info, if the property is not found returns null</returns>
        internal ICoreObject GetModuleContainingQualityInfo(ICoreObject coreObject)
        {
            return UserTagHelper.GetModuleContainingQualityInfo(coreObject);
        }

        /// <summary>
        /// Shows the udt error infos.
        /// </summary>
        /// <param name="udtErrorInfos">The udt error infos.</param>
        /// <param name="grid">The grid.</param>
        internal void ShowUdtErrorInfos(IDictionary<string, IErrorInfo> udtErrorInfos, IGrid grid)
        {
            UserTagHelper.ShowUdtErrorInfos(udtErrorInfos, grid);
        }

        /// <summary>
        /// GetValidSelectedNonEmptyGridRows gets the valid non empty selected grid rows
        /// </summary>
        /// <param name="rowObjects">Grid row items which needs to be cast</param>
        /// <returns> returns the valid grid rows</returns>
        internal ITagRowItem[] GetValidSelectedNonEmptyGridRows(object[] rowObjects)
        {
            return UserTagHelper.GetValidSelectedNonEmptyGridRows(rowObjects);
        }
        /// <summary>
        /// Determines whether the specified row is read only.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>
        /// 	<c>true</c> if the specified row is read only; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsReadonlyRow(ITagRowItem row)
        {
            return UserTagHelper.IsReadonlyRow(row);
        }

        #region Command invocartion methods

        /// <summary>
        /// create and execute  commands
        /// </summary>
        /// <param name="cmd">Indicates the command string</param>
        /// <param name="args">Command name objects</param>
        internal void CreateAndExecuteCommand(string cmd, NameObjectCollection args)
        {
            IoTagCommandTarget.CreateAndExecuteCommand(cmd, args);
        }
        /// <summary>
        /// Ensures new tags are allowed to copy
        /// </summary>
        /// <param name="selectedNumberOfColumns">total columns in which the selection is done</param>
        /// <returns>true if copy enabled</returns>
        internal bool CanCopy(string[] selectedNumberOfColumns)
        {
            return IoTagCommandTarget.CanCopy(selectedNumberOfColumns);
        }

        /// <summary>
        /// Ensures new tags are allowed to paste
        /// </summary>
        /// <param name="selectedNumberOfColumns">total columns in which the selection is done</param>
        /// <returns>true if the paste feautre is enabled</returns>
        internal bool CanPaste(string[] selectedNumberOfColumns)
        {
            return IoTagCommandTarget.CanPaste(selectedNumberOfColumns);
        }

        /// <summary>
        /// Ensures new tag are allowed to delete
        /// </summary>
        /// <param name="selectedNumberOfColumns">total columns in which the selection is done</param>
        /// <returns>true if delete enabled</returns>
        internal bool CanDelete(string[] selectedNumberOfColumns)
        {
            return IoTagCommandTarget.CanDelete(selectedNumberOfColumns);
        }

        #endregion


        /// <summary>
        /// This Method will delete all tags in the Name and does not remove the rows
        /// </summary>
        /// <param name="numberOfSelectedRows">Selectedrows in IO tag window grid</param>
        /// <returns>true if an error is found while deleting otherwise false</returns>
        private bool DeleteTagNameBySelection(ITagRowItem[] numberOfSelectedRows)
        {
            // If any selected name cell is already in error, the view is flagged and nothing is
            // deleted.
            foreach (GridRowItem row in numberOfSelectedRows)
            {
                Cell nameCell = m_Grid.Body.Cells["Text_Name", row] as Cell;

                if (nameCell != null
                    && nameCell.Editor != null
                    && nameCell.Editor.ErrorInfo.ErrorState == ErrorState.Error)
                {
                    m_view.DeleteCellErrorActive = true;
                    return true;
                }
            }

            // iterate over all selected rows and delete the tags
            foreach (GridRowItem row in numberOfSelectedRows)
            {
                // Clears only the first selected row that has a name, then stops. The cleared name
                // and its row are kept in m_DeletedTag and m_DeletedRowIdentifier so the deletion
                // can be tracked later.
                TagPropertyAdapter namePropertyAdapter = row.PropertyContainer[IoChannelConstants.IoChannelName] as TagPropertyAdapter;

                if (namePropertyAdapter != null && namePropertyAdapter.PropertyValue != null)
                {
                    string tagName = namePropertyAdapter.PropertyValue.ToString();

                    if (!string.IsNullOrEmpty(tagName))
                    {
                        m_DeletedTag = tagName;
                        m_DeletedRowIdentifier = row;
                        namePropertyAdapter.PropertyValue = string.Empty;
                        m_view.DisplayErrorOnEmptyText(row, namePropertyAdapter);
                        // Returns true after one name is cleared, which stops
                        // ProcessTagsDeleteRequest. Rows without a name make it return false so
                        // the next selected area is tried.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The tag deleteIconoperation requires addition of one of the grid row to the selected grid row inorder to delete the tag.
        /// This method provides the grid row to track the deletion completion. 
        /// </summary>
        internal void UpdateDeletedRowIdentifier()
        {
            // Resets the deletion tracking. m_DeletedTag becomes empty rather than null.
            m_DeletedRowIdentifier = null;
            m_DeletedTag = string.Empty;
        }

        internal string GetDeletedTagName()
        {
            return m_DeletedTag;
        }

        internal bool IsaValidDeletedRow()
        {
            // True when no deletion is tracked or when the tracked row has a name again.
            return (m_DeletedRowIdentifier == null || !string.IsNullOrEmpty(m_DeletedRowIdentifier.TagName));
        }
        internal void Refresh()
        {
            m_view.RefreshGrid();
        }

        internal string GetViewFrameID()
        {
            return (m_view as IView)?.ViewFrame.ViewId;
        }

        /// <summary>
        /// returns whether the delete tag operation has error in it.
        /// </summary>
        internal bool isDeleteCellErrorActive()
        {
            return m_view.DeleteCellErrorActive;
        }
        /// <summary>
        /// Initialise the grid each time it refreshes
        /// </summary>
        internal void SetGrid()
        {
            if (m_view != null)
            {
                // The grid is fetched from the view again because the view may supply a new grid
                // after a refresh.
                m_Grid = m_view.GetGrid();
            }
        }
        #region Privatr Methods

        /// <summary>
        /// Gets the copy source 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="formatterCache"></param>
        private void GetCopySource(ITagRowItem row, IFormatterCache formatterCache)
        {
            ICoreObject ioTag = GetIoTagFromSelectedRow(row);

            if (ioTag == null)
                return;

            IClipboardSource clipboardSource = ((IServiceProvider)ioTag).GetService(typeof(IClipboardSource)) as IClipboardSource;

            if (clipboardSource != null)
            {
                clipboardSource.ProvideCopyData(formatterCache, true);
            }
        }

        /// <summary>
        /// Creates new IO Tag
        /// </summary>
        /// <param name="rowIdentifier">grid row</param>
        /// <param name="tagName">default new tagName</param>
        private string CreateIOTag(ITagRowItem rowIdentifier, string tagName)
        {
            m_view.CreateTagIcon(rowIdentifier);
            return SetChannelName(tagName, rowIdentifier);
        }

        /// <summary>
        /// Retrieves the plc clock or system memory tag based on the logical address
        /// </summary>
        /// <param name="tagAddress">logical address of the channel</param>
        /// <returns>tag - plc clock or system memory; null - unavailable</returns>
        private IBLTag GetPlcClockOrSystemMemoryTagAtLogicalAddress(string tagAddress)
        {
            ITagService tagService = UserTagHelper.GetTagService(m_WorkingContext);

            if (ControllerTarget == null || tagService == null || string.IsNullOrEmpty(tagAddress))
            {
                return null;
            }

            var systemMemoryTags = tagService.FindControllerTargetTags(ControllerTarget);
            if (systemMemoryTags != null)
            {
                // The first tag whose logical address matches exactly is returned.
                return systemMemoryTags.Cast<IBLTag>().FirstOrDefault(tag => tag.LogicalAddress == tagAddress);
            }
            return null;
        }

        /// <summary>
        /// Gets the tag from respective tagrow if it exists
        /// </summary>
        /// <param name="row">Tags grid rows</param>
        /// <returns>returns the corresponding tags for the give grid row</returns>
        private ICoreObject GetIoTagFromSelectedRow(ITagRowItem row)
        {
            var tags = GetExactMatchingTagsAtSelectedRow(row);
            if (tags == null || tags.Count == 0)
                return null;

            // Only the first matching tag is copied.
            IBLTag tag = tags[0];
            return (tag != null) ? ((IBusinessLogicObject)tag).CoreObject : null;
        }
        /// <summary>
        /// Does the copying operation
        /// </summary>
        /// <param name="formatter">ITextGridFormatter instance</param>
        /// <param name="selectedAreaList">Array list of grid rows and columns that gets copied</param>
        private void PerformCopyToClipboardOperation(ITextGridFormatter formatter, ArrayList selectedAreaList)
        {
            // rowCount runs across all areas, so the rows of a second area continue below those of
            // the first in the text grid.
            int rowCount = 0;
            foreach (AreaDescription selectedArea in selectedAreaList)
            {
                if (selectedArea == null)
                    continue;

                ITagRowItem[] viewRows = GetValidSelectedNonEmptyGridRows(selectedArea.RowIdentifiers);
                if (viewRows.Length == 0)
                    continue;

                string[] availableHeader = selectedArea.ColumnIdentifiers;

                if (availableHeader == null)
                    continue;

                IAreaData areaModelData = m_ViewData.RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows));

                if (areaModelData == null)
                    continue;

                foreach (ITagRowItem viewRowItem in viewRows)
                {
                    // The "Tag_Icon" column is skipped before columnCount is incremented, so it
                    // takes no column in the clipboard text.
                    int columnCount = 0;
                    foreach (string header in availableHeader)
                    {
                        // the button column is inserted by the copy/paste feature
                        // because of a problem with the CheckedListBoxColumn
                        // we have to exclude this column.
                        if (header == "Tag_Icon")
                            continue;


                        using (CellDescription cellDescription = areaModelData[header, viewRowItem])
                        {
                            if (cellDescription != null)
                            {
                                object cellValue = cellDescription.Content?.ReadAttribute();
                                if (cellValue == null)
                                {
                                    columnCount++;
                                    continue;
                                }

                                string tagContent = cellValue.ToString();
                                formatter.SetTextAt(rowCount, columnCount, tagContent);
                            }
                        }
                        columnCount++;
                    }
                    rowCount++;
                }
            }
        }

        /// <summary>
        /// Does the updation operation when a copied item gets pasted
        /// </summary>
        /// <param name="formatter">formatter instance</param>
        /// <param name="selectedArea"> Area decribing the rows and columns to be updated</param>
        /// <param name="pasteStartRowIdentifier">grid row at which the paste has to happen</param>
        /// <param name="insertTags">Flag to confirm whether the updation has to be Inserted or Overwritten</param>
        private void UpdateTagsOnPasteRequest(ITextGridFormatter formatter, AreaDescription selectedArea, ITagRowItem pasteStartRowIdentifier, bool insertTags)
        {
            if (selectedArea == null || pasteStartRowIdentifier == null)
            {
                return;
            }
            /// Get the row index of pasteStartRowIdentifier
            int startIndexToPaste = UserTagHelper.GetRowIndexAtAddress(m_ViewData, pasteStartRowIdentifier.Address);

            ///number of rows we need to paste is formatter.RowCount
            int lastRowIndex = startIndexToPaste + formatter.RowCount;
            int formatterRowIndex = 0;
            int VisibleColumnCount = formatter.ColumnCount;

            // Pastes exactly formatter.RowCount grid rows starting at the first selected row,
            // whatever the size of the selection.
            for (int i = startIndexToPaste; i < lastRowIndex; i++)
            {
                ITagRowItem viewRowItem = m_ViewData.RowFromIndex(i) as ITagRowItem;

                // A grid position without a tag row consumes no clipboard row, so the clipboard
                // text moves on to the next real row.
                if (viewRowItem == null)
                    continue;

                // By default the comment is read from clipboard column 4. When column 0 is empty
                // and there is more than one column, the name is read from column 1 instead and
                // the comment from the last column.
                int startColumnIndex = 4;
                string potentialTag = formatter.GetTextAt(formatterRowIndex, 0);
                if (string.IsNullOrEmpty(potentialTag) && VisibleColumnCount > 1)
                {
                    potentialTag = formatter.GetTextAt(formatterRowIndex, 1);
                    startColumnIndex = VisibleColumnCount - 1;
                }

                // In fill-only mode a named row keeps its tag. Its clipboard row is still consumed
                // and is not carried over to the next empty row.
                if (insertTags && !string.IsNullOrEmpty(viewRowItem.TagName))
                {
                    formatterRowIndex++;
                    continue;
                }

                if (!string.IsNullOrEmpty(potentialTag))
                {
                    // If the name column is selected, only names that pass
                    // UserTagHelper.IsValidTag create or rename tags. A paste into the comment
                    // column alone creates a default tag on a row that has no tag yet.
                    if (selectedArea.ContainsColumnIdentifier("Text_Name"))
                    {
                        if (UserTagHelper.IsValidTag(potentialTag))
                        {
                            CreateNewTag(viewRowItem, potentialTag);
                            // A comment is pasted together with a name only when the clipboard
                            // holds more than 4 columns.
                            if (VisibleColumnCount > 4)
                                InvokeTagOperation("Common.SetProperty", viewRowItem, formatter.GetTextAt(formatterRowIndex, startColumnIndex), TagOperation.UpdateComment);

                        }
                    }
                    else if (selectedArea.ContainsColumnIdentifier("Text_Comment"))
                    {
                        if (string.IsNullOrEmpty(viewRowItem.TagName))
                        {
                            CreateIOTagOnNewCommentAdded(viewRowItem, potentialTag);
                        }
                        else
                        {
                            InvokeTagOperation("Common.SetProperty", viewRowItem, potentialTag, TagOperation.UpdateComment);
                        }
                    }
                }
                formatterRowIndex++;
            }
        }

        /// <summary>
        /// This method does the delete operation when user selects rows
        /// </summary>
        /// <param name="selectedArea">selected area in which the delete has to happen</param>
        private void DeleteTagsBySelectionOfRows(AreaDescription selectedArea)
        {
            ITagRowItem[] selectedRows = GetValidSelectedNonEmptyGridRows(selectedArea.RowIdentifiers);

            if (selectedRows.Length == 0)
                return;

            foreach (ITagRowItem row in selectedRows)
            {
                if (row == null || string.IsNullOrEmpty(row.TagName))
                    continue;

                // The icon is removed before the delete command runs. Rows without a tag name are
                // skipped.
                m_view.RemoveTagIcon(row); // remove icon
                InvokeTagOperation("Common.SetProperty", row, string.Empty, TagOperation.DeleteTag);
            }
        }
        /// <summary>
        /// This method does the delete operation for empty comments
        /// </summary>
        /// <param name="selectedArea">selected area in which the delete has to happen</param>
        private void DeleteTagCommentsBySelection(AreaDescription selectedArea)
        {
            ITagRowItem[] selectedRows = GetValidSelectedNonEmptyGridRows(selectedArea.RowIdentifiers);

            if (selectedRows.Length == 0)
                return;

            foreach (ITagRowItem row in selectedRows)
            {
                // Only non-empty comments are cleared, so no command is issued for rows that are
                // already empty.
                if (!string.IsNullOrEmpty(row.Comment))
                    InvokeTagOperation("Common.SetProperty", row, string.Empty, TagOperation.DeleteComment);
            }
        }

        /// <summary>
        /// Handles autofillout in downward direction
        /// </summary>
        /// <param name="referredRow">referered grid row</param>
        /// <param name="autoFillOutRows">array of grid rows that gets autofilled</param>
        private void AutoFillDownwardDirection(ITagRowItem referredRow, ITagRowItem[] autoFillOutRows, AutoFillOutEventArgs eventArgs)
        {
            if (IsInValidAutofill(referredRow, autoFillOutRows, eventArgs))
                return;

            // Index 0 is the referred row. repetitionCount starts at 1 for the row just below it,
            // so with referred row "Tag_1" the rows below get "Tag_2", "Tag_3" and so on.
            for (int i = 1, repetitionCount = 1; i < autoFillOutRows.Length; i++, repetitionCount++)
            {
                CreateTagOnAutofill(referredRow, autoFillOutRows, eventArgs, i, ref repetitionCount, false);
            }
        }

        /// <summary>
        /// Handles autofillout upwards
        /// </summary>
        /// <param name="referredRow">referered tag</param>
        /// <param name="autoFillOutRows">array of grid rows that gets autofilled</param>
        /// <param name="eventArgs">Autofilloutevent arguments</param>
        private void AutofillUpwardDirection(ITagRowItem referredRow, ITagRowItem[] autoFillOutRows, AutoFillOutEventArgs eventArgs)
        {

            if (IsInValidAutofill(referredRow, autoFillOutRows, eventArgs))
                return;
            // Runs from the bottom row, which is the referred row and is skipped by the address
            // check, upwards. repetitionCount is 0 for that row and 1 for the row above it, so
            // numbers grow away from the referred row in both directions.
            for (int i = autoFillOutRows.Length - 1, repetitionCount = 0; i >= 0; i--, repetitionCount++)
            {
                CreateTagOnAutofill(referredRow, autoFillOutRows, eventArgs, i, ref repetitionCount, true);
            }
        }

        /// <summary>
        /// Checks if the given Autofill is valid or not
        /// </summary>
        /// <param name="referredRow">referered tag</param>
        /// <param name="autoFillOutRows">array of grid rows that gets autofilled</param>
        /// <param name="eventArgs">Autofilloutevent arguments</param>
        /// <returns>returns true, if valid else false</returns>
        private bool IsInValidAutofill(ITagRowItem referredRow, IEnumerable<object> autoFillOutRows, AutoFillOutEventArgs eventArgs)
        {
            // An autofill with no named referred row has nothing to number from, so it is rejected
            // without asking the user.
            if (referredRow == null || string.IsNullOrEmpty(referredRow.TagName))
            {
                return true;
            }
            foreach (ITagRowItem row in autoFillOutRows)
            {
                if (row == null || row.Address == referredRow.Address)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(row.TagName))
                {
                    // The insert/overwrite question is asked only when the autofill area reports
                    // no rows and another row in it already has a name. It is asked once, then the
                    // scan stops.
                    if (eventArgs.AutoFillOutArea.NumOfRows == 0)
                    {
                        using (InsertOverwriteDialog dilg = new InsertOverwriteDialog
                        {
                            InsertRadioButtonText = new MultiLanguageString("MsgAutoFillDlgInsert", typeof(TagWindowResources)).ToString(),
                            OverwriteRadioButtonText = new MultiLanguageString("MsgAutoFillDlgOverwrite", typeof(TagWindowResources)).ToString(),
                            FillOutMode = eventArgs.FillOutMode
                        })
                            eventArgs.FillOutMode = dilg.ShowDialog() == DialogResult.OK ? dilg.FillOutMode : AutoFilloutMode.None;
                        break;
                    }
                }
            }
            // Cancelling the dialog sets the mode to None, which rejects the autofill. A mode that
            // was already None is rejected even when no dialog was shown.
            return eventArgs.FillOutMode == AutoFilloutMode.None;
        }

        /// <summary>
        /// Creates tag on autofill container
        /// </summary>
        /// <param name="referredRow">referered tag</param>
        /// <param name="autoFillOutRows">array of grid rows that gets autofilled</param>
        /// <param name="eventArgs">Autofilloutevent arguments</param>
        /// <param name="rowIndex">Row Index from the grid rows</param>
        /// <param name="repetitionCount">Repetition Count which is to be used to increment tagname</param>
        /// <param name="isUpwardAutofill">Flag that indentifies/confirms whether the operation is upwards or downwards</param>
        private void CreateTagOnAutofill(ITagRowItem referredRow, ITagRowItem[] autoFillOutRows, AutoFillOutEventArgs eventArgs, int rowIndex, ref int repetitionCount, bool isUpwardAutofill)
        {
            ITagRowItem row = autoFillOutRows[rowIndex];

            if (row == null || row.Address == referredRow.Address)
                return;

            // In fill-only mode a row that already has a name keeps it. The count is taken back so
            // the next empty row gets the number this row would have used: for referred row
            // "Tag_1", the rows empty, named, empty become "Tag_2", unchanged, "Tag_3".
            if (eventArgs.FillOutMode == AutoFilloutMode.OnlyFillRows && !string.IsNullOrEmpty(row.TagName))
            {
                --repetitionCount;
                return;
            }
            // When the tag table column is part of the autofill area, a new tag is created only
            // for a row that has neither a tag table nor a name. The referred row's tag table is
            // then set on every row that is filled.
            if (eventArgs.AutoFillOutArea.ContainsColumnIdentifier("Text_TagTable"))
            {
                if (string.IsNullOrEmpty(row.TagTable) && string.IsNullOrEmpty(row.TagName))
                {
                    string tagtochange = GetUniqueTagName(referredRow.TagName, repetitionCount, isUpwardAutofill);
                    CreateNewTag(row, tagtochange);
                }
                InvokeTagOperation("Common.SetProperty", row, referredRow.TagTable, TagOperation.UpdateTagtable);

            }
            else
            {
                string newName = GetUniqueTagName(referredRow.TagName, repetitionCount, isUpwardAutofill);
                CreateNewTag(row, newName);
            }
        }

        /// <summary>
        /// Gets the Unique Tagname 
        /// </summary>
        /// <param name="sourceTagName">Tag based on which the new tag has to be generated</param>
        /// <param name="repetitionCount">repetition count which defines the times an existing tag has to be incremented</param>
        /// <param name="isUpwardAutofill">flag to define the operation of autofill whether its upwards or downwards</param>
        /// <returns>unique new tag name</returns>
        private string GetUniqueTagName(string sourceTagName, int repetitionCount, bool isUpwardAutofill)
        {
            int index;
            int indexLength;
            string baseName = GetBaseName(sourceTagName, out index, out indexLength);

            ITagService tagService = UserTagHelper.GetTagService(m_WorkingContext);
            // Without a tag service no name can be checked against the controller target, so null
            // is returned. CreateNewTag then receives a null name.
            if (tagService == null)
            {
                return null;
            }

            int count = 0;
            // The new number is the source index plus the row's offset from the referred row. For
            // example, "Tag_07" with repetitionCount 3 gives index 10, and the zero padding below
            // keeps the width at indexLength, giving "Tag_10".
            index += repetitionCount;
            StringBuilder indexString = new StringBuilder(index.ToString(CultureInfo.InvariantCulture));
            // Pads with leading zeros up to the width of the source digits only. "Tag_5" with
            // offset 7 gives "Tag_12", and "Tag_005" with offset 1 gives "Tag_006".
            if (indexString.Length < indexLength)
            {
                indexString.Insert(0, "0", indexLength - indexString.Length);
            }
            string newName;

            IBLTag oldTag;
            // Looks up each candidate name among the tags of the controller target. In upward
            // autofill an existing name gets a "(count)" suffix, for example "Tag_3(1)", and that
            // name is checked again.
            do
            {
                newName = baseName + indexString;
                oldTag = tagService.FindControllerTargetTagByName(newName, ControllerTarget);

                if (oldTag != null)
                {
                    if (!isUpwardAutofill)
                        break;
                    ++count;
                    newName = newName + "(" + count + ")";
                    ++repetitionCount;
                    oldTag = tagService.FindControllerTargetTagByName(newName, ControllerTarget);
                }
            } while (oldTag != null);

            return newName;
        }

        /// <summary>
        /// Gets the Base name for the tag for the given tagName
        /// </summary>
        /// <param name="sourceTagName">tag based on which new tag has to be generated</param>
        /// <returns>the base name of the tag</returns>
        private string GetBaseName(string sourceTagName, out int index, out int indexLength)
        {
            // Splits a tag name into a base text and a trailing number, for example "Tag_12(3)"
            // gives base "Tag_", index 12 and indexLength 2. A name with no usable trailing number
            // gets an index of 0 and a base that ends in "_".
            string baseName = sourceTagName.Trim();


            // Strips one trailing "(n)" counter before the number is read, so "Motor_5(2)" is
            // numbered from 5. The strip happens only when the text between the brackets parses as
            // an unsigned number with NumberStyles.None, so "()", "(+2)" and "( 2)" stay part of
            // the name.
            if (baseName.EndsWith(")", StringComparison.Ordinal))
            {
                int lastLeftBracketIndex = baseName.LastIndexOf('(');
                uint dummy;
                // lastLeftBracketIndex must be above 0, so a name that starts with "(" is never
                // stripped. The substring length leaves out both brackets, so "(12)" at the end
                // yields "12".
                if (lastLeftBracketIndex > 0 && uint.TryParse(baseName.Substring(lastLeftBracketIndex + 1, baseName.Length - lastLeftBracketIndex - 2), NumberStyles.None, null, out dummy))
                {
                    baseName = baseName.Substring(0, lastLeftBracketIndex).Trim();
                }
            }

            index = -1;
            indexLength = 0;
            int numDigitBegin = -1;
            // Scans backwards for the first non-digit and stops there. numDigitBegin stays -1 only
            // when every character is a digit, for example "007".
            for (int i = baseName.Length - 1; i >= 0 && numDigitBegin < 0; i--)
            {
                if (!Char.IsDigit(baseName, i))
                {
                    numDigitBegin = i + 1;
                }
            }
            // An all-digit name such as "007" becomes index 7, indexLength 3 and an empty base
            // name, so later names come out as bare numbers like "008".
            if (numDigitBegin < 0)
            {
                numDigitBegin = 0;
            }
            if (numDigitBegin < baseName.Length)
            {
                // A digit run too long for int, such as "Tag_99999999999", fails TryParse. The
                // digits then stay in the base name, which becomes "Tag_99999999999_" with index
                // 0.
                if (int.TryParse(baseName.Substring(numDigitBegin), out index) && index >= 0)
                {
                    indexLength = baseName.Length - numDigitBegin;
                    baseName = baseName.Substring(0, numDigitBegin);
                }
                else
                {
                    index = -1;
                }
            }
            // A name without trailing digits, such as "Valve", becomes "Valve_" with index 0. A
            // name that already ends in "_" gets no second underscore.
            if (index < 0)
            {
                if (!baseName.EndsWith("_"))
                {
                    baseName += "_";
                }
                index = 0;
            }
            return baseName;
        }

        /// <summary>
        /// This method decides whether tags of Signal Modules and CPU UDTs has to be obtained or not.
        /// </summary>
        /// <param name="coreObject">The core object that represents the module.</param>
        /// <returns>True if tags are retrievable otherwise fasle</returns>
        private bool ShowIoChannels(ICoreObject coreObject)
        {
            // Order matters here. A head module first tries the integrated submodules of its
            // slaves, then an invisible IO reference, and only then its own signal module
            // channels.
            if (DeviceItemType.IsDevice(coreObject))
            {
                ShowDeviceTags(coreObject, true);
                return true;
            }
            else if (DeviceItemType.IsCpu(coreObject))
            {
                return ShowPlcClockMemoryTags(coreObject);
            }
            else if (DeviceItemType.IsHeadmodule(coreObject))
            {
                //This check is required for DP-Masters having integrated slaves 
                // which themselves have integrated submodules
                if (AddChannelsFromIntegratedSubmodulesOfSlaves(coreObject))
                    return true;

                if (ShowTagsForInvisibleIoRef(coreObject))
                    return true;

            }
            return ShowIoTagsForSignalModules(coreObject);
        }

        /// <summary>
        /// Shows the device tags.
        /// </summary>
        /// <param name="deviceCoreObject">The device core object.</param>
        /// <param name="useIoChannelSupportedAttribute">if set to <c>true</c> [use io channel supported attribute].</param>
        private void ShowDeviceTags(ICoreObject deviceCoreObject, bool useIoChannelSupportedAttribute)
        {
            //Get the core object of all HW object contained in the device
            using (ICoreObjectCollection deviceCoreObjects = deviceCoreObject.GetLinkedObjects(HWObjectData.Children,
                GetLinkedObjectsFlags.ReturnReadable))
            {
                if (deviceCoreObjects == null)
                    return;

                // For each HW object, identify the type and get the tags via channels based on the requirement
                foreach (ICoreObject currentCoreObject in deviceCoreObjects)
                {
                    // Do not retrieve channels belonging to an pluggable submodules. As these are not existing yet.
                    if (IsPluggableSubmodule(currentCoreObject))
                        continue;

                    // The attribute path and the subtype path each call back into ShowDeviceTags
                    // for nested devices and keep the mode they started with.
                    if (useIoChannelSupportedAttribute)
                    {
                        ShowTagsUsingIoChannelSupportedAttribute(currentCoreObject);
                    }
                    else
                    {
                        ShowTagsUsingSubtype(currentCoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is pluggable submodule] [the specified module].
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if [is pluggable submodule] [the specified module]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsPluggableSubmodule(ICoreObject module)
        {
            bool isAutocreated;
            CoreAttributeAccess.GetAttribute(module, "IsAutocreated", typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName, out isAutocreated, false, false);

            // A submodule counts as pluggable when it is not marked as auto-created. Those
            // children are skipped when devices are walked.
            return !isAutocreated && DeviceItemType.IsSubModule(module);
        }

        /// <summary>
        /// Adds the channels from integrated submodules of slaves.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        private bool AddChannelsFromIntegratedSubmodulesOfSlaves(ICoreObject coreObject)
        {
            bool isChannelAdded = false;
            using (ICoreObjectCollection linkedSubObjects = coreObject.GetLinkedObjects(HWObjectData.Children,
            GetLinkedObjectsFlags.ReturnReadable))
            {
                if (linkedSubObjects == null)
                    return false;
                if (linkedSubObjects.Count == 0)
                    return false;
                if (m_IoTagsAccess == null)
                    return false;

                using (IBrowsableCollection ioChannelsOfSubmodules = m_IoTagsAccess.GetIoChannelsOfSignalModules(linkedSubObjects))
                {
                    if (ioChannelsOfSubmodules == null)
                        return false;

                    if (ioChannelsOfSubmodules.Count == 0)
                        return false;

                    // The grid is updated only when at least one channel was found. The device
                    // flag comes from the selected module, not from the object being walked.
                    m_ViewData.UpdateTagEditor(m_Grid, ioChannelsOfSubmodules, DeviceItemType.IsDevice(m_SelectedModuleCoreObject), ReadOnly);
                    isChannelAdded = true;
                }
            }
            return isChannelAdded;
        }

        /// <summary>
        /// Determines wether there are any invisible iRef's that point to a module tagrowitem
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        private bool ShowTagsForInvisibleIoRef(ICoreObject coreObject)
        {
            // Query up the configuration to see whether there are IO references that point to this or another module.
            ICoreObject moduleTarget = TagUtility.GetLeanConfigObjectFromCoreObject(coreObject)
                                .LinkAccess.AttributeAccess.GetAnyAttribute<ICoreObject>(
                                "InvisibleIORef", new AttributeAccessCode(), null);

            // Shows the channels of the module that the invisible IO reference points to, not
            // those of this module.
            return moduleTarget != null && ShowIoTagsForSignalModules(moduleTarget);
        }

        /// <summary>
        /// Retrieves the tags of all signal modules via the channel and submodule access
        /// </summary>
        /// <param name="coreObject">current core object</param>
        /// <returns>Retrieval successful/aborted</returns>
        private bool ShowIoTagsForSignalModules(ICoreObject coreObject)
        {
            if (m_IoTagsAccess == null)
                return false;

            using (IBrowsableCollection signalModulesChannels = m_IoTagsAccess.GetIoChannelsOfSignalModule(coreObject))
            {
                if (signalModulesChannels == null || signalModulesChannels.Count == 0)
                    return false;

                m_ViewData.UpdateTagEditor(m_Grid, signalModulesChannels, DeviceItemType.IsDevice(m_SelectedModuleCoreObject), ReadOnly);

                return true;
            }
        }

        /// <summary>
        /// Retrieves the tags of all CPU via the channel and submodule access
        /// </summary>
        /// <param name="cpu">current core object,which is a PLC CPU module or head module</param>
        /// <returns>Retrieval successful/aborted</returns>
        private bool ShowPlcClockMemoryTags(ICoreObject cpu)
        {
            using (ICoreObjectCollection cpuSubCoreObjects = cpu.GetLinkedObjects(
                                                             HWObjectData.Elements,
                                                             GetLinkedObjectsFlags.ReturnReadable))
            {
                if (cpuSubCoreObjects == null)
                    return false;

                // Clock and system memory tags are added before the submodule channels. The method
                // returns true whenever the element collection exists, even if neither step added
                // rows.
                AddCpuClockandSystemMemoryTags(cpu, cpuSubCoreObjects);

                AddChannelsFromCpuSubmodules(cpuSubCoreObjects);

                return true;
            }
        }



        /// <summary>
        /// Adds the plc clock/system memory Io tags.
        /// </summary>
        /// <param name="cpu">The CPU connected with head module or as CPU</param>
        /// <param name="cpuSubCoreObjects">cpu sub core objects</param>
        private void AddCpuClockandSystemMemoryTags(ICoreObject cpu, ICoreObjectCollection cpuSubCoreObjects)
        {
            if (m_IoTagsAccess == null)
                return;
            var cpuClockandSystemMemoryTags = m_IoTagsAccess.GetCpuClockandSystemMemoryTags(cpu, cpuSubCoreObjects);
            if (cpuClockandSystemMemoryTags.Count != 0)
                m_ViewData.UpdateTagEditor(cpuClockandSystemMemoryTags, DeviceItemType.IsDevice(m_SelectedModuleCoreObject), ReadOnly);
        }

        /// <summary>
        /// Retrieves the io tags of all signal modules on the cpu
        /// </summary>
        /// <param name="cpuSubCoreObjects">core objects meant on the cpu</param>
        private void AddChannelsFromCpuSubmodules(ICoreObjectCollection cpuSubCoreObjects)
        {
            if (m_IoTagsAccess == null)
                return;
            using (IBrowsableCollection ioChannelsOfCpuSubmodules = m_IoTagsAccess.GetIoChannelsOfSignalModules(cpuSubCoreObjects))
            {
                if (ioChannelsOfCpuSubmodules == null || ioChannelsOfCpuSubmodules.Count == 0)
                {
                    return;
                }

                m_ViewData.UpdateTagEditor(
                    m_Grid,
                    ioChannelsOfCpuSubmodules,
                    DeviceItemType.IsDevice(m_SelectedModuleCoreObject),
                    ReadOnly);
            }
        }

        #endregion
        #endregion

        #region Idisposable
        /// <summary>
        /// Used for dispose Pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    m_DeletedTag = null;
                    if (m_DeletedRowIdentifier != null)
                    {
                        m_DeletedRowIdentifier.Dispose();
                        m_DeletedRowIdentifier = null;
                    }
                    // The controller disposes the grid and the tracked deleted row, so the view
                    // must not use that grid after the controller is disposed.
                    if (m_Grid != null)
                    {
                        ((IDisposable)m_Grid).Dispose();
                        m_Grid = null;
                    }
                    m_WorkingContext = null;
                    m_SelectedModuleCoreObject = null;
                    m_SelectedModuleConfigObject = null;
                    m_IoTagCommandTarget = null;
                    m_ControllerTarget = null;
                    m_IoTagsAccess = null;
                    m_view = null;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
