/*
 * Shows an instruction profile as a hierarchical grid and lets the user edit it, filtered by a
 * chosen device family and programming language. SetPayload loads the profile's instruction
 * dictionary into the payload. CreateViewControl then builds the grid from a view root that the
 * visualisation service derives from the payload's family, language and dictionary. Two property
 * adapters created in PostAttach hold the UI selections, and their change handlers copy them into
 * the payload, reset combinations the family does not allow and regenerate the grid in place. A
 * row change writes the dictionary back to the profile through a save command, profile change
 * events and GUI language changes reload or regenerate the grid, and session state carries the
 * grid layout and both selections across close and reopen.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.SessionMemory;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SessionMemoryHelper = Siemens.Automation.UI.Controls.Grid.SessionMemoryHelper;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Implementation of <see cref="IEditorViewExtended"/> for the instruction profile editor.
    /// </summary>
    internal class InstructionProfileEditorView : AbstractViewDlc<Automation.UI.Controls.Grid.Grid>, IEditorViewExtended
    {
        /// <summary>
        /// Member order matters: the static constructor builds s_DeviceFamilies in this order, and
        /// the family handler indexes that list with (int) casts of these members, e.g. (int)S71200
        /// is 2.
        /// </summary>
        public enum DeviceFamilies
        {
            S7300,
            S7400,
            S71200,
            S71500,
            PC,
        }

        /// <summary>
        /// Order matters as for DeviceFamilies: the family handler reads s_ProgrammingLanguages[7]
        /// and [8], which are F_LAD and F_FBD because they are the eighth and ninth members here.
        /// </summary>
        public enum ProgrammingLanguages
        {
            LAD,
            FBD,
            STL,
            BRIVOBEX,
            GRAPH,
            GRAPH_FBD,
            GRAPH_LAD,
            F_LAD,
            F_FBD
        }

        /// <summary>
        /// Filled by the static constructor with the member names of DeviceFamilies, so each list
        /// index equals the numeric value of the matching enum member.
        /// </summary>
        public static IList<string> s_DeviceFamilies = new List<string>();
        /// <summary>
        /// Initial family for every new payload, for the local adapter value and for the language
        /// converter.
        /// </summary>
        public static string s_DefaultDeviceFamily = DeviceFamilies.S7300.ToString();

        /// <summary>
        /// Same scheme as s_DeviceFamilies, built from ProgrammingLanguages.
        /// </summary>
        public static IList<string> s_ProgrammingLanguages = new List<string>();
        /// <summary>
        /// Initial language, and also the value an invalid language is reset to when the device
        /// family changes.
        /// </summary>
        public static string s_DefaultProgrammingLanguage = ProgrammingLanguages.LAD.ToString();

        public const string s_DeviceFamilyResourceIdPrefix = "DeviceFamily_";
        public const string s_ProgrammingLanguageResourceIdPrefix = "ProgrammingLanguage_";

        /// <summary>
        /// Assigned to the BlockType and BlockNumber columns in PostInitializeGrid.
        /// </summary>
        public const string s_DetailsColumnGroupIdentifier = "DetailsGroup";

        /// <summary>
        /// Settings key whose change notifications call UILanguageChanged; subscribed in PostAttach
        /// and removed in PreDetach.
        /// </summary>
        public const string s_CURRENT_GUI_LANGUAGE_Setting_Id = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";

        /// <summary>
        /// Runs once before the type is first used; Enum.GetValues returns members in ascending
        /// numeric order, which here is declaration order, giving the index-to-member match the
        /// handlers rely on.
        /// </summary>
        static InstructionProfileEditorView()
        {
            foreach (ProgrammingLanguages programmingLanguage in Enum.GetValues(typeof(ProgrammingLanguages)))
            {
                s_ProgrammingLanguages.Add(programmingLanguage.ToString());
            }

            foreach (DeviceFamilies deviceFamily in Enum.GetValues(typeof(DeviceFamilies)))
            {
                s_DeviceFamilies.Add(deviceFamily.ToString());
            }
        }

        private InstructionProfileEditorViewPayload _Payload;
        /// <summary>
        /// The old business logic is unsubscribed before the field changes, so its events stop
        /// reaching this view; then the new payload's business logic is resolved and subscribed,
        /// and a null payload leaves no business logic and no subscription.
        /// </summary>
        public InstructionProfileEditorViewPayload Payload
        {
            get
            {
                return _Payload;
            }
            private set
            {
                UnsubscribeProfileChange();
                _Payload = value;
                m_InstructionProfileBusinessLogic =
                    value?.ProfileCoreObject.GetBusinessLogic<IInstructionProfileBusinessLogic>(
                        "Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileBusinessLogicFactory");
                SubscribeProfileChange();
            }
        }

        /// <summary>
        /// Null-guarded because the business logic stays null until a payload has been set.
        /// </summary>
        private void SubscribeProfileChange()
        {
            if (m_InstructionProfileBusinessLogic != null)
            {
                m_InstructionProfileBusinessLogic.ProfileChanged += InstructionProfileBusinessLogic_ProfileChanged;
            }
        }

        private void UnsubscribeProfileChange()
        {
            if (m_InstructionProfileBusinessLogic != null)
            {
                m_InstructionProfileBusinessLogic.ProfileChanged -= InstructionProfileBusinessLogic_ProfileChanged;
            }
        }

        private IPropertyAdapter m_SelectedDeviceFamilyPropertyAdapter;
        private SelectedDeviceFamilyPropertyTypeConverter m_SelectedDeviceFamilyPropertyTypeConverter;

        private IPropertyAdapter m_SelectedProgrammingLanguagePropertyAdapter;
        private SelectedProgrammingLanguagePropertyTypeConverter m_SelectedProgrammingLanguagePropertyTypeConverter;

        /// <summary>
        /// Built in PostAttach with both selection adapters; null before that.
        /// </summary>
        private IPropertyContainer m_PropertyContainer;
        public IPropertyContainer PropertyContainer => m_PropertyContainer;

        /// <summary>
        /// This and the service references below are resolved on first access and cached in their
        /// backing fields, so WorkingContext must be available then; ??= repeats the lookup only
        /// while the cached value is still null.
        /// </summary>
        private IGenericBrowser m_GenericBrowser;
        /// <summary>
        /// A reference to the generic browser common service.
        /// </summary>
        private IGenericBrowser GenericBrowser => m_GenericBrowser ??= WorkingContext.GetCommonService<IGenericBrowser>();

        private ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// A reference to the comand processor common service.
        /// </summary>
        private ICommandProcessor CommandProcessor => m_CommandProcessor ??= WorkingContext.GetCommonService<ICommandProcessor>();

        /// <summary>
        /// Reads the instruction dictionary from a profile and writes it back; loaded by name
        /// through the DLC manager rather than as a common service.
        /// </summary>
        private Welrator.PlcLanguages.BlockLogic.IInstructionProfileService m_InstructionProfileService;
        /// <summary>
        /// A reference to the Instruction Profile Service.
        /// </summary>
        private Welrator.PlcLanguages.BlockLogic.IInstructionProfileService InstructionProfileService => m_InstructionProfileService ??=
            (Welrator.PlcLanguages.BlockLogic.IInstructionProfileService)WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileService", false);

        /// <summary>
        /// Builds the root element the grid displays for a given family, language and dictionary.
        /// </summary>
        private Welrator.PlcLanguages.BlockLogic.IInstructionProfileVisualisationService m_InstructionProfileVisualizationService;
        /// <summary>
        /// A referece to the Instruction profile visualization service.
        /// </summary>
        private Welrator.PlcLanguages.BlockLogic.IInstructionProfileVisualisationService InstructionProfileVisualizationService => m_InstructionProfileVisualizationService ??=
            (Welrator.PlcLanguages.BlockLogic.IInstructionProfileVisualisationService)WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.InstructionProfileVisualisationService", false);

        private VELVOTROLibraryServiceInternal m_PLCLibraryServiceInternal;

        /// <summary>
        /// A reference to the <see cref="VELVOTROLibraryServiceInternal"/> common service.
        /// </summary>
        private VELVOTROLibraryServiceInternal PLCLibraryServiceInternal => m_PLCLibraryServiceInternal ??= WorkingContext.GetCommonService<VELVOTROLibraryServiceInternal>();

        private ISettingsService m_SettingsService;
        /// <summary>
        /// A reference to the settings service common service.
        /// </summary>
        private ISettingsService SettingsService => m_SettingsService ??= WorkingContext.GetCommonService<ISettingsService>();

        /// <summary>
        /// Set only by the Payload setter; it is the source of the ProfileChanged event.
        /// </summary>
        private IInstructionProfileBusinessLogic m_InstructionProfileBusinessLogic;

        /// <summary>
        /// Used by the DelayedAction that regenerates the grid after an unsuccessful save.
        /// </summary>
        private ISynchronizeInvoke m_SynchronizeInvoke;
        /// <summary>
        /// A reference for the <see cref="Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.Basics.SynchronizerService"/> dlc.
        /// </summary>
        private ISynchronizeInvoke SynchronizeInvoke => m_SynchronizeInvoke ??=
        WorkingContext.DlcManager.LoadByDlcId<ISynchronizeInvoke>(DlcIds.Platform.Basics.SynchronizerService);
        /// <summary>
        /// Flag to prevent updating the grid while the profile is being saved.
        /// </summary>
        private bool m_PreventUpdateBrowsableGrid;

        public InstructionProfileEditorView()
        {
        }

        /// <summary>
        /// Refreshes the toolbar of the frame hosting this view by wrapping ViewFrame in a
        /// ViewBlock.
        /// </summary>
        public void UpdateViewLocalToolbar()
        {
            ViewBlock viewBlock = new ViewBlock(ViewFrame);
            viewBlock.UpdateToolbar();
        }

        public bool CanReplaceEditor => true;

        /// <summary>
        /// Session restore and the change handlers use the adapters and the container created here,
        /// so this must run before them; PreDetach undoes every subscription made here.
        /// </summary>
        public override void PostAttach()
        {
            base.PostAttach();

            InstructionProfileEditorBrowsable.InstructionProfileEditorBrowsableChanged +=
                InstructionProfileEditorBrowsable_InstructionProfileEditorBrowsableChanged;

            m_SelectedDeviceFamilyPropertyTypeConverter = new SelectedDeviceFamilyPropertyTypeConverter();

            // Local property which is connected to the UI
            // Will be transferred to the payload temporarily
            string PropertyDeviceFamily = s_DefaultDeviceFamily;
            // The selected value lives in the captured local PropertyDeviceFamily, not in a field;
            // the getter and setter lambdas are the only access to it, and
            // SelectedDeviceFamilyPropertyAdapter_PropertyChanged copies it into the payload.
            m_SelectedDeviceFamilyPropertyAdapter = new InstructionProfileEditorDelegatePropertyAdapter<string>(
                null,
                "SelectedDeviceFamily",
                () => PropertyDeviceFamily,
                (value) => PropertyDeviceFamily = value,
                true,
                true,
                false,
                m_SelectedDeviceFamilyPropertyTypeConverter,
                null,
                new SelectedDeviceFamilyValidator());
            m_SelectedDeviceFamilyPropertyAdapter.PropertyChanged += SelectedDeviceFamilyPropertyAdapter_PropertyChanged;

            m_SelectedProgrammingLanguagePropertyTypeConverter = new SelectedProgrammingLanguagePropertyTypeConverter();
            // The language converter must know the family to answer IsSafetySupported; it starts
            // with the same default as the family adapter and is updated by the family handler.
            m_SelectedProgrammingLanguagePropertyTypeConverter.DeviceFamily = s_DefaultDeviceFamily;
            m_SelectedProgrammingLanguagePropertyTypeConverter.WorkingContext = WorkingContext;
            
            // Local property which is connected to the UI
            // Will be transferred to the payload temporarily
            string PropertyProgrammingLanguage = s_DefaultProgrammingLanguage;
            // Same captured-local scheme as the family adapter, with PropertyProgrammingLanguage
            // as the storage.
            m_SelectedProgrammingLanguagePropertyAdapter = new InstructionProfileEditorDelegatePropertyAdapter<string>(
                null,
                "SelectedProgrammingLanguage",
                () => PropertyProgrammingLanguage,
                (value) => PropertyProgrammingLanguage = value,
                true,
                true,
                false,
                m_SelectedProgrammingLanguagePropertyTypeConverter,
                null,
                new SelectedProgrammingLanguageValidator());
            m_SelectedProgrammingLanguagePropertyAdapter.PropertyChanged += SelectedProgrammingLanguagePropertyAdapter_PropertyChanged;

            // Lets a GUI language change regenerate the grid; removed again in PreDetach.
            SettingsService.AddSettingChangedEventHandler(s_CURRENT_GUI_LANGUAGE_Setting_Id, UILanguageChanged);

            InstructionProfileEditorPropertyContainer propertyContainer = new InstructionProfileEditorPropertyContainer();
            propertyContainer.AddProperty(m_SelectedDeviceFamilyPropertyAdapter);
            propertyContainer.AddProperty(m_SelectedProgrammingLanguagePropertyAdapter);

            m_PropertyContainer = propertyContainer;
        }

        /// <summary>
        /// Releases the subscriptions in reverse order of PostAttach, plus the ProfileChanged
        /// subscription taken by the Payload setter, so the detached view is no longer called by
        /// the settings service, the business logic, the adapters or the static browsable event.
        /// </summary>
        public override void PreDetach()
        {
            SettingsService.RemoveSettingChangedEventHandler(s_CURRENT_GUI_LANGUAGE_Setting_Id, UILanguageChanged);
            // Needed even though the Payload setter manages this subscription, because PreDetach
            // does not clear the payload.
            UnsubscribeProfileChange();

            m_SelectedProgrammingLanguagePropertyAdapter.PropertyChanged -= SelectedProgrammingLanguagePropertyAdapter_PropertyChanged;
            m_SelectedDeviceFamilyPropertyAdapter.PropertyChanged -= SelectedDeviceFamilyPropertyAdapter_PropertyChanged;

            InstructionProfileEditorBrowsable.InstructionProfileEditorBrowsableChanged -=
                InstructionProfileEditorBrowsable_InstructionProfileEditorBrowsableChanged;

            base.PreDetach();
        }

        /// <summary>
        /// Rejects anything that is not an InstructionProfileEditorViewPayload, null included,
        /// because the is test is false for null.
        /// </summary>
        public override void SetPayload(object payload)
        {
            if (false == payload is InstructionProfileEditorViewPayload)
            {
                throw new ArgumentException($"View payload expected to be of type '{typeof(InstructionProfileEditorViewPayload)}'.");
            }

            // Goes through the Payload setter, which moves the ProfileChanged subscription to the
            // new profile.
            Payload = ((InstructionProfileEditorViewPayload)payload);

            // Set initial values in payload
            Payload.DeviceFamily = s_DefaultDeviceFamily;
            // The defaults overwrite whatever the payload carried; restored selections are applied
            // later by OnRestoreSessionState.
            Payload.ProgrammingLanguage = s_DefaultProgrammingLanguage;

            var instructionElements = InstructionProfileService.GetInstructionDictionaryFromProfile(Payload.ProfileCoreObject);
            Payload.InstructionElements = instructionElements;

            // Only the first key of the dictionary is inspected, and it is parsed as a Guid, so a
            // non-empty key that is not in Guid format throws FormatException here.
            var elementEnumerator = (Payload.InstructionElements.Keys).GetEnumerator();
            if (elementEnumerator != null && elementEnumerator.MoveNext())
            {
                var instructionId = elementEnumerator.Current;
                // A null or empty first key skips the part lookup.
                if (!String.IsNullOrEmpty(instructionId))
                {
                    // Queried for the default family set above, before any user selection has been
                    // applied.
                    PLCLibraryServiceInternal.GetPartInformationForInstruction(new System.Guid(instructionId), Payload.DeviceFamily);
                }
            }
        }

        /// <summary>
        /// Returns null while no control exists; otherwise it captures the grid layout and both
        /// adapter values and also stores the snapshot in the payload, so PostInitializeGrid
        /// reapplies this layout on the next regeneration.
        /// </summary>
        protected override object OnGetSessionState(Siemens.Automation.FrameApplication.WindowManager.SessionReason sessionReason)
        {
            InstructionProfileEditorViewSessionState session = null;

            if (null != Control)
            {
                session = new InstructionProfileEditorViewSessionState(
                    gridSessionState: SessionMemoryHelper.CreateLayoutSessionState(Control),
                    deviceFamily: (string)m_SelectedDeviceFamilyPropertyAdapter.PropertyValue,
                    programmingLanguage: (string)m_SelectedProgrammingLanguagePropertyAdapter.PropertyValue);

                Payload.SessionState = session;
            }

            return session;
        }

        /// <summary>
        /// Ignores any object that is not an InstructionProfileEditorViewSessionState. The
        /// dictionary reload runs before the adapters receive the stored values, so UpdatePayload
        /// compares the adapters' current values with the restored state.
        /// </summary>
        protected override void OnRestoreSessionState(object session, Siemens.Automation.FrameApplication.WindowManager.SessionReason sessionReason)
        {
            if (session is InstructionProfileEditorViewSessionState sessionState)
            {
                Payload.SessionState = sessionState;

                // Only adjust payloads if that the values haven't been adjusted by the user while the editor was closed
                if (sessionReason == Siemens.Automation.FrameApplication.WindowManager.SessionReason.Creation)
                {
                    UpdatePayload();
                }

                // Pushes the restored selections into the adapters; if the adapters raise
                // PropertyChanged, the handlers copy them into the payload and regenerate the
                // grid.
                m_SelectedDeviceFamilyPropertyAdapter.PropertyValue = Payload.SessionState.DeviceFamily;
                m_SelectedProgrammingLanguagePropertyAdapter.PropertyValue = Payload.SessionState.ProgrammingLanguage;
            }
        }

        /// <summary>
        /// Reads Payload through CreateBrowsableGrid, so SetPayload must have run before the
        /// control is requested.
        /// </summary>
        protected override Automation.UI.Controls.Grid.Grid CreateViewControl()
        {
            GenericBrowser.InitBrowser("InstructionProfileEditor");

            return CreateBrowsableGrid();
        }

        /// <summary>
        /// Unhooks the two column header handlers attached in PostInitializeGrid; the null checks
        /// cover a control or header that was never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null && Control.ColumnHeader != null)
            {
                Control.ColumnHeader.ContextMenuItemsEdit -= ColumnHeader_ContextMenuItemsEdit;
                Control.ColumnHeader.StartColumnHeaderGridOperation -= StartColumnHeaderGridOperation;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// ILocalSelectionProvider is answered with null, so this view offers no local selection
        /// whatever the base class would return; command routing goes to ViewDomainLogic and
        /// IEditorViewExtended to the view itself.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ILocalSelectionProvider))
            {
                return null;
            }

            if (serviceType == typeof(ICommandTarget))
            {
                return ViewDomainLogic;
            }

            if (serviceType == typeof(IEditorViewExtended))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// This method can be used to update the payload (e.g.: triggered by some other view or external input).
        /// </summary>
        private void UpdatePayload()
        {
            // Update instruction element privilege dictionary
            var instructionElements = InstructionProfileService.GetInstructionDictionaryFromProfile(Payload.ProfileCoreObject);
            // The grid is regenerated only when there is no session state or both adapter values
            // equal the stored selections; e.g. with stored S71500/FBD but adapters still at
            // S7300/LAD, only the dictionary is replaced and the rows stay as they are.
            Payload.InstructionElements = instructionElements;

            // Trigger GUI refresh
            if ((null == Payload.SessionState) ||
                ((((string)m_SelectedDeviceFamilyPropertyAdapter.PropertyValue)
                        == Payload.SessionState.DeviceFamily)
                    && (((string)m_SelectedProgrammingLanguagePropertyAdapter.PropertyValue)
                        == Payload.SessionState.ProgrammingLanguage)))
            {
                UpdateBrowsableGrid();
            }
        }

        /// <summary>
        /// Handler to refresh the instruction element privilege dictionary,
        /// when the corresponding instruction profile changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void InstructionProfileBusinessLogic_ProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            // Events with IsDo set are ignored; all others reload the dictionary and may
            // regenerate the grid through UpdatePayload.
            if (!e.IsDo)
            {
                UpdatePayload();
            }
        }

        /// <summary>
        /// Saves the edited dictionary back to the profile when a row reports a change. The change
        /// is accepted only if it maps to an instruction that is a value of the payload dictionary
        /// and no command is already running, which also keeps the save from re-entering while it
        /// executes.
        /// </summary>
        private void InstructionProfileEditorBrowsable_InstructionProfileEditorBrowsableChanged(object sender, EventArgs e)
        {
            var browsable = sender as InstructionProfileEditorBrowsable;
            if (browsable is not null && browsable.InstructionElement is not null)
            {
                // Direct cast, so any other dictionary type throws InvalidCastException here.
                var pe = (PEDictionary<string, IInstructionElement>)Payload.InstructionElements;
                var instruction = FindFirstInstruction(browsable.InstructionElement);
                if (instruction is not null && pe.ContainsValue(instruction) && CommandProcessor is not null && !CommandProcessor.IsCommandBeingExecuted)
                {
                    // The command gets the profile as its command object and the write-back as an
                    // Action argument, so the command processor decides when
                    // ApplyInstructionDictionaryToProfile runs.
                    var command = CommandProcessor.CreateCommand("IECPL.BlockEditorFrame.InstructionProfileEditor.SaveInstructionProfile");
                    command.WorkingContext = WorkingContext;
                    command.CommandObjects = new List<Automation.ObjectFrame.ICoreObject>() { Payload.ProfileCoreObject };
                    command.Arguments = new NameObjectCollection();
                    Action action = () =>
                    {
                        InstructionProfileService.ApplyInstructionDictionaryToProfile(Payload.ProfileCoreObject, Payload.InstructionElements);
                    };
                    command.Arguments.Add("Action", action);
                    // While the command runs, UpdateBrowsableGrid returns at once, so a
                    // regeneration triggered during the save, for example through ProfileChanged,
                    // does not replace the rows while the edit is being applied.
                    m_PreventUpdateBrowsableGrid = true;
                    var result = CommandProcessor.Execute(command);
                    m_PreventUpdateBrowsableGrid = false;
                    // refresh the original instruction privileges when the command did not succeed undoably
                    if (command.CommandResult.ReturnCode != Automation.CommonServices.CommandReturnCodes.SuccessUndoable)
                    {
                        // Any result other than SuccessUndoable discards the in-memory edits by
                        // reloading the dictionary from the profile.
                        var instructionElements = InstructionProfileService.GetInstructionDictionaryFromProfile(Payload.ProfileCoreObject);
                        Payload.InstructionElements = instructionElements;
                        // The regeneration is posted through SynchronizeInvoke with a 1 ms delay,
                        // so it runs after this handler has returned instead of rebuilding the
                        // grid inside the row's own event.
                        new DelayedAction(UpdateBrowsableGrid, TimeSpan.FromMilliseconds(1), SynchronizeInvoke).Trigger();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a changed row to its instruction: an Instruction or PseudoInstruction returns
        /// itself, a TechnologicalObject returns its parent without checking that parent's type,
        /// and any other element descends into its first child only. E.g. folder, then subfolder,
        /// then instruction returns that instruction; an element with no children and no matching
        /// type returns null, as does a null argument.
        /// </summary>
        private IInstructionElement FindFirstInstruction(IInstructionElement parent)
        {
            IInstructionElement result = null;
            if (parent is not null)
            {
                if (parent.ElementType == InstructionElementTypes.Instruction || parent.ElementType == InstructionElementTypes.PseudoInstruction)
                {
                    result = parent;
                }
                else if (parent.ElementType == InstructionElementTypes.TechnologicalObject && parent.Parent is not null)
                {
                    result = parent.Parent;
                }
                else if (parent.Children is not null && parent.Children.Count > 0)
                {
                    result = FindFirstInstruction(parent.Children[0]);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the browsable grid with initialized parameters.
        /// </summary>
        /// <returns>The created browsable grid.</returns>
        private Automation.UI.Controls.Grid.Grid CreateBrowsableGrid()
        {
            // Called from CreateViewControl to build a new grid; the view root is stored in the
            // payload so later code works on the same tree the grid shows.
            var viewRoot = InstructionProfileVisualizationService.GetViewRootInstructionElement(
                Payload.DeviceFamily,
                Payload.ProgrammingLanguage,
                Payload.InstructionElements);

            Payload.RootInstructionElement = viewRoot;

            var browsable = new InstructionProfileEditorBrowsable(WorkingContext, Payload.RootInstructionElement, Payload.DeviceFamily);

            // Column support is requested only here, at creation; UpdateBrowsableGrid passes only
            // the other two flags while reusing the control.
            var supports = Supports.Columns | Supports.CurrentRelatedElement | Supports.GridActions;

            var binding = new InstructionProfileEditorGridSupportFactory(GenericBrowser, browsable);

            var grid = BrowsableGridCreator.CreateGrid(WorkingContext,
                binding, supports);

            PostInitializeGrid(grid);

            return grid;
        }

        /// <summary>
        /// Updates the browsable grid (keeps instance).
        /// </summary>
        private void UpdateBrowsableGrid()
        {
            // Set only while the save command in the browsable change handler is executing.
            if (m_PreventUpdateBrowsableGrid)
            {
                return;
            }

            var viewRoot = InstructionProfileVisualizationService.GetViewRootInstructionElement(
                Payload.DeviceFamily,
                Payload.ProgrammingLanguage,
                Payload.InstructionElements);

            Payload.RootInstructionElement = viewRoot;

            var browsable = new InstructionProfileEditorBrowsable(
                WorkingContext, Payload.RootInstructionElement, Payload.DeviceFamily);

            var supports = Supports.CurrentRelatedElement | Supports.GridActions;

            var binding = new InstructionProfileEditorGridSupportFactory(GenericBrowser, browsable);

            // Update current grid to keep the instance - for example other code fragments hold a reference
            BrowsableGridCreator.UpdateGrid(Control, WorkingContext, binding, supports);

            // Runs on every regeneration; the unsubscribe-then-subscribe steps in
            // PostInitializeGrid keep the header handlers attached exactly once.
            PostInitializeGrid(Control);
        }

        /// <summary>
        /// Copies the new family into the payload, resets the selected language to the default when
        /// the new family does not allow it, and regenerates the grid.
        /// </summary>
        private void SelectedDeviceFamilyPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            string deviceFamily = (string)((IPropertyAdapter)sender).PropertyValue;
            Payload.DeviceFamily = deviceFamily;

            // Read before any reset, so both checks below test the language that was selected when
            // the family changed.
            string selectedProgrammingLanguage = (string)m_SelectedProgrammingLanguagePropertyAdapter.PropertyValue;

            // Must precede the safety check and any later use of the converter, so that both see
            // the new family.
            m_SelectedProgrammingLanguagePropertyTypeConverter.DeviceFamily = Payload.DeviceFamily;

            // The index literals 7 and 8 below resolve to F_LAD and F_FBD through the enum order
            // kept by the static constructor.
            if (!((ISafetySupportedProvider)m_SelectedProgrammingLanguagePropertyTypeConverter).IsSafetySupported)
            {
                // When the selected device family does not have safety support, F-LAD and F-FBD are no valid programming languages
                if (selectedProgrammingLanguage.Equals(s_ProgrammingLanguages[7]) || selectedProgrammingLanguage.Equals(s_ProgrammingLanguages[8]))
                {
                    m_SelectedProgrammingLanguagePropertyAdapter.PropertyValue = s_DefaultProgrammingLanguage;
                }
            }

            // Resolves to the string S71200 through the enum-indexed list, which is the same form
            // in which Payload.DeviceFamily is stored.
            var selectedDeviceFamilyString = s_DeviceFamilies[(int)InstructionProfileEditorView.DeviceFamilies.S71200];

            // When switching to S7-1200
            // STL, GRAPH, GRAPH_FBD and GRAPH_LAD are no vaild programming languages
            if (Payload.DeviceFamily == selectedDeviceFamilyString)
            {
                if (selectedProgrammingLanguage.Equals(s_ProgrammingLanguages[(int)InstructionProfileEditorView.ProgrammingLanguages.STL])
                    || selectedProgrammingLanguage.Equals(s_ProgrammingLanguages[(int)InstructionProfileEditorView.ProgrammingLanguages.GRAPH_FBD])
                    || selectedProgrammingLanguage.Equals(s_ProgrammingLanguages[(int)InstructionProfileEditorView.ProgrammingLanguages.GRAPH_LAD])
                    || selectedProgrammingLanguage.Equals(s_ProgrammingLanguages[(int)InstructionProfileEditorView.ProgrammingLanguages.GRAPH]))
                {
                    m_SelectedProgrammingLanguagePropertyAdapter.PropertyValue = s_DefaultProgrammingLanguage;
                }
            }

            // Refresh the browsable grid if the control is already created
            if (null != Control)
            {
                UpdateBrowsableGrid();
            }
        }

        /// <summary>
        /// Only copies the language into the payload and regenerates the grid; the language is not
        /// checked against the family here.
        /// </summary>
        private void SelectedProgrammingLanguagePropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            string selectedProgrammingLanguage = (string)((IPropertyAdapter)sender).PropertyValue;
            Payload.ProgrammingLanguage = selectedProgrammingLanguage;

            // Refresh the browsable grid if the control is already created
            if (null != Control)
            {
                UpdateBrowsableGrid();
            }
        }

        /// <summary>
        /// Applies fixed column rules to a freshly created or updated grid, then the saved layout,
        /// then the details grouping. Because the group identifiers are set after the session
        /// layout and before Rebuild, the BlockType and BlockNumber grouping set here is the final
        /// one.
        /// </summary>
        private void PostInitializeGrid(Automation.UI.Controls.Grid.IGrid grid)
        {
            // The Name column carries the tree hierarchy; Selected and Name cannot be hidden, and
            // Selected stays locked with a fixed width.
            grid.Body.SetDisplayHierarchy("Name");
            grid.Body.Columns["Selected"].CanChangeVisiblity = false;
            grid.Body.Columns["Name"].CanChangeVisiblity = false;

            grid.Body.Columns["Selected"].Lock = true;
            grid.ColumnHeader.Columns["Selected"].AllowResize = false;

            // Removing before adding keeps exactly one subscription, because this method runs
            // again on the same Control after each UpdateBrowsableGrid; removing a handler that is
            // not attached does nothing.
            grid.ColumnHeader.StartColumnHeaderGridOperation -= StartColumnHeaderGridOperation;
            grid.ColumnHeader.StartColumnHeaderGridOperation += StartColumnHeaderGridOperation;

            grid.ColumnHeader.Columns["Selected"].Sorting = false;
            grid.ColumnHeader.Columns["Name"].Sorting = false;
            grid.ColumnHeader.Columns["Description"].Sorting = false;
            grid.ColumnHeader.Columns["BlockType"].Sorting = false;
            grid.ColumnHeader.Columns["BlockNumber"].Sorting = false;

            grid.ColumnHeader.ContextMenuItemsEdit -= ColumnHeader_ContextMenuItemsEdit;
            grid.ColumnHeader.ContextMenuItemsEdit += ColumnHeader_ContextMenuItemsEdit;

            grid.DoOperation();

            if (null != Payload.SessionState)
            {
                SessionMemoryHelper.ApplyLayoutSessionState(Payload.SessionState.GridSessionState, grid);
            }

            // These columns will be removed from the column selection dialog,
            // since they can only be turned on and off in the options
            grid.Body.Columns["BlockType"].ColumnGroupIdentifier = s_DetailsColumnGroupIdentifier;
            grid.Body.Columns["BlockNumber"].ColumnGroupIdentifier = s_DetailsColumnGroupIdentifier;

            grid.Body.Rebuild();
        }

        /// <summary>
        /// A handler to filter the move operation to abort. Checks if the column can be moved.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        void StartColumnHeaderGridOperation(object sender, Siemens.Automation.UI.Controls.Grid.ColumnHeaderGridOperationEventArgs e)
        {
            // A move is cancelled as a whole if any moved column has AllowResize false, so that
            // flag also decides whether a column can be moved; resize and other operations pass
            // through unchanged.
            var grid = (Automation.UI.Controls.Grid.IGrid)sender;

            // Filter the unwished Move operation from the grid. Abort the operation.
            if (e.GridOperation == Automation.UI.Controls.Grid.ColumnHeaderGridOperation.Move)
            {
                foreach (var columnIdentifier in e.ColumnIdentifiers)
                {
                    bool canMove = grid.Columns[columnIdentifier].AllowResize;
                    // If any of the Column should not resize. Return with abort.
                    if (!canMove)
                    {
                        e.AllowOperation = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Strips edit commands from the column header context menu by matching substrings of each
        /// item's command ID; e.g. an ID containing Copy or Paste is removed, while items without
        /// an action item or command ID stay.
        /// </summary>
        private void ColumnHeader_ContextMenuItemsEdit(object sender, Siemens.Automation.UI.Controls.ContextMenuEventArgs e)
        {
            if (null != e.ContextMenu && e.ContextMenu.Count > 0)
            {
                // The index advances only when nothing was removed, because Remove shifts the next
                // item into position i; with items Copy and Hide, Copy is removed at i = 0 and
                // Hide is then checked at i = 0 as well.
                for (int i = 0; i < e.ContextMenu.Count;)
                {
                    bool removeItem = false;
                    var item = e.ContextMenu[i];

                    if (item != null)
                    {
                        var actionItem = item.ActionItem;
                        if (actionItem != null)
                        {
                            object commandId = actionItem.CommandID;
                            if (commandId != null)
                            {
                                string commandIdString = commandId.ToString();
                                // Contains is an ordinal, case-sensitive test, so any ID that
                                // merely includes one of these words inside a longer name is
                                // removed too.
                                if (commandIdString.Contains("Cut") || commandIdString.Contains("Copy") || commandIdString.Contains("Paste")
                                    || commandIdString.Contains("Insert") || commandIdString.Contains("Delete") || commandIdString.Contains("OptimizeAll"))
                                {
                                    e.ContextMenu.Remove(item);
                                    removeItem = true;
                                }
                            }
                        }
                    }

                    if (!removeItem)
                    {
                        ++i;
                    }
                }
            }
        }

        /// <summary>
        /// An event handler to refresh the Instruction profile editor view on language change.
        /// <paramref name="sender"/>The Common settings service.
        /// <paramref name="eventArgs"/>The LANGUAGE setting changed event arguments.
        /// </summary>
        public void UILanguageChanged(object sender, SettingChangedEventArgs eventArgs)
        {
            // Does nothing before the control exists; otherwise it rebuilds the grid from the
            // current payload after the GUI language setting changes.
            if (Control != null)
            {
                UpdateBrowsableGrid();
            }
        }
    }
}
