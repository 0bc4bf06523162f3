/*
 * Carries out commands for the call-structure, dependency-structure and resources grids and
 * decides whether such commands are enabled. ExecuteCommand dispatches on the command ID: editor,
 * property, usage, cross-reference, compile and download requests go through
 * ExecuteCommandFromGridContext, which reads the grid's primary selection, builds a platform
 * command through the cached command processor and executes it. Column commands go through
 * SetUserEnableStatus, which walks the grid's column description XML and shows or hides columns,
 * and update commands reapply the control's filter, refresh the grid and reset the palette
 * caption. ExecuteCommand replaces the stored working context with its argument, so later calls
 * use the most recent one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class PIEUIBasics
    {
        private IWorkingContext m_WorkingContext;
        private ICommandProcessor m_CommandProcessor;
        private ISettingsService m_SettingsService;
        /// <summary>
        /// Fetched from the working context held at first read and then cached, so replacing
        /// m_WorkingContext in ExecuteCommand does not change which processor is used.
        /// </summary>
        internal ICommandProcessor CommandProcessor
        {
            get
            {
                if (null == m_CommandProcessor)
                {
                    m_CommandProcessor =
                        WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(m_WorkingContext);
                }
                return m_CommandProcessor;
            }
        }

        /// <summary>
        /// Cached the same way as CommandProcessor, from the context held at first read.
        /// </summary>
        internal ISettingsService SettingsService
        {
            get
            {
                if (null == m_SettingsService)
                {
                    m_SettingsService = WorkingContextExtensionFacade.Instance.GetCommonService<ISettingsService>(m_WorkingContext);
                }
                return m_SettingsService;
            }
        }
        ///<summary>
        /// Constructor for Program Structure.
        ///</summary>
        public PIEUIBasics(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Only the first selected object decides. A type operand is enabled when its linked
        /// program object exists and is not deleted, being deleted or a TRef; an ident is never
        /// enabled; any other object is enabled when it is itself not deleted, being deleted or a
        /// TRef. A null or empty selection gives false.
        /// </summary>
        internal bool EnableContextCommand(ICoreObjectCollection selectedObjects)
        {
            if (null != selectedObjects && selectedObjects.Count > 0)
            {
                if (selectedObjects[0].IsTypeOf(TypeOperandData.FullName))
                {
                    // For a type operand the check moves to the program object it is linked to,
                    // not the operand itself.
                    ICoreObject basedOnObject = selectedObjects[0].GetLinkedObject(
                        TypeOperandData.TypeOperandToProgramObject);
                    if (null != basedOnObject &&
                        !basedOnObject.IsDeleted &&
                        !basedOnObject.IsDeleting &&
                        !basedOnObject.IsTRef)
                    {
                        return true;
                    }
                }
                else if (selectedObjects[0].IsTypeOf(IdentBaseData.FullName))
                {
                    return false;
                }
                else if (
                    !selectedObjects[0].IsDeleted &&
                    !selectedObjects[0].IsDeleting &&
                    !selectedObjects[0].IsTRef)
                {
                    return true;
                }
            }
            // Reached for a null or empty selection, for a type operand whose linked object fails
            // the checks, and for any other object that fails them.
            return false;
        }

        /// <summary>
        /// Always reports that this class handles no command.
        /// </summary>
        internal bool IsResponsible(ICommand command)
        {
            return false;
        }

        /// <summary>
        /// Dispatches on command.CommandID; an ID matching no case returns the preset
        /// FailedCritical result.
        /// </summary>
        internal CommandResult ExecuteCommand(FrameInformation fi, ICommand command,
            string gridServiceId, IDomainGrid domainGrid, IWorkingContext workingContext, string factoryName)
        {

            CommandResult rr = new CommandResult();
            rr.ReturnCode = CommandReturnCodes.FailedCritical;

            // Replaces the stored context, so ExecuteCommandFromGridContext and
            // EnableContextCommandForOpenEditor use the context of the latest call.
            m_WorkingContext = workingContext;

            switch (command.CommandID)
            {
                case "IECPL.OpenEditor":
                case "IECPL.Properties":
                case "IECPL.ShowUsage":
                case "IECPL.CrossReferences":

                    // Drops the six-character "IECPL." prefix, e.g. "IECPL.ShowUsage" becomes
                    // "ShowUsage", the key ExecuteCommandFromGridContext switches on.
                    string commandId =
                        command.CommandID.Substring(6);

                    ICommand c = ExecuteCommandFromGridContext(commandId, domainGrid, factoryName, command);

                    // A null command keeps FailedCritical; otherwise the command's own result is
                    // returned.
                    if (null == c)
                    {
                        rr.ReturnCode = CommandReturnCodes.FailedCritical;
                    }
                    else if (null != c.CommandResult)
                    {
                        rr = c.CommandResult;
                    }

                    break;

                case "IECPL.LoadToDevice":

                    // Download goes through the same helper; the grid is refreshed and the
                    // download's result returned only when it reports Ok and its working context
                    // is not detached, otherwise FailedCritical stays.
                    ICommand compileAndLoadCommand = ExecuteCommandFromGridContext("LoadToDevice", domainGrid,
                        factoryName, command);
                    if (null == compileAndLoadCommand)
                    {
                        rr.ReturnCode = CommandReturnCodes.FailedCritical;
                    }
                    else
                    {
                        if ((compileAndLoadCommand.CommandResult.ReturnCode == CommandReturnCodes.Ok) && compileAndLoadCommand.WorkingContext.IsDetached == false)
                        {
                            domainGrid.RefreshData(gridServiceId);
                            rr = compileAndLoadCommand.CommandResult;
                        }
                    }
                    break;

                case "IECPL.Compile":

                    ICommand compileCommand =
                        ExecuteCommandFromGridContext("Compile", domainGrid, factoryName, command);
                    // A missing compile command reports DidNothing rather than FailedCritical;
                    // otherwise the grid is refreshed whatever the compile's return code.
                    if (null == compileCommand)
                    {
                        rr.ReturnCode = CommandReturnCodes.DidNothing;
                    }
                    else
                    {
                        domainGrid.RefreshData(gridServiceId);
                        rr = compileCommand.CommandResult;
                    }

                    break;
                case "DomainGrid.OptimizeColumnWidth":
                case "DomainGrid.OptimizeAllColumnWidth":
                    // Column width commands are passed straight to the grid, which supplies the
                    // result.
                    rr = domainGrid.Execute(command);
                    break;
                case "IECPL.ShowAllColumns":
                case "CallStructureGrid.IconColumn":
                    // Both IDs go to SetUserEnableStatus: ShowAllColumns shows every hidden
                    // column, IconColumn toggles the IconColumn column.
                    SetUserEnableStatus(command.CommandID, domainGrid);
                    break;

                case "CallStructureGrid.LocalDataObject":
                case "DependencyStructureGrid.CallTimes":
                case "ResourcesGrid.CodeWorkMemory":
                case "ResourcesGrid.DataWorkMemory":

                case "CallStructureGrid.Address":
                case "CallStructureGrid.Details":

                case "CallStructureGrid.LocalDataPath":

                case "DependencyStructureGrid.Address":
                case "DependencyStructureGrid.Details":

                case "CallStructureGrid.CallTimes":
                case "DependencyStructureGrid.IconColumn":
                case "ResourcesGrid.LoadMemory":
                case "ResourcesGrid.WorkMemory":
                case "ResourcesGrid.Retentive":

                    // Each of these IDs toggles the one column whose ID is the text after the dot,
                    // e.g. "ResourcesGrid.Retentive" toggles "Retentive", and the command reports
                    // Ok.
                    SetUserEnableStatus(command.CommandID, domainGrid);

                    rr.ReturnCode = CommandReturnCodes.Ok;
                    break;

                case "IECPL.UpdateDependencyStructure":

                    // The filter must be set before RefreshData so the reloaded grid reflects it;
                    // GetFilter casts fi.Control by factory name, and a factory other than
                    // "CallFactory" or "DependencyFactory" gives a null filter.
                    Object filter = GetFilter(fi.Control, factoryName);
                    domainGrid.SetFilterCondition(gridServiceId, filter);
                    domainGrid.RefreshData(gridServiceId);
                    // The caption resource named here decides which control type
                    // CreateFrameTitleCaption casts fi.Control to.
                    CreateFrameTitleCaption(fi.TargetProgram, fi.Control,
                        "DependencyStructureHeader");
                    rr.ReturnCode = CommandReturnCodes.Ok;
                    break;
                case "IECPL.UpdateCallStructure":

                    // Same sequence as the dependency update, with the call-structure header for
                    // the caption.
                    Object filter2 = GetFilter(fi.Control, factoryName);
                    domainGrid.SetFilterCondition(gridServiceId, filter2);
                    domainGrid.RefreshData(gridServiceId);
                    CreateFrameTitleCaption(fi.TargetProgram, fi.Control,
                        "CallStructureHeader");
                    rr.ReturnCode = CommandReturnCodes.Ok;
                    break;
            }
            return rr;
        }

        /// <summary>
        /// Returns the platform meta directory with "\Settings\" appended, e.g. meta directory M
        /// gives "M\Settings\", or null when the directory does not exist or an IOException is
        /// caught.
        /// </summary>
        internal string GetSettingsXmlPath()
        {
            try
            {
                if (System.IO.Directory.Exists(PlatformEnvironment.MetaDirectory))
                {
                    string path = PlatformEnvironment.MetaDirectory + s_SettingsPath;
                    return path;
                }
            }
            catch (System.IO.IOException ex)
            {
                // The IO error is shown to the user, with its message as both text and caption,
                // and the method then falls through to return null.
                MessageBox.Show(ex.Message, ex.Message);
            }
            return null;
        }
        #region Methods for Open Editor

        /// <summary>
        /// Asks a navigator that would open the object with Application.EditObject in the project
        /// navigator whether it can go there in the current working context.
        /// </summary>
        internal bool EnableContextCommandForOpenEditor(ICoreObject selectedObject)
        {
            ILocationNavigator navigator = GetLocationNavigator(selectedObject);
            return navigator.CanGoto(m_WorkingContext);
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Joined to the meta directory by plain string concatenation, so it carries both
        /// separators.
        /// </summary>
        internal const string s_SettingsPath = "\\Settings\\";

        /// <summary>
        /// Builds a multi-language caption from the named resource with the program's name as its
        /// only format parameter and puts it on the control's palette. A null program or a missing
        /// attribute set leaves the caption unchanged.
        /// </summary>
        private static void CreateFrameTitleCaption(ICoreObject targetCPU, UserControl control, string resourceString)
        {
            if (targetCPU != null)
            {
                ICoreAttributes attributes = targetCPU.GetAttributeSet<ICoreAttributes>(true);
                if (attributes != null)
                {
                    string nameOfProgram = attributes.Name;

                    object[] parameterList = {nameOfProgram};
                    MultiLanguageString title = new MultiLanguageString(resourceString, typeof (ProgramStructureGridResource),
                                                                        parameterList);

                    // Only these two resource names assign the title; the control must then be a
                    // CallStructureControl or DependencyStructureControl respectively, or the cast
                    // throws InvalidCastException, and any other resource name builds the title
                    // without using it.
                    if (resourceString == "CallStructureHeader")
                    {
                        ((CallStructureControl) control).m_Palette.MultiLanguageCaption = title;
                    }

                    if (resourceString == "DependencyStructureHeader")
                    {
                        ((DependencyStructureControl) control).m_Palette.MultiLanguageCaption = title;
                    }
                }
            }
        }

        /// <summary>
        /// Walks every ColumnID node in the grid's column description XML and, for the given
        /// command ID, shows or toggles the matching columns; an ID with no case leaves every
        /// column as it is. A null ID throws ArgumentNullException and a grid with no DOM returns
        /// without change.
        /// </summary>
        private void SetUserEnableStatus(string colId, IDomainGrid domainGrid)
        {
            if (colId == null)
                throw new ArgumentNullException("colId");

            XmlDocument columnDescStorage = domainGrid.GetDOM();
            if (columnDescStorage == null)
                return;

            // The XPath below uses the prefix Column, so it is mapped to the namespace of the
            // document element, which lets the query match namespaced ColumnDesc and ColumnID
            // elements.
            XmlNamespaceManager nsmgrForNewWizard = new XmlNamespaceManager(columnDescStorage.NameTable);

            if(columnDescStorage.DocumentElement != null)
                nsmgrForNewWizard.AddNamespace(
                                "Column", columnDescStorage.DocumentElement.NamespaceURI);

            XmlNodeList columnNodes = columnDescStorage.SelectNodes(
                "//Column:ColumnDesc/Column:ColumnID", nsmgrForNewWizard);

            if (columnNodes == null)
                return;

            // logic to proceed the call from the ContextMenue
            foreach (XmlNode colNode in columnNodes)
            {
                // The column ID is the text of the node's first child, e.g. a ColumnID element
                // holding the text Address yields "Address".
                string currentCellId = colNode.FirstChild.Value;

                #region case
                switch (colId)
                {
                        // show all hidden columns
                    case "IECPL.ShowAllColumns":
                        // Only hidden columns are touched, so already visible ones stay visible
                        // rather than being toggled.
                        if (domainGrid.IsColumnVisible(currentCellId) == false)
                        {
                            domainGrid.ShowColumn(currentCellId);
                        }
                        break;

                    case "CallStructureGrid.IconColumn":
                        // Each remaining case toggles only columns whose ID equals the command's
                        // suffix; since all nodes are scanned, every node carrying that ID is
                        // toggled once.
                        if (currentCellId == "IconColumn")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "CallStructureGrid.Address":
                        if (currentCellId == "Address")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "CallStructureGrid.Details":
                        if (currentCellId == "Details")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "CallStructureGrid.LocalDataPath":
                        if (currentCellId == "LocalDataPath")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "CallStructureGrid.LocalDataObject":
                        if (currentCellId == "LocalDataObject")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "CallStructureGrid.CallTimes":
                        if (currentCellId == "CallTimes")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;
                    case "DependencyStructureGrid.IconColumn":
                        if (currentCellId == "IconColumn")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "DependencyStructureGrid.Address":
                        if (currentCellId == "Address")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "DependencyStructureGrid.Details":
                        if (currentCellId == "Details")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "DependencyStructureGrid.CallTimes":
                        if (currentCellId == "CallTimes")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "ResourcesGrid.LoadMemory":
                        if (currentCellId == "LoadMemory")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "ResourcesGrid.WorkMemory":
                        if (currentCellId == "WorkMemory")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "ResourcesGrid.CodeWorkMemory":
                        if (currentCellId == "CodeWorkMemory")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "ResourcesGrid.DataWorkMemory":
                        if (currentCellId == "DataWorkMemory")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;

                    case "ResourcesGrid.Retentive":
                        if (currentCellId == "Retentive")
                            SwapShowHideColumn(domainGrid, currentCellId);
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// This is a helper method to toggle between show and hide column visibility.
        /// </summary>
        ///<param name="domainGrid">The current domain grid.</param>
        ///<param name="columnName">The column for switching.</param>
        private static void SwapShowHideColumn(IDomainGrid domainGrid, string columnName)
        {
            if (domainGrid.IsColumnVisible(columnName))
            {
                domainGrid.HideColumn(columnName);
            }
            else
            {
                domainGrid.ShowColumn(columnName);
            }
        }

        /// <summary>
        /// Returns the control's filter object, cast according to the factory name;
        /// "ResourcesFactory" and any other name give null, and a control of the wrong type for the
        /// name throws InvalidCastException.
        /// </summary>
        private static Object GetFilter(UserControl userControl, string factoryName)
        {
            switch (factoryName)
            {
                case "CallFactory":
                    {
                        CallStructureFilter f = ((CallStructureControl)userControl).CallFilter;
                        return f;
                    }
                case "DependencyFactory":
                    {
                        DependencyStructureFilter f2 = ((DependencyStructureControl)userControl).DependencyFilter;
                        return f2;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds and runs a platform command for the grid's primary selection. It returns null
        /// when the grid or factory name is null, when the grid offers no ILocalSelectionProvider,
        /// or when commandId matches no case; when no selected object is found the created command
        /// is returned without being executed.
        /// </summary>
        private ICommand ExecuteCommandFromGridContext(string commandId, IDomainGrid domainGrid, string factoryName,
            ICommand uiCommand)
        {
            ICommand command = null;
            if (domainGrid != null && factoryName != null)
            {
                ICoreObject objectToExecuteCommand = null;
                ArrayList selectedItemList = null;

                // The selection provider is reached through the grid's IServiceProvider interface,
                // if it has one.
                IServiceProvider serviceProvider = domainGrid as IServiceProvider;
                ILocalSelectionProvider selectionProvider = null;
                if (serviceProvider != null)
                {
                    selectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
                }

                if (selectionProvider != null)
                {
                    if (factoryName == "CallFactory")
                    {
                        CallTreeItem treeItem = selectionProvider.PrimarySelection as CallTreeItem;
                        if (treeItem != null && treeItem.CoreIecplObject != null)
                        {
                            objectToExecuteCommand = treeItem.CoreIecplObject;
                            // Only the call structure fills selectedItemList, from the browsable
                            // objects of the tree item; for the other factories it stays null when
                            // passed to the cross-reference, compile and download commands.
                            BrowsableCollection browsableObjects = CallStructureControl.GetBrowsableFromTreeItem(treeItem);
                            selectedItemList = new ArrayList(browsableObjects);
                        }
                    }
                    if (factoryName == "DependencyFactory")
                    {
                        DependencyTreeItem treeItem = selectionProvider.PrimarySelection as DependencyTreeItem;
                        if (treeItem != null && treeItem.CoreIecplObject != null)
                        {
                            objectToExecuteCommand = treeItem.CoreIecplObject;
                        }
                    }
                    if (factoryName == "ResourcesFactory")
                    {
                        ResourcesItem treeItem = selectionProvider.PrimarySelection as ResourcesItem;
                        if (treeItem != null && treeItem.CoreIecplObject != null)
                        {
                            objectToExecuteCommand = treeItem.CoreIecplObject;
                        }
                    }

                    // One argument collection serves the command's creation and, later, becomes
                    // its arguments once the UI command's arguments have been copied in.
                    NameObjectCollection argument = new NameObjectCollection();
                    switch (commandId)
                    {
                        case "OpenEditor":
                            command = CommandProcessor.CreateCommand("Application.EditObject");
                            break;
                        case "CrossReferences":

                            command = CommandProcessor.CreateCommand("XRefService.OpenMainView",
                                                                     selectedItemList, argument, null);
                            break;
                        case "ShowUsage":
                            command = CommandProcessor.CreateCommand("XRefService.ShowInfoView");
                            break;

                        case "Properties":
                            command = CommandProcessor.CreateCommand("Application.ShowProperties");
                            break;
                        case "Compile":
                            // Compile and download get a group argument with the value SW before
                            // the UI arguments are added.
                            argument.Add("CompileGroups", "SW");
                            command = CommandProcessor.CreateCommand("Application.Compile",
                                                                     selectedItemList, argument, null);
                            break;
                        case "LoadToDevice":
                            argument.Add("LoadGroups", "SW");
                            command = CommandProcessor.CreateCommand("Application.Download", selectedItemList, argument, null);
                            break;
                    }

                    if (command != null)
                    {
                        // If creation supplied no command objects, the selected object becomes the
                        // only one, even when it is null.
                        if (command.CommandObjects == null)
                        {
                            command.CommandObjects = new List<object>(new object[] { objectToExecuteCommand });
                        }
                        command.WorkingContext = m_WorkingContext;

                        // Arguments are merged and the command executed only when a selected
                        // object was found, since its context's root objects may be needed below.
                        if (objectToExecuteCommand != null)
                        {
                            for (int i = 0; i < uiCommand.Arguments.Count; i++)
                            {
                                DictionaryEntry item = uiCommand.Arguments[i];
                                argument.Add(item.Key as string, item.Value);
                            }
                            command.Arguments = argument;
                            // Defaults are added only when the copied UI arguments did not already
                            // supply these keys, so a caller's browser ID or root objects take
                            // precedence.
                            if (command.Arguments["GenericBrowser.ID"] == null)
                            {
                                command.Arguments.Add("GenericBrowser.ID", "ProjectNavigator");
                            }
                            if (command.Arguments["GenericBrowser.RootObjects"] == null)
                            {
                                command.Arguments.Add("GenericBrowser.RootObjects", objectToExecuteCommand.Context.RootObjects);
                            }
                            // The processor's returned command replaces the local one, and its
                            // CommandResult is what ExecuteCommand reads.
                            command = CommandProcessor.Execute(command);
                        }
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Describes opening the item with Application.EditObject in the project navigator, the
        /// same command and browser ID ExecuteCommandFromGridContext uses by default for opening an
        /// editor.
        /// </summary>
        private ILocationNavigator GetLocationNavigator(ICoreObject selctedItem)
        {
            NameObjectCollection parameter = new NameObjectCollection(2);
            parameter["GenericBrowser.ID"] = "ProjectNavigator";

            // encapsulates all information about where to go
            StandardLocationNavigatorData locationNavigatorData = new StandardLocationNavigatorData()
            {
                CommandId = "Application.EditObject",
                CommandObjects = new ArrayList() { selctedItem },
                CommandArguments = parameter
            };

            return StandardLocationNavigator.Create(locationNavigatorData);
        }
        #endregion
    } // end of class
} // end of namespace
