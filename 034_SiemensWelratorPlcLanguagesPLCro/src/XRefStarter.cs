using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.PackagingService;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.Umac.UI.EditorReadonlySupport;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// DLC for XRef-Frame
    /// </summary>
    public class XRefStarter : IDlc, ICommandTarget, IServiceProvider
    {
        /// <summary>
        /// ID of the AssignmentListCOmmand
        /// </summary>
        private const string s_AssignmentListCommandId = "IECPL.XRefAssignmentListCommand";

        /// <summary>
        /// ID of the EditObjectCommand
        /// </summary>
        private const string s_EditObjectCommandId = "Application.EditObject";


        /// <summary>
        /// ID of the DependencyStructureCommand
        /// </summary>
        private const string s_DependencyStructureCommandId = "IECPL.XRefDependencyStructureCommand";


        /// <summary>
        /// ID of the CallStructureCommand
        /// </summary>
        private const string s_CallStructureCommandId = "IECPL.XRefCallStructureCommand";

        /// <summary>
        /// ID of the CallDependencyStructureCommand
        /// </summary>
        private const string s_CallDependencyStructureCommand = "IECPL.XRefDependencyStructureCommand";


        /// <summary>
        /// Command Id for the Resource Editor program
        /// </summary>
        private const string s_ResourceEditorCommandId = "IECPL.ResourcesCommand";

        /// <summary>
        /// List which contains the different view names and view IDs
        /// </summary>
        private readonly List<string[,]> m_XRefViewIds = new List<string[,]>();

        /// <summary>
        /// Contains the all views which are already opened
        /// </summary>
        private readonly Dictionary<string, FrameInformation> m_OpenedFrames = new Dictionary<string, FrameInformation>();

        /// <summary>
        /// Contains the welrator programs in which has already one structure view been opened
        /// </summary>
        private readonly List<ObjectId> m_TargetList = new List<ObjectId>();

        /// <summary>
        /// current target plc
        /// </summary>
        private ICoreObject m_CurrentTargetPlc;

        /// <summary>
        /// Path in which the SnapIn files is stored
        /// </summary>
        private const string s_SnapInPath = @"Data\IECPL\PlCrossRef\PlXRefFrameSnapIns\";

        /// <summary>
        /// Name of the XML-File
        /// </summary>
        private const string s_SnapInFileName = "WELRATOR-LANG-PROGRAMINFOEDITORSNAPINS.XML";

        /// <summary>
        /// the working context of the dlc
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// The view manager
        /// </summary>
        private IViewManager m_ViewManager;

        public void OnFrameClosed(object sender, EventArgs e)
        {
            // Frames are collected into a separate dictionary first and removed afterwards,
            // because removing entries from m_OpenedFrames while enumerating it would throw.
            var xRefFrames = new Dictionary<string, FrameInformation>();
            var closingFrame = sender as IEditorFrame;
            if (closingFrame != null)
            {
                closingFrame.Closed -= OnFrameClosed;

                if (m_OpenedFrames != null)
                {
                    foreach (var item in m_OpenedFrames)
                    {
                        var events = item.Value.TargetProgram as ICoreObjectEvents;
                        if (events != null && item.Value.EditorFrame.Equals(closingFrame))
                        {
                            // The deleted-event handler is removed only from the closing frame's
                            // target. GetTargetPlc adds it again on the next resolve, and each
                            // controller holds it at most once.
                            events.ObjectDeletedEvent -= OnCoreEventsObjectDeletedEvent;
                        }

                        // All views of one group share the same EditorFrame adapter, so comparing
                        // against it picks out every view entry that belongs to the closing group.
                        if (item.Value.EditorFrame.Equals(closingFrame))
                        {
                            xRefFrames.Add(item.Key, item.Value);
                            if (m_TargetList.Contains(item.Value.TargetProgram.Id))
                            {
                                m_TargetList.Remove(item.Value.TargetProgram.Id);
                            }
                        }
                    }

                    foreach (var item in xRefFrames)
                    {
                        if (item.Value != null)
                        {
                            item.Value.ViewFrame = null;
                        }

                        m_OpenedFrames.Remove(item.Key);
                    }

                    if (m_OpenedFrames.Count == 0)
                    {
                        // Once no views remain, the view list is cleared, so the next Execute
                        // reads the snap-in XML again.
                        m_XRefViewIds.Clear();
                    }
                }
            }

            if (m_OpenedFrames != null && m_OpenedFrames.Count == 0)
            {
                m_TargetList.Clear();
            }

            // The view manager is loaded again on the next OpenViews for a target without a group,
            // so dropping it here has no effect on views that are still open.
            m_ViewManager = null;
        }

        /// <summary>
        /// Handles the DeletedEvent of the targetProgram
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnCoreEventsObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            if (m_OpenedFrames != null)
            {
                // The entries are copied first because closing a frame raises OnFrameClosed
                // synchronously, and that handler removes entries from m_OpenedFrames while this
                // loop is still running.
                Dictionary<string, FrameInformation> xRefFrames = new Dictionary<string, FrameInformation>();
                foreach (KeyValuePair<string, FrameInformation> pair in m_OpenedFrames)
                {
                    xRefFrames.Add(pair.Key, pair.Value);
                }

                foreach (KeyValuePair<string, FrameInformation> pair in xRefFrames)
                {
                    var selectedObject = sender as ICoreObject;
                    if (selectedObject != null)
                    {
                        // Only frames whose target has the same Id as the sender are closed, and
                        // only while that target is deleted or being deleted. Other deletion
                        // events are ignored.
                        if (pair.Value.TargetProgram.Id == selectedObject.Id)
                        {
                            if (selectedObject.IsDeleted || selectedObject.IsDeleting)
                            {
                                // Several entries share one EditorFrame, so the IsClosed check
                                // keeps the same group from being closed more than once.
                                if (!pair.Value.EditorFrame.IsClosed)
                                {
                                    pair.Value.EditorFrame.Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the working context of the DLC.
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// Called after all Dlcs are attached.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Called when the dlc is attached.
        /// Initialize member variables.
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns>true</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext;

            return true;
        }

        /// <summary>
        /// Clone the dlc; but we are a singleton
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns>null</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // Returning null means the framework gets no per-context copy, so this one instance
            // serves every working context.
            return null;
        }


        /// <summary>
        /// Called before detaching.
        /// </summary>
        public void PreDetach()
        {
        }


        /// <summary>
        /// Called when the extension is unloaded.
        /// </summary>
        public void Detach()
        {
            m_OpenedFrames.Clear();
        }

        /// <summary>
        /// Determines if a extension can be unloaded (DetachDlcs)
        /// </summary>
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Successful; }
        }

        /// <summary>
        /// Returns the classname which is equal to the GetType().FullName
        /// This method is included in interface ICommandTarget.
        /// </summary>
        public string ClassName
        {
            get { return GetType().FullName; }
        }


        /// <summary>
        /// Start the xref framework.
        /// </summary>
        /// <param name="cmd"> Command to execute
        /// Command needs commandobject[0] as plc (deviceitem or programmobject)
        /// </param>
        /// <returns>true if command is executed correctly</returns>
        public CommandResult Execute(ICommand cmd)
        {
            var result = new CommandResult(CommandReturnCodes.Undefined);

            if (cmd != null && cmd.CommandObjects != null && cmd.CommandObjects.Count > 0)
            {
                // An edit-object selection can be a virtual-folder node rather than a core object.
                // Its controller is therefore taken from the domain context instead of the plain
                // cast.
                if (cmd.CommandID == s_EditObjectCommandId)
                {
                    m_CurrentTargetPlc = CheckVirtualFolderSelection(cmd.CommandObjects[0]);
                }
                if (cmd.CommandID == s_CallStructureCommandId || cmd.CommandID == s_CallDependencyStructureCommand || cmd.CommandID == s_AssignmentListCommandId || cmd.CommandID == s_ResourceEditorCommandId)
                {
                    // A null command object still resolves through GetTargetPlc, which falls back
                    // to the previously selected controller if that controller is still alive.
                    m_CurrentTargetPlc = GetTargetPlc(cmd.CommandObjects[0] as ICoreObject);
                }
                if (m_CurrentTargetPlc != null)
                {
                    // The snap-in XML is read only while the view list is empty, meaning the first
                    // time or after every view has been closed. A failed read is returned as is
                    // and opens nothing.
                    if (m_XRefViewIds.Count == 0)
                    {
                        result = ReadSnapInXml();
                        if (result.ReturnCode != CommandReturnCodes.Ok)
                        {
                            return result;
                        }
                    }
                    if (cmd.CommandID == s_EditObjectCommandId)
                    {
                        // The edit-object command is mapped to the resource editor ID, so
                        // OpenViews looks it up in the XML and activates that view first.
                        cmd.CommandID = s_ResourceEditorCommandId;
                    }

                    result = OpenViews(cmd);
                    // ReturnValue carries the outcome as the string "true" or "false" next to the
                    // return code.
                    result.ReturnValue = result.ReturnCode == CommandReturnCodes.Ok ? "true" : "false";
                    return result;
                }
            }
            return result;
        }


        /// <summary>
        /// Updates user interface for doing the actual command.updateUi is the one
        /// which has to be configured by the command
        /// </summary>
        /// <param name="cmd">Input. Command which has to be updated.</param>
        /// <param name="updateUi">Input and Output. Object which affects the command display.</param>
        /// <returns>true if UiUpdate is or can be executed, otherwise false</returns>
        public bool UpdateCommandUI(ICommand cmd, ICommandUIUpdate updateUi)
        {
            if (updateUi == null)
            {
                return false;
            }

            // Both flags start out false, so every early return below leaves the command hidden
            // and disabled.
            updateUi.Enabled = false;
            updateUi.Visible = false;

            // The command is offered only in the offline environment and only for a non-null first
            // command object.
            if (cmd != null && cmd.WorkingContext != null && cmd.WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.Offline &&
                cmd.CommandObjects != null && cmd.CommandObjects.Count > 0 && cmd.CommandObjects[0] != null)
            {
                // The cached controller is reset so that GetTargetPlc cannot fall back to an
                // earlier selection while the UI state is being evaluated.
                m_CurrentTargetPlc = null;
                var selectedObject = cmd.CommandObjects[0] as ICoreObject ?? CheckVirtualFolderSelection(cmd.CommandObjects[0]);
                if (selectedObject != null)
                {
                    var targetPlc = GetTargetPlc(selectedObject);
                    if (targetPlc != null)
                    {
                        if (InternalUtilities.IsIECPLDisabled(targetPlc))
                        {
                            return false;
                        }

                        if (IecplUtilitiesFacade.Instance.IsScopeNotOffline(targetPlc))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    updateUi.Enabled = true;
                    updateUi.Visible = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// returns empty string, no command can be created
        /// </summary>
        /// <param name="cmd">Command to create a macro, not required for IECPL</param>
        /// <returns>Empty string</returns>
        public string CreateMacro(ICommand cmd)
        {
            return string.Empty;
        }

        /// <summary>
        /// We never modify the target.
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <returns>TargetUndoBehavior.TargetIsNotChanged</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand cmd)
        {
            return TargetUndoBehavior.TargetIsNotChanged;
        }


        /// <summary>
        /// Returns if the dlc is responsible for executing the command.
        /// </summary>
        /// <param name="cmd"> Command to execute.</param>
        /// <returns> True if command to execute has the command id from this class.</returns>
        public bool IsResponsible(ICommand cmd)
        {
            if (cmd != null)
            {
                if (cmd.CommandID == s_AssignmentListCommandId)
                {
                    return true;
                }

                if (cmd.CommandID == s_CallStructureCommandId)
                {
                    return true;
                }

                if (cmd.CommandID == s_CallDependencyStructureCommand)
                {
                    return true;
                }

                if (cmd.CommandID == s_ResourceEditorCommandId)
                {
                    return true;
                }

                if (cmd.CommandID == s_EditObjectCommandId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Provides texts to describe the action of the command. Visible on the respective UI element.
        /// </summary>
        /// <param name="cmd">Input. Command which descriptions have to be found.</param>
        /// <param name="simpleDescription">Output. The short description of the command.</param>
        /// <param name="detailedDescription">Output. The detailed description of the command.</param>
        /// <param name="tooltipText">Output. The tool tip text of the command.</param>
        public void GetDescription(ICommand cmd, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription,
   out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);

            if (cmd != null)
            {
                switch (cmd.CommandID)
                {
                    case s_CallStructureCommandId:
                        simpleDescription = "Open the CallStructure view.";
                        detailedDescription = "Open the CallStructure view.";
                        tooltipText = "CallStructure";
                        break;
                    case s_CallDependencyStructureCommand:
                        simpleDescription = "Open the DependencyStructure view.";
                        detailedDescription = "Open the DependencyStructure view.";
                        tooltipText = "DependencyStructure";
                        break;
                    case s_AssignmentListCommandId:
                        simpleDescription = "Open the AssignmentList view.";
                        detailedDescription = "Open the AssignmentList view.";
                        tooltipText = "AssignmentList";
                        break;
                    default:
                        simpleDescription = "Open the XRefViews.";
                        detailedDescription = "Open the IECPL Views which are declared in the XRefService/SnapIns XML files.";
                        tooltipText = "PlCrossRefFrame";
                        break;
                }
            }
        }


        /// <summary>
        /// Gets the service of a certain type
        /// </summary>
        /// <param name="serviceType">Type of service</param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAcpMappingProvider))
            {
                return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
            }

            return null;
        }

        /// <summary>
        /// Register undo support
        /// </summary>
        /// <param name="coreObject">Target object</param>
        /// <param name="frameGroup">Frame group</param>
        /// <param name="commandoId">ID of the command</param>
		private static void RegisterUndoSupport(ICoreObject coreObject, IEditorFrameGroup frameGroup, string commandoId)
        {
            // Undo registration is skipped without any message when the object, the group or the
            // command ID is missing.
            if (coreObject != null && frameGroup != null && !string.IsNullOrEmpty(commandoId))
            {
                string reference = coreObject.GetObjectReference();
                MultiLanguageString plcString = new MultiLanguageString("Menu.PlCrossRef.Context",
                    typeof(MenuService));

                MultiLanguageString multiLanguageString = new MultiLanguageString("HeadingUndoRedoEditorDescription", typeof(MenuService),
                    new object[] { plcString, coreObject.GetName() });

                var selectedObjects = new ArrayList { coreObject };
                Dictionary<string, string> properties = new Dictionary<string, string> { { "IsUndoRedo", "true" } };
                frameGroup.RegisterUndoSupport(reference, multiLanguageString, commandoId, selectedObjects, properties);
            }

        }

        /// <summary>
        /// parse xml file, which contains the information about the IECPL-Programminfo views(Call-,dependencystructure and so on)
        /// </summary>
        /// <returns></returns>
        private CommandResult ReadSnapInXml()
        {
            var result = new CommandResult(CommandReturnCodes.Ok);
            try
            {
                using (IPackagingService packagingService = PackagingAccess.Open(s_SnapInPath))
                {
                    string[] files = packagingService.GetFiles();
                    // An empty package counts as a failure only when the snap-in folder under the
                    // platform root is also missing. An existing but empty folder returns Ok with
                    // no views.
                    if (files.Length == 0)
                    {
                        var path = System.IO.Path.Combine(PlatformEnvironment.RootDirectory, s_SnapInPath);

                        if (!System.IO.Directory.Exists(path))
                        {
                            MessageBox.Show(path + " not found!", "", "");
                            result.ReturnCode = CommandReturnCodes.Failed;
                        }
                    }
                    foreach (var name in files)
                    {
                        // The file name is compared case-insensitively with the invariant culture,
                        // so any casing of the snap-in file name matches.
                        if (string.Compare(name, s_SnapInFileName, true, System.Globalization.CultureInfo.InvariantCulture)==0)
                        {
                    
                            // The XML is read through SecureXmlReader instead of a plain
                            // XmlReader.
                            using (var str = packagingService.OpenStream(name))
                            using (var reader = SecureXmlReader.Create(str))
                            {
                            while (reader.Read())
                            {
                                reader.MoveToContent();
                                if (reader.NodeType ==  System.Xml.XmlNodeType.Element && reader.Name == "SnapIn")
                                {
                                    // Each SnapIn element becomes a 1x2 array with the command ID
                                    // at [0,0] and the view ID at [0,1].
                                    string[,] xRefView = new string[1, 2];
                                    for (int attrIndex = 0; attrIndex < reader.AttributeCount; attrIndex++)
                                    {
                                        reader.MoveToAttribute(attrIndex);

                                        if (reader.Name == "CommandID")
                                        {
                                            xRefView.SetValue(reader.Value, 0, 0);
                                        }

                                        if (reader.Name == "ViewID")
                                        {
                                            xRefView.SetValue(reader.Value, 0, 1);

                                            // The entry is added only when a ViewID attribute is
                                            // read, so a SnapIn without ViewID is skipped.
                                            // CommandID must come before ViewID, or [0,0] is still
                                            // null when the entry is stored.
                                            m_XRefViewIds.Add(xRefView);
                                        }
                                    }
                                }
                            }
                            str.Close();
                            }
                        }
                    }
                }
            }

            catch (System.IO.IOException ex)
            {
                string exceptionMessage = ex.Message;
                MessageBox.Show("File Error: ", exceptionMessage, "");
                result.ReturnCode = CommandReturnCodes.Failed;
            }

            catch (System.Xml.XmlException ex)
            {
                string exceptionMessage = ex.Message;

                MessageBox.Show("Wrong entry in file: ", exceptionMessage, "");
                result.ReturnCode = CommandReturnCodes.Failed;
            }

            return result;
        }

        /// <summary>
        /// The method which will be called when the command is executed
        /// The ViewFrames will be loaded
        /// </summary>
        /// <param name="cmd">given command</param>
        /// 
        private CommandResult OpenViews(ICommand cmd)
        {
            IEditorFrameGroup frameGroup = null;
            FrameInformation frameInfo = null;
            bool newFrameGroup = false;

            // A copy is made because the view that is shown first is removed from the list below,
            // and m_XRefViewIds must keep every entry for later calls.
            var tempList = new List<string[,]>();

            foreach (var xRef in m_XRefViewIds)
            {
                tempList.Add(xRef);
            }

            if (tempList.Count == 0)
            {
                return new CommandResult(CommandReturnCodes.Failed);
            }

            // A new frame group is created only for a controller that has no views open yet. For a
            // known controller, frameGroup stays null.
            if (!m_TargetList.Contains(m_CurrentTargetPlc.Id))
            {
                m_ViewManager = WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.ViewManager", true) as IViewManager;
                if (m_ViewManager != null)
                {
                    // The readonly-aware variant of the view manager is requested so that the
                    // frames can show the read-only banner.
                    m_ViewManager = m_ViewManager.GetViewManagerForOnlineReadonlyAwareEditorsV14Hack();
                    frameGroup = m_ViewManager.CreateEditorFrameGroup();

                    if (frameGroup != null)
                    {
                        frameGroup.BeginInit();
                        newFrameGroup = true;
                    }
                }
            }

            // The controller Id is added to m_TargetList only after the frame group check below
            // succeeds.
            if (!m_TargetList.Contains(m_CurrentTargetPlc.Id) || m_OpenedFrames.Count == 0)
            {

                // If no entry matches the command ID, foundValue stays 0 and the first configured
                // view is shown first. For example, with views [call, dependency, assignment] and
                // command "assignment", index 2 is shown first and the other two follow in order.
                var foundValue = 0;
                for (var xRef = 0; xRef <= tempList.Count - 1; xRef++)
                {
                    var currentXRef = tempList[xRef];
                    var plXRefName = (string)currentXRef.GetValue(0, 0);

                    if (cmd.CommandID == plXRefName)
                    {
                        foundValue = xRef;
                        break;
                    }
                }

                // The view list is not empty here, as checked at the top.
                string[,] xRefView = tempList[foundValue];
                tempList.RemoveAt(foundValue);

                frameInfo = new FrameInformation(WorkingContext) { StartCommand = cmd, TargetProgram = m_CurrentTargetPlc };
                var xRefViewType = (string)xRefView.GetValue(0, 0);
                var xRefViewId = (string)xRefView.GetValue(0, 1);

                frameInfo.CommandId = xRefViewType;

                if (frameGroup == null)
                {
                    return new CommandResult(CommandReturnCodes.Failed);
                }

                m_TargetList.Add(m_CurrentTargetPlc.Id);

                var frame = frameGroup.Show(xRefViewId, frameInfo);

                // The first editor frame of the group serves as the shared adapter. Every view
                // entry stores it, and it is the one whose Closed event tears the group down.
                var frames = frameGroup.GetFrames<IEditorFrame>();
                var frameAdapter = frames.First();

                /// If the frame should open in readonly mode ...
                if (ShouldActivateReadOnlyBanner(cmd.Arguments))
                {
                    /// ... activate readonly banner.
                    ActivateReadOnlyBanner(frameAdapter, AccessControlPublicExtensions.MissingFunctionRights(cmd));
                }

                // The Closed handler is attached once per group, and OnFrameClosed detaches it
                // again.
                frameAdapter.Closed += OnFrameClosed;
                frameInfo.ViewFrame = frame;
                frameInfo.EditorFrame = frameAdapter;

                // The key is the view frame Id followed by the controller Id, so the same view
                // opened for two controllers gets two distinct keys. Adding a duplicate key
                // throws.
                var fKey = frame.Id + m_CurrentTargetPlc.Id.ToString();

                m_OpenedFrames.Add(fKey, frameInfo);

                for (int xRef = 0; xRef <= tempList.Count - 1; xRef++)
                {
                    frameInfo = new FrameInformation(WorkingContext)
                    {
                        StartCommand = cmd,
                        TargetProgram = m_CurrentTargetPlc
                    };
                    var currentXRef = tempList[xRef];

                    xRefViewType = (string)currentXRef.GetValue(0, 0);
                    xRefViewId = (string)currentXRef.GetValue(0, 1);

                    frameInfo.CommandId = xRefViewType;

                    frame = frameGroup.Show(xRefViewId, frameInfo);

                    frameInfo.ViewFrame = frame;
                    frameInfo.EditorFrame = frameAdapter;

                    fKey = frame.Id + m_CurrentTargetPlc.Id.ToString();

                    m_OpenedFrames.Add(fKey, frameInfo);
                }
            }

            if (m_OpenedFrames.Count > 0)
            {
                foreach (var viewFrame in m_OpenedFrames)
                {
                    // An already open view is activated only if it belongs to this command and
                    // controller and is still docked in a parent frame.
                    if (viewFrame.Value.CommandId == cmd.CommandID &&
                        viewFrame.Value.TargetProgram.Id == m_CurrentTargetPlc.Id &&
                        viewFrame.Value.ViewFrame.ParentFrame != null)
                    {
                        // A Filter argument is copied onto the stored start command only if that
                        // command has none yet. A later, different filter does not replace the
                        // first one.
                        if (!viewFrame.Value.StartCommand.Arguments.Contains("Filter") &&
                            cmd.Arguments.Contains("Filter"))
                        {
                            viewFrame.Value.StartCommand.Arguments.Add("Filter", (string)cmd.Arguments["Filter"]);
                        }

                        viewFrame.Value.ViewFrame.Activate(true);
                        CreateFrameTitleCaption(cmd, viewFrame.Value);
                    }
                }
            }

            // Undo support is registered and EndInit is called only for a group created in this
            // call, so they match the BeginInit above.
            if (newFrameGroup)
            {
                RegisterUndoSupport(m_CurrentTargetPlc, frameGroup, cmd.CommandID);
                frameGroup.EndInit();
            }

            var finalResult = new CommandResult(CommandReturnCodes.Ok);
            return finalResult;
        }

        /// <summary>
        /// Defines the permissions required to be able to open this editor
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            var rootObject = new AcpRootObject("PlcLanguages.PLCrossRef.ProgramInfoFolder");
            var acpOperation = new AcpOperation("View", null);

            yield return new AcpOperationInfo(rootObject, acpOperation);
        }

        /// <summary>
        /// Checks the arguments of a command, if the readonly banner should be activated.
        /// </summary>
        /// <param name="arguments">Arguments of a command</param>
        /// <returns>True, if the banner should be activated.</returns>
        private bool ShouldActivateReadOnlyBanner(NameObjectCollection arguments)
        {
            // Without an access-control object the banner stays off. Otherwise it shows whenever
            // write access is not granted.
            var editorAccessControl = AcpSupport.CreateEditorAccessControl(arguments);
            if (editorAccessControl == null)
            {
                return false;
            }

            return !editorAccessControl.IsWriteAccessGranted();
        }

        /// <summary>
        /// Activates the read only banner
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="missingFunctionRightIds"></param>
        private void ActivateReadOnlyBanner(IFrame frame, IEnumerable<string> missingFunctionRightIds)
        {
            var editorFrame = (frame?.GetService(typeof(IEditorFrame))) as IEditorFrame;
            // A missing banner manager is not handled here, so manager must resolve.
            var manager = WorkingContext.DlcResolver.Get<IEditorBannerManager>();
            manager.ActivateReadonlyBanner(editorFrame, missingFunctionRightIds);


        }

        /// <summary>
        /// Sets the ActiveFile for the XRef FrameObject 
        /// ((FrameTitleForm)property.Frame).LocatableFile[0] = item.Value.TargetProgram
        /// In the LanguageTestproject there are mulitple Frames with same Frame Id ( because we start the
        /// Frames in a content areas which contains 3 FrameGroupViews,Frame Id are not unique) 
        /// so we create the frame caption directly.
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <param name="frameInfo">Command of the selection</param>
        private void CreateFrameTitleCaption(ICommand cmd, FrameInformation frameInfo)
        {
            // Only CommandObjects[0] is read, and it is assumed to exist once the collection is
            // not null.
            if (m_OpenedFrames != null && frameInfo != null && frameInfo.ViewFrame != null
                && cmd != null && cmd.CommandObjects != null && cmd.CommandObjects[0] != null)
            {
                /// simple components can't provide a known base like Document or FileView
                /// that defines the FrameCaption changed event
                /// if you want a special title, you must inherit frames or able to call SetActiveFile

                var navigator = frameInfo.ViewFrame.GetService<IPathNavigator>();
                // For a virtual-folder selection, the path is built from the target controller
                // down to the folder. Any other selection is used as the path root by itself.
                var browsable = cmd.CommandObjects[0] as IBrowsable;
                if (browsable is IVirtualFolder)
                {
                    var editedObject = (IBrowsable)frameInfo.TargetProgram;

                    // Create navigator by child.
                    navigator.Create(editedObject, browsable);
                }
                else
                {
                    navigator.Create(browsable);
                }
            }
        }

        /// <summary>
        /// gets the plc, if the selected object is located in a virtual folder
        /// </summary>
        /// <param name="commandObject"> Selected Object inside editor</param>
        /// <returns>gives back the plc</returns>
        private static ICoreObject CheckVirtualFolderSelection(object commandObject)
        {
            ICoreObject plc = null;
            if (commandObject is IServiceProvider serviceprovi)
            {
                // The model representation is preferred, and the model parent is used only when
                // the representation is not a core object.
                var domainContext = serviceprovi.GetService<IDomainContext>();

                if (domainContext != null)
                {
                    var repr = domainContext.ModelRepresentation;

                    if (repr != null)
                    {
                        plc = repr as ICoreObject;
                    }

                    if ((domainContext.ModelParent != null) && (plc == null))
                    {
                        plc = domainContext.ModelParent as ICoreObject;
                    }
                }
            }

            return plc;
        }

        /// <summary>
        /// Selects target plc
        /// </summary>
        /// <param name="selectedObject"> Selected object inside editor</param>
        /// <returns> Returns the target plc</returns>
        private ICoreObject GetTargetPlc(ICoreObject selectedObject)
        {
            // A null selection falls back to the cached controller only if that controller is not
            // deleted or being deleted. Otherwise selectedObject stays null, and the IsTypeOf call
            // below throws.
            if (selectedObject == null && m_CurrentTargetPlc != null && !m_CurrentTargetPlc.IsDeleted && !m_CurrentTargetPlc.IsDeleting)
            {
                selectedObject = m_CurrentTargetPlc;
            }

            // If nothing matches, m_CurrentTargetPlc keeps its previous value and that value is
            // returned, so an unrelated selection can resolve to the last controller.
            if (selectedObject.IsTypeOf(DeviceData.FullName))
            {
                m_CurrentTargetPlc = GetTargetFromDeviceItems(selectedObject);
            }
            else if (selectedObject.IsTypeOf(ControllerTargetData.FullName))
            {
                m_CurrentTargetPlc = selectedObject;
            }
            else
            {
                /// in online XRefStarter can run with an ICorePLCProgram like FB or FC. Use Target-Plc in this cases.
                var programAttributes = selectedObject.GetAttributeSet<ICoreAttributes>();
                // Program objects such as blocks have no controller type themselves, so their
                // Target attribute is resolved instead, as a device or as a controller.
                if (programAttributes.Target != null)
                {
                    if (programAttributes.Target.IsTypeOf(DeviceData.FullName))
                    {
                        m_CurrentTargetPlc = GetTargetFromDeviceItems(programAttributes.Target);
                    }
                    else if (programAttributes.Target.IsTypeOf(ControllerTargetData.FullName))
                    {
                        m_CurrentTargetPlc = programAttributes.Target;
                    }
                }
            }

            if (m_CurrentTargetPlc != null)
            {
                var events = m_CurrentTargetPlc as ICoreObjectEvents;
                if (events != null)
                {
                    // Any earlier subscription is removed first, so one controller holds the
                    // deleted handler at most once.
                    events.ObjectDeletedEvent -= OnCoreEventsObjectDeletedEvent;
                    events.ObjectDeletedEvent += OnCoreEventsObjectDeletedEvent;
                }
            }
            return m_CurrentTargetPlc;
        }

        /// <summary>
        /// Retrieves the DeviceItems of a device
        /// </summary>
        /// <param name="selectedObject">The device</param>
        /// <returns>The target from the DeviceItems</returns>
        private static ICoreObject GetTargetFromDeviceItems(ICoreObject selectedObject)
        {
            ICoreObject plc = null;
            // IgnoreOpeningFlags lets the device items be read without honouring the objects'
            // opening state. The collection is disposed after the scan.
            using (ICoreObjectCollection deviceItems = selectedObject.GetLinkedObjects(HWObjectData.DeviceItems,
         GetLinkedObjectsFlags.IgnoreOpeningFlags))
            {
                foreach (ICoreObject deviceItem in deviceItems)
                {
                    // The first controller among the device items wins. A device without one
                    // yields null.
                    if (deviceItem.IsTypeOf(ControllerTargetData.FullName))
                    {
                        plc = deviceItem;
                        break;
                    }
                }
            }
            return plc;
        }
    }
}
