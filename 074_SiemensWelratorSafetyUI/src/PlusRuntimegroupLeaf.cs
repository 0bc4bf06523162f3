/*
 * Builds one leaf panel of the runtime group view and keeps it in step with the model.
 * InitializeComponent lays out fixed Windows Forms controls in nested group boxes.
 * InitializeAdapters then binds each editable field as a triple: a control, a facade wrapping it,
 * and an adapter set as the facade's Adapter. InitializeClient must run before any other handler,
 * because the online-state, label and button code reads those fields directly. Two buttons turn
 * user actions into commands: deleting the runtime group, and generating a global FIO status
 * block. OnDispose tears down providers, every triple and the event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Common.Attribute;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.DataBinding;
using Button = Siemens.Automation.UI.Controls.Button;
using ErrorProvider = Siemens.Automation.UI.Controls.ErrorProvider;
using GroupBox = Siemens.Automation.UI.Controls.GroupBox;
using Label = Siemens.Automation.UI.Controls.Label;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using ToolTip = Siemens.Automation.UI.Controls.ToolTip;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Leaf for plus-runtimegroup.
    /// </summary>
    internal class PlusRuntimegroupLeaf : BaseRuntimegroupLeaf
    {
        /// <summary>
        /// Limits and unit for the four time text boxes, built from FCpu in Initialize; null until
        /// then, so InitializeAdapters must not run earlier.
        /// </summary>
        private IRuntimegroupValues m_RtgValues;
        /// <summary>
        /// Caption set on the shared feedback context just before the delete confirmation is
        /// logged.
        /// </summary>
        private readonly MultiLanguageString m_MlsRtgDeleteMessageBoxTitle =
            new MultiLanguageString(
                "RtgDeleteMessageBoxTitle", typeof(PlusRuntimegroupLeaf));

        /// <summary>
        /// Converted to a plain string when the delete button is clicked and passed as the second
        /// message parameter, after the extended name.
        /// </summary>
        private readonly MultiLanguageString m_MlsRtgDeleteMessageBoxText =
            new MultiLanguageString(
                "RtgDeleteMessageBoxText", typeof(PlusRuntimegroupLeaf));
        /// <summary>
        /// Outer box holding all other groups, buttons and the pre/post processing group; its
        /// height and top also give the leaf's own height in InitializeComponent.
        /// </summary>
        private GroupBox m_LeafGroup;
        private GroupBox m_FobGroup;
        private GroupBox m_MainSafetyGroup;
        private GroupBox m_GeneralGroup;
        private Label m_CallLabel;
        private GraphicsContainer m_CallArrow;
        private Label m_FobNameLabel;
        /// <summary>
        /// Each field below follows one pattern: the control is created by InitializeComponent, and
        /// the facade and adapter by InitializeAdapters. DisposeAdapters releases all three and
        /// sets them to null.
        /// </summary>
        private TextBox m_FobNameControl;
        private TextBoxFacade m_FobNameFacade;
        private FobNameAdapter m_FobNameAdapter;
        /// <summary>
        /// Icon facades get adapters that are not kept in fields, so disposal reaches them only
        /// through the facade's Adapter property.
        /// </summary>
        private GraphicsContainerFacade m_FobIconFacade;
        private GraphicsContainer m_FobIconControl;
        private Label m_FobSubtypeLabel;
        private TextBox m_FobSubtypeControl;
        private TextBoxFacade m_FobSubtypeFacade;
        private FobSubtypeAdapter m_FobSubtypeAdapter;
        private GraphicsContainerFacade m_FobSubtypeIconFacade;
        private GraphicsContainer m_FobSubtypeIconControl;
        /// <summary>
        /// Range and length are set in InitializeAdapters, not in the designer part, so both spin
        /// boxes are unbounded until that runs.
        /// </summary>
        private NumericUpDown m_FobNumberControl;
        private SpinBoxFacade m_FobNumberFacade;
        private FobNumberAdapter m_FobNumberAdapter;
        private Label m_FobNumberLabel;
        /// <summary>
        /// The four time boxes get the same digit limit, hard minimum, hard maximum and unit text
        /// from m_RtgValues, so a change there affects all of them.
        /// </summary>
        private TextBox m_FobCycletimeControl;
        private TextBoxFacade m_FobCycletimeFacade;
        private FobCycletimeAdapter m_FobCycletimeAdapter;
        private Label m_FobCycletimeLabel;
        private TextBox m_FobPhaseshiftControl;
        private TextBoxFacade m_FobPhaseshiftFacade;
        private FobPhaseshiftAdapter m_FobPhaseshiftAdapter;
        private Label m_FobPhaseshiftLabel;
        private NumericUpDown m_FobPriorityControl;
        private SpinBoxFacade m_FobPriorityFacade;
        private FobPriorityAdapter m_FobPriorityAdapter;
        private Label m_FobPriorityLabel;
        /// <summary>
        /// The fully qualified types here are the same classes that the using aliases at the top
        /// name.
        /// </summary>
        private Siemens.Automation.UI.Controls.TextBox m_MsNameControl;
        private Siemens.Automation.UI.Controls.Label m_MsNameLabel;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_MsNameFacade;
        private MsAdapter m_MsNameAdapter;
        private Siemens.Automation.UI.Controls.GraphicsContainerFacade m_MsIconFacade;
        private Siemens.Automation.UI.Controls.GraphicsContainer m_MsIconControl;
        private Siemens.Automation.UI.Controls.Label m_IdbNameLabel;
        private Siemens.Automation.UI.Controls.TextBox m_IdbNameControl;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_IdbNameFacade;
        private IdbAdapter m_IdbNameAdapter;
        private Siemens.Automation.UI.Controls.GraphicsContainer m_IdbIconControl;
        private Siemens.Automation.UI.Controls.GraphicsContainerFacade m_IdbIconFacade;
        private Label m_RtgMaxCycletimeLabel;
        private TextBox m_RtgMaxCycletimeControl;
        private TextBoxFacade m_RtgMaxCycletimeFacade;
        private RuntimegroupMaxCycletimeAdapter m_RuntimegroupMaxCycletimeAdapter;
        private Label m_WarnCycletimeLabel;
        private TextBox m_WarnCycletimeControl;
        private TextBoxFacade m_WarnCycletimeFacade;
        private RuntimegroupWarnCycletimeAdapter m_WarnCycletimeAdapter;
        private TextBox m_ComNameControl;
        private TextBoxFacade m_ComNameFacade;
        private RtgComAdapter m_ComNameAdapter;
        private Label m_ComNameLabel;
        private Button m_RtgDeleteButton;
        private Button m_RtgGenerateGlobalFIOStatusButton;
        private TextBox m_RtgSysinfoControl;
        private TextBoxFacade m_RtgSysinfoFacade;
        private RtgSysinfoAdapter m_RtgSysinfoAdapter;
        private Label m_RtgSysinfoLabel;
        /// <summary>
        /// The pre and post processing adapters have no facade fields of their own;
        /// m_PrePostProcessingGroup owns those facades and can replace them, so the adapters are
        /// reassigned after each ReCreateFacade.
        /// </summary>
        private PreProcessingAdapter m_PreProcessingAdapter;
        private PostProcessingAdapter m_PostProcessingAdapter;
        private PrePostProcessingGroup m_PrePostProcessingGroup;
        /// <summary>
        /// Filled by InitializeOnlineHelp and keyed by control instances, so it is only valid for
        /// the controls created in the same Initialize call.
        /// </summary>
        private Dictionary<Control, OnlineHelp> m_OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics;
        /// <summary>
        /// Always created empty in InitializeOnlineHelp; nothing in this class adds to it.
        /// </summary>
        private HashSet<Control> m_ChildControlsWithDefaultHelpRequestBehaviour;

        /// <summary>
        /// Returns null until InitializeOnlineHelp has run.
        /// </summary>
        protected override Dictionary<Control, OnlineHelp> OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics
        {
            get { return m_OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics; }
        }

        /// <summary>
        /// Returns null until InitializeOnlineHelp has run, and an empty set after it.
        /// </summary>
        protected override HashSet<Control> ChildControlsWithDefaultHelpRequestBehaviour
        {
            get { return m_ChildControlsWithDefaultHelpRequestBehaviour; }
        }

        #region public function
        /// <summary>
        /// No controls are built here; construction only hands the arguments to the base and marks
        /// the leaf as not initialized, leaving the work to InitializeClient.
        /// </summary>
        public PlusRuntimegroupLeaf(IFRuntimegroup rtgInfo,
            ISafetyView safetyView,
            ControlCommandMediator controlCommandMediator)
            : base(rtgInfo, safetyView, controlCommandMediator)
        {
            IsInitialized = false;
        }

        /// <summary>
        /// The order matters. Initialize creates m_LeafGroup, the adapters and the FIO status
        /// button. UpdateRuntimegroupExtendedName writes to m_LeafGroup, RevalidateControls calls
        /// the adapters, and the subscription reads the button state at once.
        /// </summary>
        protected override void InitializeClient()
        {
            Initialize();
            UpdateRuntimegroupExtendedName();
            RevalidateControls();
            SubscribeConsistencyServiceEvent();
        }

        /// <summary>
        /// Returns the same fixed topic reference on every call, whichever control the request came
        /// from.
        /// </summary>
        protected override HelpTopicReference GeneralHelpRequest()
        {
            return new HelpTopicReference("ProgFail", 2301);
        }

        /// <summary>
        /// Teardown runs in this order: error provider, tip provider, then every
        /// control/facade/adapter triple, then the consistency event, and last the two button click
        /// handlers. The null checks let teardown skip parts that are already null.
        /// </summary>
        protected override void OnDispose()
        {
            void UnregisterEvents()
            {
                // The delete handler was attached in InitializeRtgDeleteButton; detaching it here
                // stops a click on a disposed leaf from logging a confirmation.
                if (m_RtgDeleteButton != null)
                {
                    m_RtgDeleteButton.Click -= OnRuntimegroupDeleteButtonClicked;
                }
                if (m_RtgGenerateGlobalFIOStatusButton != null)
                {
                    m_RtgGenerateGlobalFIOStatusButton.Click -= OnRtgGenerateGlobalFIOStatusButtonClicked;
                }
            }

            // The registration is removed before the provider instance is disposed, so the
            // registry no longer points at a disposed provider.
            if (ErrProvider != null)
            {
                ErrorProvider.UnRegisterErrorProvider(this);
                ErrProvider.Dispose();
            }

            // m_TipProvider is created in InitializeTips; setting it to null makes a second
            // OnDispose skip this block.
            if (m_TipProvider != null)
            {
                m_TipProvider.Dispose();
                m_TipProvider = null;
            }
            DisposeAdapters();
            // Without this the consistency event would keep calling OnOverallSignatureChanged on
            // this leaf, which writes to the button's Enabled property.
            UnSubscribeConsistencyServiceEvent();

            UnregisterEvents();
        }

        /// <summary>
        /// Sets the caption from the extended name and derives both accessible names from the ID.
        /// For ID 3 the box becomes "RuntimeGroupBox_3" and the leaf "RuntimeGroup_3". It needs
        /// m_LeafGroup, so it only works after InitializeComponent.
        /// </summary>
        protected override void UpdateRuntimegroupExtendedName()
        {
            var extendedName = Runtimegroup.RuntimegroupExtendedName;
            m_LeafGroup.MultiLanguageText = new MultiLanguageString(extendedName);
            var runtimegroupId = Runtimegroup.RuntimegroupID;
            m_LeafGroup.AccessibleName = "RuntimeGroupBox_" + runtimegroupId;

            AccessibleName = "RuntimeGroup_" + runtimegroupId;
        }

        /// <summary>
        /// After an online-state change, every bound field is revalidated and its text colour
        /// reset. Most go through RevalidateAdapter, which skips null or disposed adapters. The Ms
        /// and Idb fields also get a new facade, and the pre/post processing facades are recreated
        /// by their group. The two pre/post adapters are called without a null check, so this
        /// handler expects InitializeAdapters to have run.
        /// </summary>
        protected override void OnlineStateChangeFinished(OnlineState onlineState, ICoreObject onlineDevice)
        {
            RevalidateAdapter(m_ComNameAdapter, m_ComNameFacade.Control);
            RevalidateAdapter(m_FobNameAdapter, m_FobNameFacade.Control);
            // The Fob number field is not revalidated here, only its text colour is reset.
            m_FobNumberFacade.Control.ResetForeColor();
            RevalidateAdapter(m_FobCycletimeAdapter, m_FobCycletimeFacade.Control);
            RevalidateAdapter(m_FobPriorityAdapter, m_FobPriorityFacade.Control);
            RevalidateAdapter(m_FobPhaseshiftAdapter, m_FobPhaseshiftFacade.Control);
            RevalidateAdapter(m_WarnCycletimeAdapter, m_WarnCycletimeFacade.Control);
            RevalidateAdapter(m_RuntimegroupMaxCycletimeAdapter, m_RtgMaxCycletimeFacade.Control);
            // Unlike the other fields, the Ms name keeps its adapter but gets a new facade. The
            // old facade is disposed first, then a new one wraps the same control and is given the
            // same adapter.
            if (m_MsNameAdapter != null && !m_MsNameAdapter.Disposed)
            {
                m_MsNameAdapter.Revalidate();
                m_MsNameFacade.Dispose();
                m_MsNameFacade = new TextBoxFacade(m_MsNameControl);
                m_MsNameFacade.Adapter = m_MsNameAdapter;
                m_MsNameFacade.Control.ResetForeColor();
            }
            // The Idb name uses the same rebinding as the Ms name: revalidate, dispose the facade,
            // wrap the same control again, and reassign the adapter.
            if (m_IdbNameAdapter != null && !m_IdbNameAdapter.Disposed)
            {
                m_IdbNameAdapter.Revalidate();
                m_IdbNameFacade.Dispose();
                m_IdbNameFacade = new TextBoxFacade(m_IdbNameControl);
                m_IdbNameFacade.Adapter = m_IdbNameAdapter;
                m_IdbNameFacade.Control.ResetForeColor();
            }
            RevalidateAdapter(m_RtgSysinfoAdapter, m_RtgSysinfoFacade.Control);
            m_PreProcessingAdapter.Revalidate();
            m_PostProcessingAdapter.Revalidate();
            // ReCreateFacade replaces both facades, which drops their adapters. That is why the
            // next two lines assign them again before the colours are reset.
            m_PrePostProcessingGroup.ReCreateFacade();
            m_PrePostProcessingGroup.PreProcessingFacade.Adapter = m_PreProcessingAdapter;
            m_PrePostProcessingGroup.PostProcessingFacade.Adapter = m_PostProcessingAdapter;
            m_PrePostProcessingGroup.ResetFacadeControlForeColor();
        }

        /// <summary>
        /// Only the COM label is synced: it is enabled exactly when its text box is.
        /// InitializeComponent calls this once after the controls exist.
        /// </summary>
        protected override void UpdateLabels()
        {
            m_ComNameLabel.Enabled = m_ComNameControl.Enabled;
        }
        #endregion

        #region helpers

        /// <summary>
        /// The button state is set once before subscribing, so it matches the compiled flag even if
        /// no consistency event arrives.
        /// </summary>
        private void SubscribeConsistencyServiceEvent()
        {
            UpdateGlobalFIOStatusButtonEnabledState();
            SafetyView.SignatureGridLogic.ConsistencyChanged += OnOverallSignatureChanged;
        }

        private void UnSubscribeConsistencyServiceEvent()
        {
            SafetyView.SignatureGridLogic.ConsistencyChanged -= OnOverallSignatureChanged;
        }

        /// <summary>
        /// The event arguments are not used; every consistency change just recomputes the button
        /// state from the current compiled flag.
        /// </summary>
        private void OnOverallSignatureChanged(object sender, FailsafeSignatureEventArgs eventArgs)
        {
            UpdateGlobalFIOStatusButtonEnabledState();
        }

        /// <summary>
        /// Enables generation only while FCpu.FailsafeProgram.Compiled is true, and disables it
        /// whenever that flag is false.
        /// </summary>
        private void UpdateGlobalFIOStatusButtonEnabledState()
        {
            m_RtgGenerateGlobalFIOStatusButton.Enabled = FCpu.FailsafeProgram.Compiled;
        }

        /// <summary>
        /// Asks for confirmation before deleting. The title is set on the shared default feedback
        /// context, then a warning is logged with two parameters: the extended name and the message
        /// text. Only a Yes result runs ExecuteDeleteRtgCommand; any other result leaves the
        /// runtime group unchanged.
        /// </summary>
        private void OnRuntimegroupDeleteButtonClicked(object sender, System.EventArgs e)
        {
            FeedbackService.DefaultContext.TitleMultiLanguageString = m_MlsRtgDeleteMessageBoxTitle;
            var runtimegroupExtendedName = Runtimegroup.RuntimegroupExtendedName;
            var rtgDeleteMessageBoxText = m_MlsRtgDeleteMessageBoxText.ToString();
            IMessageCell feedback = FeedbackService.DefaultContext.Log(
                "FeedbackFailsafeUI",
                "DeleteFailsafeRuntimegroup",
                DisplayStrategy.RaiseWarning,
                new MessageCellParameters((ILocationNavigator)null, new object[]
                {
                    runtimegroupExtendedName, rtgDeleteMessageBoxText
                }));
            if (feedback.ConfirmationResult == global::Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Yes)
            {
                ExecuteDeleteRtgCommand();
            }
        }

        /// <summary>
        /// Decides whether generation may overwrite an existing block. If none exists, it generates
        /// with overwrite off. If one exists, Yes means overwrite, but only when BlockCanBeWritten
        /// allows it. No means generate without overwriting, and Cancel stops. Any other result
        /// throws. Only the paths that do not return reach the command.
        /// </summary>
        private void OnRtgGenerateGlobalFIOStatusButtonClicked(object sender, EventArgs e)
        {
            IGlobalFIOStatusBlock globalFIOStatusBlock;
            bool overwriteExistingGlobalFIOStatusBlock;
            // The out value is only used inside this branch, because the lookup may not have
            // supplied a block otherwise.
            if (CodeBlockTemplateGenerator.TryGetExistingGlobalFIOStatusBlock(Runtimegroup, out globalFIOStatusBlock))
            {
                // The caption resource is looked up on ClassicRuntimegroupLeaf with the runtime
                // group name as argument, not on this class.
                FeedbackService.DefaultContext.TitleMultiLanguageString = new MultiLanguageString("MsgMessageBoxSimpleCaption",
                    typeof(ClassicRuntimegroupLeaf), Runtimegroup.RuntimegroupName);
                var cell = FeedbackService.DefaultContext.Log("FeedbackFailsafeUI",
                    "ConfirmOverrideDiagnosticsBlock",
                    DisplayStrategy.RaiseWarning,
                    new Siemens.Automation.CommonServices.MessageCellParameters((ILocationNavigator)null, globalFIOStatusBlock.BlockName));

                switch (cell.ConfirmationResult)
                {
                    case global::Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Yes:
                        // When the user agrees to overwrite but the block is read-only or locked,
                        // an information warning is shown and the method returns without
                        // generating anything.
                        if (!BlockCanBeWritten(globalFIOStatusBlock))
                        {
                            FeedbackService.DefaultContext.TitleMultiLanguageString =
                                new MultiLanguageString("MsgMessageBoxSimpleCaption", typeof(ClassicRuntimegroupLeaf),
                                    Runtimegroup.RuntimegroupName);
                            // The result of this message is discarded; it only informs and offers
                            // no choice.
                            var _ = FeedbackService.DefaultContext.Log("FeedbackFailsafeUI",
                                "GlobalFIOStatusCannotBeWritten",
                                DisplayStrategy.RaiseWarning,
                                new MessageCellParameters((ILocationNavigator)null));
                            return;
                        }
                        overwriteExistingGlobalFIOStatusBlock = true;
                        break;
                    // No still generates, but tells the command not to replace the existing block.
                    case global::Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.No:
                        overwriteExistingGlobalFIOStatusBlock = false;
                        break;
                    case global::Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Cancel:
                        return;
                    default:
                        // Any result other than Yes, No or Cancel is treated as a programming
                        // error rather than silently ignored.
                        throw new System.InvalidOperationException($"Undefined reaction to qbad overwrite dialog: {cell.ConfirmationResult}.");
                }
            }
            else
            {
                overwriteExistingGlobalFIOStatusBlock = false;
            }
            ExecuteGenerateGlobalFIOStatusCommand(overwriteExistingGlobalFIOStatusBlock);
        }

        /// <summary>
        /// True only when the core context is writable and the block is either unprotected or has
        /// its protection unlocked. A writable context with a protected but unlocked block gives
        /// true; a read-only context gives false whatever the block's protection.
        /// </summary>
        private bool BlockCanBeWritten(IOfflineBlockBase globalFIOStatusBlock)
        {
            return (!SafetyView.IsCoreContextReadOnly && (globalFIOStatusBlock.ProtectionMode
                == ProtectionMode.NoProtection || globalFIOStatusBlock.ObjectProtection.IsUnlocked));
        }

        /// <summary>
        /// The command targets CpuCore alone and carries the runtime group and the overwrite flag
        /// as named arguments. It runs through the wait cursor service, so the cursor shows work in
        /// progress while it executes.
        /// </summary>
        private void ExecuteGenerateGlobalFIOStatusCommand(bool overwriteDiagnosticsBlock)
        {
            var generateGlobalFIOStatusCommand = CommandProcessor.CreateCommand(
                "S7FP.GenerateGlobalFIOStatusBlock", new List<ICoreObject> { CpuCore });
            generateGlobalFIOStatusCommand.Arguments.Add(
                 "FRuntimegroup", Runtimegroup);
            generateGlobalFIOStatusCommand.Arguments.Add("OverwriteBlock",
                overwriteDiagnosticsBlock);
            WaitCursorService.ExecutePossiblyLongRunningAction(() =>
                CommandProcessor.Execute(generateGlobalFIOStatusCommand));
        }

        /// <summary>
        /// Each step depends on the one before. Controls come first, then m_RtgValues, whose limits
        /// InitializeAdapters reads. Tips and online help key on controls that must already exist,
        /// including the pre/post processing group's facade controls.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();
            m_RtgValues = new RuntimegroupValues(FCpu);
            InitializeAdapters();
            InitializeTips();

            // The error provider is registered only after the adapters are bound; OnDispose
            // removes this registration again.
            ErrorProvider.RegisterErrorProvider(this, ErrProvider);

            InitializeOnlineHelp();
        }

        /// <summary>
        /// Each field gets a facade around its control and an adapter assigned to it. Icon adapters
        /// take the matching name or subtype adapter as their source, so those adapters must be
        /// built first. The Idb icon adapter also receives the Ms name adapter, so the Ms triple
        /// must exist before it.
        /// </summary>
        private void InitializeAdapters()
        {
            m_FobNameFacade = new TextBoxFacade(m_FobNameControl);
            m_FobNameAdapter = new FobNameAdapter(m_FobNameControl, Runtimegroup, SafetyView);
            m_FobNameFacade.Adapter = m_FobNameAdapter;

            m_FobIconFacade = new GraphicsContainerFacade(m_FobIconControl);
            // The icon adapter reads from m_FobNameAdapter rather than from the model directly and
            // asks the icon service for a 48 by 48 image.
            m_FobIconFacade.Adapter = new FobIconAdapter(m_FobNameAdapter, "FobIcon", IconService,
                new Size(48, 48), FCpu);

            m_FobSubtypeFacade = new TextBoxFacade(m_FobSubtypeControl);
            m_FobSubtypeAdapter = new FobSubtypeAdapter(SafetyView, Runtimegroup);
            m_FobSubtypeFacade.Adapter = m_FobSubtypeAdapter;

            m_FobSubtypeIconFacade = new GraphicsContainerFacade(m_FobSubtypeIconControl);
            // The requested image is 16 by 16, while its container is 18 by 18 in scaled resize
            // mode.
            m_FobSubtypeIconFacade.Adapter = new FobSubtypeIconAdapter(m_FobSubtypeAdapter,
                "FobSubtypeIcon", IconService,
                new Size(16, 16));

            // Both spin boxes accept values from -99999 to 99999.
            m_FobNumberControl.MaxLength = 5;
            m_FobNumberControl.Minimum = -99999;
            m_FobNumberControl.Maximum = 99999;

            m_FobNumberFacade = new SpinBoxFacade(m_FobNumberControl);
            m_FobNumberAdapter = new FobNumberAdapter(m_FobNumberControl, Runtimegroup, this.SafetyView);
            m_FobNumberFacade.Adapter = m_FobNumberAdapter;

            m_FobPriorityControl.MaxLength = 5;
            m_FobPriorityControl.Minimum = -99999;
            m_FobPriorityControl.Maximum = 99999;
            // Priority is set up like the number box except that TextInput is turned off.
            m_FobPriorityControl.TextInput = false;
            m_FobPriorityFacade = new SpinBoxFacade(m_FobPriorityControl);
            m_FobPriorityAdapter = new FobPriorityAdapter(m_FobPriorityControl, Runtimegroup, this.SafetyView);
            m_FobPriorityFacade.Adapter = m_FobPriorityAdapter;

            m_FobCycletimeControl.MaxLength = m_RtgValues.TimeDigitMaximum;
            m_FobCycletimeControl.Minimum = m_RtgValues.TimeHardMinimum;
            m_FobCycletimeControl.Maximum = m_RtgValues.TimeHardMaximum;
            m_FobCycletimeControl.UnitText = RtgViewController.GetTimeUnitString(m_RtgValues.TimeUnit);
            m_FobCycletimeFacade = new TextBoxFacade(m_FobCycletimeControl);
            // The cycle time adapter is the only one given m_RtgValues, along with the attribute
            // set instead of the runtime group.
            m_FobCycletimeAdapter = new FobCycletimeAdapter(m_FobCycletimeControl, RuntimegroupInfoAttributeSet, SafetyView,
                m_RtgValues);
            m_FobCycletimeFacade.Adapter = m_FobCycletimeAdapter;

            m_FobPhaseshiftControl.MaxLength = m_RtgValues.TimeDigitMaximum;
            m_FobPhaseshiftControl.Minimum = m_RtgValues.TimeHardMinimum;
            m_FobPhaseshiftControl.Maximum = m_RtgValues.TimeHardMaximum;
            m_FobPhaseshiftControl.UnitText = RtgViewController.GetTimeUnitString(m_RtgValues.TimeUnit);
            m_FobPhaseshiftFacade = new TextBoxFacade(m_FobPhaseshiftControl);
            m_FobPhaseshiftAdapter = new FobPhaseshiftAdapter(m_FobPhaseshiftControl, Runtimegroup, this.SafetyView);
            m_FobPhaseshiftFacade.Adapter = m_FobPhaseshiftAdapter;

            m_WarnCycletimeControl.MaxLength = m_RtgValues.TimeDigitMaximum;
            m_WarnCycletimeControl.Minimum = m_RtgValues.TimeHardMinimum;
            m_WarnCycletimeControl.Maximum = m_RtgValues.TimeHardMaximum;
            m_WarnCycletimeControl.UnitText = RtgViewController.GetTimeUnitString(m_RtgValues.TimeUnit);
            m_WarnCycletimeFacade = new TextBoxFacade(m_WarnCycletimeControl);
            // The warn cycle time adapter is built from the attribute set's core object, not from
            // the attribute set itself.
            m_WarnCycletimeAdapter = new RuntimegroupWarnCycletimeAdapter(SafetyView,
                m_WarnCycletimeControl, RuntimegroupInfoAttributeSet.CoreObject);
            m_WarnCycletimeFacade.Adapter = m_WarnCycletimeAdapter;

            m_RtgMaxCycletimeControl.MaxLength = m_RtgValues.TimeDigitMaximum;
            m_RtgMaxCycletimeControl.Minimum = m_RtgValues.TimeHardMinimum;
            m_RtgMaxCycletimeControl.Maximum = m_RtgValues.TimeHardMaximum;
            m_RtgMaxCycletimeControl.UnitText = RtgViewController.GetTimeUnitString(m_RtgValues.TimeUnit);
            m_RtgMaxCycletimeFacade = new TextBoxFacade(m_RtgMaxCycletimeControl);
            m_RuntimegroupMaxCycletimeAdapter = new RuntimegroupMaxCycletimeAdapter(m_RtgMaxCycletimeControl,
                RuntimegroupInfoAttributeSet, SafetyView);
            m_RtgMaxCycletimeFacade.Adapter = m_RuntimegroupMaxCycletimeAdapter;

            m_MsNameFacade = new TextBoxFacade(m_MsNameControl);
            // The Ms adapter takes no control, unlike the Fob and Idb name adapters.
            m_MsNameAdapter = new MsAdapter(RuntimegroupInfoAttributeSet, SafetyView);
            m_MsNameFacade.Adapter = m_MsNameAdapter;

            m_MsIconFacade = new GraphicsContainerFacade(m_MsIconControl);
            // The Ms icon uses the base icon adapter type directly, fed by the Ms name adapter at
            // 48 by 48.
            m_MsIconFacade.Adapter = new IconToBlockAdapterBase(m_MsNameAdapter,
                "MainSafetyIcon", IconService,
                new Size(48, 48));

            m_IdbNameFacade = new TextBoxFacade(m_IdbNameControl);
            // The Idb adapter also gets its label and the generic browser, on top of the control,
            // runtime group and view.
            m_IdbNameAdapter = new IdbAdapter(m_IdbNameControl, m_IdbNameLabel, Runtimegroup, SafetyView, GenericBrowser);
            m_IdbNameFacade.Adapter = m_IdbNameAdapter;

            m_IdbIconFacade = new GraphicsContainerFacade(m_IdbIconControl);
            m_IdbIconFacade.Adapter = new IdbIconAdapter(m_IdbNameAdapter,
                "InstanceDbIcon", IconService,
                new Size(48, 48), m_MsNameAdapter, Runtimegroup);

            m_ComNameFacade = new TextBoxFacade(m_ComNameControl);
            m_ComNameAdapter = new RtgComAdapter(m_ComNameControl, Runtimegroup, SafetyView);
            m_ComNameFacade.Adapter = m_ComNameAdapter;

            m_RtgSysinfoFacade = new TextBoxFacade(m_RtgSysinfoControl);
            m_RtgSysinfoAdapter = new RtgSysinfoAdapter(m_RtgSysinfoControl, Runtimegroup, SafetyView);
            m_RtgSysinfoFacade.Adapter = m_RtgSysinfoAdapter;

            // The pre/post processing group supplies the facades. Only the adapters are created
            // here and kept in fields, so the online-state handler can reassign them.
            m_PreProcessingAdapter = new PreProcessingAdapter(RuntimegroupInfoAttributeSet, SafetyView);
            m_PrePostProcessingGroup.PreProcessingFacade.Adapter = m_PreProcessingAdapter;
            m_PostProcessingAdapter = new PostProcessingAdapter(RuntimegroupInfoAttributeSet, SafetyView);
            m_PrePostProcessingGroup.PostProcessingFacade.Adapter = m_PostProcessingAdapter;
        }

        /// <summary>
        /// Every tooltip resource is looked up on this class. Some controls also register an online
        /// help constant, others only a text key. The last two entries use the pre/post processing
        /// group's facade controls, so this must run after InitializeComponent.
        /// </summary>
        private void InitializeTips()
        {
            m_TipProvider = new TipProvider(typeof(PlusRuntimegroupLeaf));
            m_TipProvider.Register(m_FobNameControl, "FobNameBasicToolTip");
            m_TipProvider.Register(m_FobSubtypeControl, "DisplayFobSubtypeBasicToolTip");
            m_TipProvider.Register(m_FobNumberControl, "FobNumberBasicToolTip");
            m_TipProvider.Register(m_FobCycletimeControl, "FobCycletimeBasicToolTip",
                Constant.OnlineHelp.FobCycleTime);
            m_TipProvider.Register(m_FobPhaseshiftControl, "FobPhaseshiftBasicToolTip",
                Constant.OnlineHelp.FobPhaseshift);
            m_TipProvider.Register(m_FobPriorityControl, "FobPriorityBasicToolTip",
                Constant.OnlineHelp.FobPriority);
            m_TipProvider.Register(m_MsNameControl, "MsNameBasicToolTip");
            m_TipProvider.Register(m_IdbNameControl, "IdbNameBasicToolTip");
            m_TipProvider.Register(m_WarnCycletimeControl, "WarnCycletimeBasicToolTip",
                Constant.OnlineHelp.RuntimegroupCycletime);
            m_TipProvider.Register(m_RtgMaxCycletimeControl, "RtgCycletimeBasicToolTip",
                Constant.OnlineHelp.RuntimegroupCycletime);
            m_TipProvider.Register(m_ComNameControl, "ComBasicToolTip",
                Constant.OnlineHelp.CommunicationDBPlus);
            m_TipProvider.Register(m_RtgSysinfoControl, "RtgSysinfoBasicToolTip");
            m_TipProvider.Register(m_RtgDeleteButton, "RtgDeleteBasicToolTip",
                Constant.OnlineHelp.DeleteRuntimegroupPlus);
            m_TipProvider.Register(m_RtgGenerateGlobalFIOStatusButton, "RtgGlobalFIOStatusBasicToolTip",
                Constant.OnlineHelp.GlobalFIOStatusPlus);
            m_TipProvider.Register(m_PrePostProcessingGroup.PreProcessingFacade.Control,
                "PreProcessingToolTip", Constant.OnlineHelp.ProcessingBlock);
            m_TipProvider.Register(m_PrePostProcessingGroup.PostProcessingFacade.Control,
                "PostProcessingToolTip", Constant.OnlineHelp.ProcessingBlock);
        }

        /// <summary>
        /// Five controls get dedicated help topics, and the two pre/post processing controls share
        /// one topic. The default-behaviour set is left empty.
        /// </summary>
        private void InitializeOnlineHelp()
        {
            m_OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics = new Dictionary<Control, OnlineHelp>()
            {
                { m_ComNameControl, OnlineHelp.RuntimegroupCommunicationPlus },
                { m_PrePostProcessingGroup.PreProcessingFacade.Control, OnlineHelp.PrePostProcessing },
                { m_PrePostProcessingGroup.PostProcessingFacade.Control, OnlineHelp.PrePostProcessing },
                { m_RtgDeleteButton, OnlineHelp.DeleteRuntimegroup },
                {m_RtgGenerateGlobalFIOStatusButton, OnlineHelp.GlobalFIOStatusBlock}
            };

            m_ChildControlsWithDefaultHelpRequestBehaviour = new HashSet<Control>();
        }

        /// <summary>
        /// Revalidates seven adapters, each only if it exists. The subtype, Ms, Idb, COM, sysinfo
        /// and pre/post adapters are not included here.
        /// </summary>
        private void RevalidateControls()
        {
            m_FobNameAdapter?.Revalidate();
            m_FobNumberAdapter?.Revalidate();
            m_FobCycletimeAdapter?.Revalidate();
            m_FobPhaseshiftAdapter?.Revalidate();
            m_FobPriorityAdapter?.Revalidate();
            m_RuntimegroupMaxCycletimeAdapter?.Revalidate();
            m_WarnCycletimeAdapter?.Revalidate();
        }

        /// <summary>
        /// Each local function releases one field, facade first, then adapter, then control. Each
        /// reference is set to null so a repeated call does nothing. Icon adapters are reached
        /// through their facade because they are not kept in fields. The order of the calls at the
        /// bottom decides which field is released first.
        /// </summary>
        private void DisposeAdapters()
        {
            // rtg sysinfo disa
            void DisposeRtgSysinfo()
            {
                if (m_RtgSysinfoFacade != null)
                {
                    m_RtgSysinfoFacade.Dispose();
                    m_RtgSysinfoFacade = null;
                }
                if (m_RtgSysinfoAdapter != null)
                {
                    m_RtgSysinfoAdapter.Dispose();
                    m_RtgSysinfoAdapter = null;
                }
                if (m_RtgSysinfoControl != null)
                {
                    m_RtgSysinfoControl.Dispose();
                    m_RtgSysinfoControl = null;
                }
            }

            // com name disa
            void DisposeComName()
            {
                if (m_ComNameFacade != null)
                {
                    m_ComNameFacade.Dispose();
                    m_ComNameFacade = null;
                }
                if (m_ComNameAdapter != null)
                {
                    m_ComNameAdapter.Dispose();
                    m_ComNameAdapter = null;
                }
                if (m_ComNameControl != null)
                {
                    m_ComNameControl.Dispose();
                    m_ComNameControl = null;
                }
            }

            // idb icon disa
            void DisposeIdbIcon()
            {
                if (m_IdbIconFacade != null)
                {
                    // An icon adapter that does not implement IDisposable is skipped; the facade
                    // itself is disposed either way.
                    var idIdbIconFacade = m_IdbIconFacade.Adapter as IDisposable;
                    idIdbIconFacade?.Dispose();
                    m_IdbIconFacade.Dispose();
                    m_IdbIconFacade = null;
                }
                if (m_IdbIconControl != null)
                {
                    m_IdbIconControl.Dispose();
                    m_IdbIconControl = null;
                }
            }

            // idb name disa
            void DisposeIdbName()
            {
                if (m_IdbNameFacade != null)
                {
                    m_IdbNameFacade.Dispose();
                    m_IdbNameFacade = null;
                }
                if (m_IdbNameAdapter != null)
                {
                    m_IdbNameAdapter.Dispose();
                    m_IdbNameAdapter = null;
                }
                if (m_IdbNameControl != null)
                {
                    m_IdbNameControl.Dispose();
                    m_IdbNameControl = null;
                }
            }

            // ms name disa
            void DisposeMsName()
            {
                if (m_MsNameFacade != null)
                {
                    m_MsNameFacade.Dispose();
                    m_MsNameFacade = null;
                }
                if (m_MsNameAdapter != null)
                {
                    m_MsNameAdapter.Dispose();
                    m_MsNameAdapter = null;
                }
                if (m_MsNameControl != null)
                {
                    m_MsNameControl.Dispose();
                    m_MsNameControl = null;
                }
            }

            // ms icon disa
            void DisposeMsIcon()
            {
                if (m_MsIconFacade != null)
                {
                    // The null check and the IDisposable cast mean a facade without an adapter, or
                    // with a non-disposable one, is still disposed.
                    if (m_MsIconFacade.Adapter != null)
                    {
                        var idisposable = m_MsIconFacade.Adapter as IDisposable;
                        idisposable?.Dispose();
                    }
                    m_MsIconFacade.Dispose();
                    m_MsIconFacade = null;
                }
                if (m_MsIconControl != null)
                {
                    m_MsIconControl.Dispose();
                    m_MsIconControl = null;
                }
            }

            // rtg max cycletime disa
            void DisposeRtgMaxCycletime()
            {
                if (m_RtgMaxCycletimeFacade != null)
                {
                    m_RtgMaxCycletimeFacade.Dispose();
                    m_RtgMaxCycletimeFacade = null;
                }
                if (m_RuntimegroupMaxCycletimeAdapter != null)
                {
                    m_RuntimegroupMaxCycletimeAdapter.Dispose();
                    m_RuntimegroupMaxCycletimeAdapter = null;
                }
                if (m_RtgMaxCycletimeControl != null)
                {
                    m_RtgMaxCycletimeControl.Dispose();
                    m_RtgMaxCycletimeControl = null;
                }
            }

            // warn cycletime disa
            void DisposeWarnCycletime()
            {
                if (m_WarnCycletimeFacade != null)
                {
                    m_WarnCycletimeFacade.Dispose();
                    m_WarnCycletimeFacade = null;
                }
                if (m_WarnCycletimeAdapter != null)
                {
                    m_WarnCycletimeAdapter.Dispose();
                    m_WarnCycletimeAdapter = null;
                }
                if (m_WarnCycletimeControl != null)
                {
                    m_WarnCycletimeControl.Dispose();
                    m_WarnCycletimeControl = null;
                }
            }

            // fob phaseshift disa
            void DisposeFobPhaseshift()
            {
                if (m_FobPhaseshiftFacade != null)
                {
                    m_FobPhaseshiftFacade.Dispose();
                    m_FobPhaseshiftFacade = null;
                }
                if (m_FobPhaseshiftAdapter != null)
                {
                    m_FobPhaseshiftAdapter.Dispose();
                    m_FobPhaseshiftAdapter = null;
                }
                if (m_FobPhaseshiftControl != null)
                {
                    m_FobPhaseshiftControl.Dispose();
                    m_FobPhaseshiftControl = null;
                }
            }

            // fob cycletime disa
            void DisposeFobCycletime()
            {
                if (m_FobCycletimeFacade != null)
                {
                    m_FobCycletimeFacade.Dispose();
                    m_FobCycletimeFacade = null;
                }
                if (m_FobCycletimeAdapter != null)
                {
                    m_FobCycletimeAdapter.Dispose();
                    m_FobCycletimeAdapter = null;
                }
                if (m_FobPriorityControl != null)
                {
                    m_FobCycletimeControl.Dispose();
                    m_FobCycletimeControl = null;
                }
            }

            // fob priority disa
            void DisposeFobPriority()
            {
                if (m_FobPriorityFacade != null)
                {
                    m_FobPriorityFacade.Dispose();
                    m_FobPriorityFacade = null;
                }
                if (m_FobPriorityAdapter != null)
                {
                    m_FobPriorityAdapter.Dispose();
                    m_FobPriorityAdapter = null;
                }
                if (m_FobPriorityControl != null)
                {
                    m_FobPriorityControl.Dispose();
                    m_FobPriorityControl = null;
                }
            }

            // fob number disa
            void DisposeFobNumber()
            {
                if (m_FobNumberFacade != null)
                {
                    m_FobNumberFacade.Dispose();
                    m_FobNumberFacade = null;
                }
                if (m_FobNumberAdapter != null)
                {
                    m_FobNumberAdapter.Dispose();
                    m_FobNumberAdapter = null;
                }
                if (m_FobNumberControl != null)
                {
                    m_FobNumberControl.Dispose();
                    m_FobNumberControl = null;
                }
            }

            // fob subtype disa
            void DisposeFobSubtype()
            {
                if (m_FobSubtypeFacade != null)
                {
                    m_FobSubtypeFacade.Dispose();
                    m_FobSubtypeFacade = null;
                }
                if (m_FobSubtypeAdapter != null)
                {
                    m_FobSubtypeAdapter.Dispose();
                    m_FobSubtypeAdapter = null;
                }
                if (m_FobSubtypeControl != null)
                {
                    m_FobSubtypeControl.Dispose();
                    m_FobSubtypeControl = null;
                }
                // The subtype icon's facade and adapter are released here, but its
                // GraphicsContainer is disposed in DisposeFobIcon.
                if (m_FobSubtypeIconFacade != null)
                {
                    if (m_FobSubtypeIconFacade.Adapter != null)
                    {
                        var idisposable = m_FobSubtypeIconFacade.Adapter as IDisposable;
                        idisposable?.Dispose();
                    }
                    m_FobSubtypeIconFacade.Dispose();
                    m_FobSubtypeIconFacade = null;
                }
            }

            // fob icon disa
            void DisposeFobIcon()
            {
                if (m_FobIconFacade != null)
                {
                    if (m_FobIconFacade.Adapter != null)
                    {
                        var idisposable = m_FobIconFacade.Adapter as IDisposable;
                        idisposable?.Dispose();
                    }
                    m_FobIconFacade.Dispose();
                    m_FobIconFacade = null;
                }
                if (m_FobIconControl != null)
                {
                    m_FobIconControl.Dispose();
                    m_FobIconControl = null;
                }
                // This releases the subtype icon control whose facade DisposeFobSubtype already
                // disposed.
                if (m_FobSubtypeIconControl != null)
                {
                    m_FobSubtypeIconControl.Dispose();
                    m_FobSubtypeIconControl = null;
                }
            }

            // fob name disa
            void DisposeFobName()
            {
                if (m_FobNameFacade != null)
                {
                    m_FobNameFacade.Dispose();
                    m_FobNameFacade = null;
                }
                if (m_FobNameAdapter != null)
                {
                    m_FobNameAdapter.Dispose();
                    m_FobNameAdapter = null;
                }
                if (m_FobNameControl != null)
                {
                    m_FobNameControl.Dispose();
                    m_FobNameControl = null;
                }
            }

            // The Idb icon is released before the Idb name adapter it reads from. The Ms name is
            // released before the Ms icon.
            DisposeRtgSysinfo();
            DisposeComName();
            DisposeIdbIcon();
            DisposeIdbName();
            DisposeMsName();
            DisposeMsIcon();
            DisposeRtgMaxCycletime();
            DisposeWarnCycletime();
            DisposeFobPhaseshift();
            DisposeFobCycletime();
            DisposeFobPriority();
            DisposeFobNumber();
            DisposeFobSubtype();
            DisposeFobIcon();
            DisposeFobName();
        }

        #region VS designer

        /// <summary>
        /// Creates every control while layout is suspended: group boxes, labels, graphics
        /// containers, buttons and input boxes. It then nests them as leaf, sub-groups and fields,
        /// sizes the leaf and resumes layout from the inner boxes out. The leaf height is derived
        /// from the outer box: 509 plus 7 plus 7 gives 523, with a fixed width of 740. The delete
        /// and FIO status buttons get their click handlers here. UpdateLabels runs once the COM
        /// text box exists. DPI auto-scaling is applied just before the leaf's own ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
            // leaf gb
            void InitializeLeafGroupBox()
            {
                m_LeafGroup = new GroupBox();
                m_LeafGroup.SuspendLayout();
                m_LeafGroup.BackColor = Constant.ThemeColor.Maingroup;
                m_LeafGroup.Location = new System.Drawing.Point(12, 7);
                m_LeafGroup.Size = new System.Drawing.Size(650, 509);
                m_LeafGroup.TabIndex = 0;
                m_LeafGroup.TabStop = false;
                m_LeafGroup.Margin = new Padding(0);
                m_LeafGroup.Name = "m_RtgGroup";
                m_LeafGroup.Padding = new Padding(0);
            }

            // fob gb
            void InitializeFobGroupBox()
            {
                m_FobGroup = new GroupBox();
                m_FobGroup.SuspendLayout();
                m_FobGroup.Location = new System.Drawing.Point(12, 30);
                m_FobGroup.Size = new System.Drawing.Size(332, 222);
                m_FobGroup.BackColor = Constant.ThemeColor.Subgroup;
                m_FobGroup.TabIndex = 0;
                m_FobGroup.TabStop = false;
                m_FobGroup.Name = "m_FobNameGroup";
                m_FobGroup.MultiLanguageText = new MultiLanguageString("FobLabel",
                    typeof(PlusRuntimegroupLeaf));
            }

            // ms gb
            void InitializeMainSafetyGroupBox()
            {
                m_MainSafetyGroup = new GroupBox();
                m_MainSafetyGroup.SuspendLayout();
                m_MainSafetyGroup.Location = new System.Drawing.Point(413, 30);
                m_MainSafetyGroup.Size = new System.Drawing.Size(225, 222);
                m_MainSafetyGroup.BackColor = Constant.ThemeColor.Subgroup;
                m_MainSafetyGroup.TabIndex = 0;
                m_MainSafetyGroup.TabStop = false;
                m_MainSafetyGroup.Name = "m_FobNameGroup";
                m_MainSafetyGroup.MultiLanguageText = new MultiLanguageString("MsGroupLabel",
                    typeof(PlusRuntimegroupLeaf));
                m_MainSafetyGroup.LineColor = System.Drawing.Color.Black;
                m_MainSafetyGroup.LineWeight = 3;
            }

            // general gb
            void InitializeGeneralGroupBox()
            {
                m_GeneralGroup = new GroupBox();
                m_GeneralGroup.SuspendLayout();
                m_GeneralGroup.Location = new System.Drawing.Point(12, 258);
                m_GeneralGroup.Size = new System.Drawing.Size(626, 126);
                m_GeneralGroup.BackColor = Constant.ThemeColor.Subgroup;
                m_GeneralGroup.TabIndex = 0;
                m_GeneralGroup.TabStop = false;
                m_GeneralGroup.Margin = new Padding(0);
                m_GeneralGroup.Name = "m_SubGroup";
                m_GeneralGroup.Padding = new Padding(0);
                m_GeneralGroup.MultiLanguageText =
                    new MultiLanguageString("RtgGroupLabel", typeof(PlusRuntimegroupLeaf));
            }

            // call label
            void InitializeCallLabel()
            {
                m_CallLabel = new Label();
                m_CallLabel.Location = new System.Drawing.Point(350, 92);
                m_CallLabel.Size = new System.Drawing.Size(57, 18);
                m_CallLabel.TabIndex = 0;
                m_CallLabel.TabStop = false;
                m_CallLabel.Font = Theme.Font.PVCHeadlineLV1;
                m_CallLabel.MultiLanguageText =
                    new MultiLanguageString("CallLabel", typeof(PlusRuntimegroupLeaf));
                m_CallLabel.Name = "m_CallLabel";
                m_CallLabel.TextAlign = ContentAlignment.BottomCenter;
            }

            // com name label
            void InitializeComNameLabel()
            {
                m_ComNameLabel = new Label();
                m_ComNameLabel.Location = new System.Drawing.Point(12, 72);
                m_ComNameLabel.Size = new System.Drawing.Size(394, 18);
                m_ComNameLabel.TabStop = false;
                m_ComNameLabel.MultiLanguageText = new MultiLanguageString("ComLabel",
                    typeof(PlusRuntimegroupLeaf));
                m_ComNameLabel.Name = "m_ComDbLabel";
                m_ComNameLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // rtg max cycletime label
            void InitializeRtgMaxCycletimeLabel()
            {
                m_RtgMaxCycletimeLabel = new Label();
                m_RtgMaxCycletimeLabel.Location = new System.Drawing.Point(12, 48);
                m_RtgMaxCycletimeLabel.Size = new System.Drawing.Size(394, 18);
                m_RtgMaxCycletimeLabel.TabStop = false;
                m_RtgMaxCycletimeLabel.Name = "m_MaxCycletime";
                m_RtgMaxCycletimeLabel.TextAlign = ContentAlignment.MiddleRight;
                m_RtgMaxCycletimeLabel.MultiLanguageText = new MultiLanguageString("RtgCycletimeLabel",
                    typeof(PlusRuntimegroupLeaf));
            }

            // rtg sysinfo label
            void InitializeRtgSysinfoLabel()
            {
                m_RtgSysinfoLabel = new Label();
                m_RtgSysinfoLabel.Location = new System.Drawing.Point(12, 96);
                m_RtgSysinfoLabel.Size = new System.Drawing.Size(394, 18);
                m_RtgSysinfoLabel.TabStop = false;
                m_RtgSysinfoLabel.MultiLanguageText = new MultiLanguageString("RtgSysinfoLabel",
                    typeof(PlusRuntimegroupLeaf));
                m_RtgSysinfoLabel.Name = "m_RtgSysinfoLabel";
                m_RtgSysinfoLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // idb name label
            void InitializeIdbNameLabel()
            {
                m_IdbNameLabel = new Label();
                m_IdbNameLabel.Location = new System.Drawing.Point(12, 168);
                m_IdbNameLabel.Size = new System.Drawing.Size(78, 38);
                m_IdbNameLabel.TabStop = false;
                m_IdbNameLabel.LabelLines = LabelLine.Single;
                m_IdbNameLabel.MultiLanguageText = new MultiLanguageString("IdbLabel",
                    typeof(PlusRuntimegroupLeaf));
                m_IdbNameLabel.Name = "m_IdbLabel";
                m_IdbNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            }

            // ms name label
            void InitializeMsNameLabel()
            {
                m_MsNameLabel = new Label();
                m_MsNameLabel.Location = new System.Drawing.Point(12, 48);
                m_MsNameLabel.Size = new System.Drawing.Size(78, 18);
                m_MsNameLabel.TabStop = false;
                m_MsNameLabel.LabelLines = LabelLine.Single;
                m_MsNameLabel.MultiLanguageText = new MultiLanguageString(string.Empty);
                m_MsNameLabel.Name = "m_MsLabel";
                m_MsNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            }

            // fob name label
            void InitializeFobNameLabel()
            {
                m_FobNameLabel = new Label();
                m_FobNameLabel.Location = new System.Drawing.Point(12, 72);
                m_FobNameLabel.Size = new System.Drawing.Size(146, 18);
                m_FobNameLabel.TabStop = false;
                m_FobNameLabel.MultiLanguageText = new MultiLanguageString("FobNameLabel",
                    typeof(PlusRuntimegroupLeaf));
                m_FobNameLabel.Name = "m_FobNameLabel";
                m_FobNameLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // fob subtype label
            void InitializeFobSubtypeLabel()
            {
                m_FobSubtypeLabel = new Label();
                m_FobSubtypeLabel.Location = new System.Drawing.Point(12, 96);
                m_FobSubtypeLabel.Size = new System.Drawing.Size(146, 18);
                m_FobSubtypeLabel.TabStop = false;
                m_FobSubtypeLabel.LabelLines = LabelLine.Double;
                m_FobSubtypeLabel.MultiLanguageText = new MultiLanguageString("FobSubtypeLabel",
                    typeof(PlusRuntimegroupView));
                m_FobSubtypeLabel.Name = "m_FobSubtypeLabel";
                m_FobSubtypeLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // fob number label
            void InitializeFobNumberLabel()
            {
                m_FobNumberLabel = new Label();
                m_FobNumberLabel.Location = new System.Drawing.Point(12, 120);
                m_FobNumberLabel.Size = new System.Drawing.Size(146, 18);
                m_FobNumberLabel.TabStop = false;
                m_FobNumberLabel.LabelLines = LabelLine.Double;
                m_FobNumberLabel.MultiLanguageText = new MultiLanguageString("HeadingNumber",
                    typeof(PlusRuntimegroupView));
                m_FobNumberLabel.Name = "m_FobNumberLabel";
                m_FobNumberLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // fob cycletime label
            void InitializeFobCycletimeLabel()
            {
                m_FobCycletimeLabel = new Label();
                m_FobCycletimeLabel.Location = new System.Drawing.Point(12, 144);
                m_FobCycletimeLabel.Size = new System.Drawing.Size(146, 18);
                m_FobCycletimeLabel.TabStop = false;
                m_FobCycletimeLabel.LabelLines = LabelLine.Double;
                m_FobCycletimeLabel.MultiLanguageText = new MultiLanguageString("MsgFobCycleTime",
                    typeof(PlusRuntimegroupView));
                m_FobCycletimeLabel.Name = "m_FobCycletimeLabel";
                m_FobCycletimeLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // fob phaseshift label
            void InitializeFobPhaseshiftLabel()
            {
                m_FobPhaseshiftLabel = new Label();
                m_FobPhaseshiftLabel.Location = new System.Drawing.Point(12, 168);
                m_FobPhaseshiftLabel.Size = new System.Drawing.Size(146, 18);
                m_FobPhaseshiftLabel.TabStop = false;
                m_FobPhaseshiftLabel.LabelLines = LabelLine.Double;
                m_FobPhaseshiftLabel.MultiLanguageText = new MultiLanguageString("MsgFobPhaseShift",
                    typeof(PlusRuntimegroupView));
                m_FobPhaseshiftLabel.Name = "m_FobPhaseShiftLabel";
                m_FobPhaseshiftLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // fob priority label
            void InitializeFobPriorityLabel()
            {
                m_FobPriorityLabel = new Label();
                m_FobPriorityLabel.Location = new System.Drawing.Point(12, 192);
                m_FobPriorityLabel.Size = new System.Drawing.Size(146, 18);
                m_FobPriorityLabel.TabStop = false;
                m_FobPriorityLabel.LabelLines = LabelLine.Double;
                m_FobPriorityLabel.MultiLanguageText = new MultiLanguageString("MsgFobPriority",
                    typeof(PlusRuntimegroupView));
                m_FobPriorityLabel.Name = "m_FobPriorityLabel";
                m_FobPriorityLabel.TextAlign = ContentAlignment.MiddleRight;
            }

            // warn cycletime label
            void InitializeWarnCycletimeLabel()
            {
                m_WarnCycletimeLabel = new Label();
                m_WarnCycletimeLabel.Location = new System.Drawing.Point(12, 24);
                m_WarnCycletimeLabel.Size = new System.Drawing.Size(394, 18);
                m_WarnCycletimeLabel.TabStop = false;
                m_WarnCycletimeLabel.Name = "m_WarnCycletimeLabel";
                m_WarnCycletimeLabel.TextAlign = ContentAlignment.MiddleRight;
                m_WarnCycletimeLabel.MultiLanguageText = new MultiLanguageString("WarnCycletimeLabel",
                    typeof(PlusRuntimegroupLeaf));
            }

            // call arrow gc
            void InitializeCallArrowGraphicsContainer()
            {
                m_CallArrow = new GraphicsContainer();
                m_CallArrow.Location = new System.Drawing.Point(350, 108);
                m_CallArrow.Size = new System.Drawing.Size(57, 7);
                m_CallArrow.TabIndex = 0;
                m_CallArrow.TabStop = false;
                m_CallArrow.Name = "m_CallArrowGc";
                m_CallArrow.ResizeMode = GraphicsContainerResizeModes.Scaled;
                m_CallArrow.UseVisualStyleBackColor = true;
                m_CallArrow.Image = Resources.Global.ICO_Arrow.ToBitmap();
            }

            // idb icon gc
            void InitializeIdbIconGraphicsContainer()
            {
                m_IdbIconControl = new GraphicsContainer();
                m_IdbIconControl.Location = new System.Drawing.Point(165, 142);
                m_IdbIconControl.Size = new System.Drawing.Size(48, 48);
                m_IdbIconControl.TabStop = false;
                m_IdbIconControl.Border = false;
                m_IdbIconControl.Name = "m_IdbGc";
                m_IdbIconControl.ResizeMode = GraphicsContainerResizeModes.Scaled;
                m_IdbIconControl.UseVisualStyleBackColor = true;
                m_IdbIconControl.AccessibleName = "m_Acc_IdbIconControl";
            }

            // ms icon gc
            void InitializeMsIconGraphicsContainer()
            {
                m_MsIconControl = new GraphicsContainer();
                m_MsIconControl.Location = new System.Drawing.Point(165, 22);
                m_MsIconControl.Size = new System.Drawing.Size(48, 48);
                m_MsIconControl.TabStop = false;
                m_MsIconControl.Border = false;
                m_MsIconControl.Name = "m_MsGc";
                m_MsIconControl.ResizeMode = GraphicsContainerResizeModes.Scaled;
                m_MsIconControl.UseVisualStyleBackColor = true;
                m_MsIconControl.AccessibleName = "m_Acc_MsIconControl";
            }

            // fob icon gc
            void InitializeFobIconGraphicsContainer()
            {
                m_FobIconControl = new GraphicsContainer();
                m_FobIconControl.Location = new System.Drawing.Point(272, 22);
                m_FobIconControl.Size = new System.Drawing.Size(48, 48);
                m_FobIconControl.TabStop = false;
                m_FobIconControl.Border = false;
                m_FobIconControl.Name = "m_FobDynamicGc";
                m_FobIconControl.ResizeMode = GraphicsContainerResizeModes.Scaled;
                m_FobIconControl.UseVisualStyleBackColor = true;
                m_FobIconControl.AccessibleName = "m_Acc_FobIconControl";
            }

            // fob subtype icon gc
            void InitializeFobSubtypeIconGraphicsContainer()
            {
                m_FobSubtypeIconControl = new GraphicsContainer();
                m_FobSubtypeIconControl.Location = new System.Drawing.Point(165, 96);
                m_FobSubtypeIconControl.Size = new System.Drawing.Size(18, 18);
                m_FobSubtypeIconControl.TabStop = false;
                m_FobSubtypeIconControl.Border = false;
                m_FobSubtypeIconControl.Name = "m_FobSubtypeGc";
                m_FobSubtypeIconControl.ResizeMode = GraphicsContainerResizeModes.Scaled;
                m_FobSubtypeIconControl.UseVisualStyleBackColor = true;
                m_FobSubtypeIconControl.AccessibleName = "m_Acc_FobSubtypeGc";
            }

            // rtg delete button
            void InitializeRtgDeleteButton()
            {
                m_RtgDeleteButton = new Button();
                m_RtgDeleteButton.Location = new System.Drawing.Point(12, 480);
                m_RtgDeleteButton.Size = new System.Drawing.Size(192, 21);
                m_RtgDeleteButton.TabIndex = 15;
                m_RtgDeleteButton.TabStop = true;
                m_RtgDeleteButton.MultiLanguageText = new MultiLanguageString("RtgDeleteButtonLabel",
                    typeof(PlusRuntimegroupLeaf));
                m_RtgDeleteButton.Name = "m_RtgDeleteButton";
                m_RtgDeleteButton.TextAlign = ContentAlignment.MiddleCenter;
                m_RtgDeleteButton.UseVisualStyleBackColor = true;
                m_RtgDeleteButton.Click += OnRuntimegroupDeleteButtonClicked;
                m_RtgDeleteButton.AccessibleName = "m_Acc_RtgDeleteButton";
            }

            // m rtg generate global qbad button button
            void InitializemRtgGenerateGlobalFIOStatusButton()
            {
                m_RtgGenerateGlobalFIOStatusButton = new Button();
                m_RtgGenerateGlobalFIOStatusButton.Location = new System.Drawing.Point(212, 480);
                m_RtgGenerateGlobalFIOStatusButton.Size = new System.Drawing.Size(192, 21);
                m_RtgGenerateGlobalFIOStatusButton.TabIndex = 16;
                m_RtgGenerateGlobalFIOStatusButton.TabStop = true;
                m_RtgGenerateGlobalFIOStatusButton.MultiLanguageText = new MultiLanguageString("RtgGenerateGlobalQBAdButtonLabel", typeof(PlusRuntimegroupLeaf));
                m_RtgGenerateGlobalFIOStatusButton.Name = "m_RtgGenerateGlobalFIOStatusButton"; //ST ok: "QBad" is an acronym of "Quality Bad".
                m_RtgGenerateGlobalFIOStatusButton.TextAlign = ContentAlignment.MiddleCenter;
                m_RtgGenerateGlobalFIOStatusButton.UseVisualStyleBackColor = true;
                m_RtgGenerateGlobalFIOStatusButton.Click += OnRtgGenerateGlobalFIOStatusButtonClicked;
                m_RtgGenerateGlobalFIOStatusButton.AccessibleName = "m_Acc_RtgGenerateGlobalQBAdButton";
            }

            // fob number control
            void InitializeFobNumberNumericUpDownControl()
            {
                m_FobNumberControl = new NumericUpDown();
                m_FobNumberControl.Location = new System.Drawing.Point(164, 120);
                m_FobNumberControl.Size = new System.Drawing.Size(156, 18);
                m_FobNumberControl.TabIndex = 3;
                m_FobNumberControl.TabStop = true;
                m_FobNumberControl.DisplayContextMenu = true;
                m_FobNumberControl.Name = "m_FobNumberNumeric";
                m_FobNumberControl.ShouldValidateValue = true;
                m_FobNumberControl.ShowPromptText = false;
                m_FobNumberControl.AccessibleName = "m_Acc_FobNumberControl";
            }

            // fob priority cotrol
            void InitializeFobPriorityNumericUpDownControl()
            {
                m_FobPriorityControl = new NumericUpDown();
                m_FobPriorityControl.Location = new System.Drawing.Point(164, 192);
                m_FobPriorityControl.Size = new System.Drawing.Size(156, 18);
                m_FobPriorityControl.TabIndex = 6;
                m_FobPriorityControl.TabStop = true;
                m_FobPriorityControl.DisplayContextMenu = true;
                m_FobPriorityControl.Name = "m_FobPriority";
                m_FobPriorityControl.ShouldValidateValue = true;
                m_FobPriorityControl.ShowPromptText = false;
                m_FobPriorityControl.AccessibleName = "m_Acc_FobPriorityControl";
            }

            // com name control
            void InitializeComNameTextBox()
            {
                m_ComNameControl = new TextBox();
                m_ComNameControl.Location = new System.Drawing.Point(413, 72);
                m_ComNameControl.Size = new System.Drawing.Size(201, 18);
                m_ComNameControl.TabIndex = 11;
                m_ComNameControl.TabStop = true;
                m_ComNameControl.DisplayContextMenu = true;
                m_ComNameControl.MultiLanguageText = null;
                m_ComNameControl.Name = "m_ComDbCombo";
                m_ComNameControl.AccessibleName = "m_Acc_ComNameControl";
            }

            // rtg sysinfo control
            void InitializeRtgSysinfoTextBox()
            {
                m_RtgSysinfoControl = new TextBox();
                m_RtgSysinfoControl.Location = new System.Drawing.Point(413, 96);
                m_RtgSysinfoControl.Size = new System.Drawing.Size(201, 18);
                m_RtgSysinfoControl.TabIndex = 12;
                m_RtgSysinfoControl.TabStop = true;
                m_RtgSysinfoControl.DisplayContextMenu = true;
                m_RtgSysinfoControl.MultiLanguageText = null;
                m_RtgSysinfoControl.Name = "m_RtgSysinfoControl";
                m_RtgSysinfoControl.AccessibleName = "m_Acc_RtgSysinfoControl";
            }

            // idb name control
            void InitializeIdbNameTextBox()
            {
                m_IdbNameControl = new TextBox();
                m_IdbNameControl.Location = new System.Drawing.Point(12, 192);
                m_IdbNameControl.Size = new System.Drawing.Size(201, 18);
                m_IdbNameControl.TabIndex = 8;
                m_IdbNameControl.TabStop = true;
                m_IdbNameControl.DisplayContextMenu = true;
                m_IdbNameControl.MultiLanguageText = null;
                m_IdbNameControl.Name = "m_IdbTextBox";
                m_IdbNameControl.AccessibleName = "m_Acc_IdbNameControl";
            }

            // fob subtype control
            void InitializeFobSubtypeTextBox()
            {
                m_FobSubtypeControl = new TextBox();
                m_FobSubtypeControl.Location = new System.Drawing.Point(188, 96);
                m_FobSubtypeControl.Size = new System.Drawing.Size(132, 18);
                m_FobSubtypeControl.TabIndex = 2;
                m_FobSubtypeControl.TabStop = true;
                m_FobSubtypeControl.DisplayContextMenu = true;
                m_FobSubtypeControl.Name = "m_FobSubtypeCombo";
                m_FobSubtypeControl.AccessibleName = "m_Acc_FobSubtypeCntrl";
            }

            // ms name control
            void InitializeMsNameTextBox()
            {
                m_MsNameControl = new TextBox();
                m_MsNameControl.Location = new System.Drawing.Point(12, 72);
                m_MsNameControl.Size = new System.Drawing.Size(201, 18);
                m_MsNameControl.TabIndex = 7;
                m_MsNameControl.TabStop = true;
                m_MsNameControl.DisplayContextMenu = true;
                m_MsNameControl.MultiLanguageText = null;
                m_MsNameControl.Name = "m_MsTextBox";
                m_MsNameControl.AccessibleName = "m_Acc_MsNameControl";
            }

            // fob name control
            void InitializeFobNameTextBox()
            {
                m_FobNameControl = new TextBox();
                m_FobNameControl.Location = new System.Drawing.Point(164, 72);
                m_FobNameControl.Size = new System.Drawing.Size(156, 18);
                m_FobNameControl.TabIndex = 1;
                m_FobNameControl.TabStop = true;
                m_FobNameControl.DisplayContextMenu = true;
                m_FobNameControl.MultiLanguageText = null;
                m_FobNameControl.Name = "m_FobNameTextBox";
                m_FobNameControl.AccessibleName = "m_Acc_FobNameTextBox";
            }

            // fob cycletime control
            void InitializeFobCycletimeTextBox()
            {
                m_FobCycletimeControl = new TextBox();
                m_FobCycletimeControl.Location = new System.Drawing.Point(164, 144);
                m_FobCycletimeControl.Size = new System.Drawing.Size(156, 18);
                m_FobCycletimeControl.TabIndex = 4;
                m_FobCycletimeControl.TabStop = true;
                m_FobCycletimeControl.DisplayContextMenu = true;
                m_FobCycletimeControl.Name = "m_FobCycletime";
                m_FobCycletimeControl.ShouldValidateValue = true;
                m_FobCycletimeControl.ShowPromptText = false;
                m_FobCycletimeControl.ShowUnitText = true;
                m_FobCycletimeControl.AccessibleName = "m_Acc_FobCycletimeControl";
            }

            // fob phaseshift control
            void InitializeFobPhaseshiftTextBox()
            {
                m_FobPhaseshiftControl = new TextBox();
                m_FobPhaseshiftControl.Location = new System.Drawing.Point(164, 168);
                m_FobPhaseshiftControl.Size = new System.Drawing.Size(156, 18);
                m_FobPhaseshiftControl.TabIndex = 5;
                m_FobPhaseshiftControl.TabStop = true;
                m_FobPhaseshiftControl.DisplayContextMenu = true;
                m_FobPhaseshiftControl.Name = "m_FobPhaseshift";
                m_FobPhaseshiftControl.ShouldValidateValue = true;
                m_FobPhaseshiftControl.ShowPromptText = false;
                m_FobPhaseshiftControl.ShowUnitText = true;
                m_FobPhaseshiftControl.AccessibleName = "m_Acc_FobPhaseshiftControl";
            }

            // rtg max cycletime control
            void InitializeRtgMaxCycletimeTextBox()
            {
                m_RtgMaxCycletimeControl = new TextBox();
                m_RtgMaxCycletimeControl.Location = new System.Drawing.Point(413, 48);
                m_RtgMaxCycletimeControl.Size = new System.Drawing.Size(201, 18);
                m_RtgMaxCycletimeControl.TabIndex = 10;
                m_RtgMaxCycletimeControl.TabStop = true;
                m_RtgMaxCycletimeControl.DisplayContextMenu = true;
                m_RtgMaxCycletimeControl.Name = "m_RtgMaxCycletime";
                m_RtgMaxCycletimeControl.ShouldValidateValue = true;
                m_RtgMaxCycletimeControl.ShowPromptText = false;
                m_RtgMaxCycletimeControl.ShowUnitText = true;
                m_RtgMaxCycletimeControl.AccessibleName = "m_Acc_RtgCycletimeControl";
            }

            // warn cycletime control
            void InitializeWarnCycletimeTextBox()
            {
                m_WarnCycletimeControl = new TextBox();
                m_WarnCycletimeControl.Location = new System.Drawing.Point(413, 24);
                m_WarnCycletimeControl.Size = new System.Drawing.Size(201, 18);
                m_WarnCycletimeControl.TabIndex = 9;
                m_WarnCycletimeControl.TabStop = true;
                m_WarnCycletimeControl.DisplayContextMenu = true;
                m_WarnCycletimeControl.Name = "m_WarnCycletime";
                m_WarnCycletimeControl.ShouldValidateValue = true;
                m_WarnCycletimeControl.ShowPromptText = false;
                m_WarnCycletimeControl.ShowUnitText = true;
                m_WarnCycletimeControl.AccessibleName = "m_Acc_WarnCycletimeControl";
            }

            // add controls to fob gb
            void AddControlsToFobGroup()
            {
                m_FobGroup.Controls.Add(m_FobIconControl);
                m_FobGroup.Controls.Add(m_FobSubtypeIconControl);
                m_FobGroup.Controls.Add(m_FobNameLabel);
                m_FobGroup.Controls.Add(m_FobNameControl);
                m_FobGroup.Controls.Add(m_FobSubtypeLabel);
                m_FobGroup.Controls.Add(m_FobSubtypeControl);
                m_FobGroup.Controls.Add(m_FobNumberLabel);
                m_FobGroup.Controls.Add(m_FobNumberControl);
                m_FobGroup.Controls.Add(m_FobCycletimeLabel);
                m_FobGroup.Controls.Add(m_FobCycletimeControl);
                m_FobGroup.Controls.Add(m_FobPhaseshiftLabel);
                m_FobGroup.Controls.Add(m_FobPhaseshiftControl);
                m_FobGroup.Controls.Add(m_FobPriorityLabel);
                m_FobGroup.Controls.Add(m_FobPriorityControl);
            }

            // add controls to main saesay gb
            void AddControlsToMainSafetyGroup()
            {
                m_MainSafetyGroup.Controls.Add(m_MsNameLabel);
                m_MainSafetyGroup.Controls.Add(m_MsIconControl);
                m_MainSafetyGroup.Controls.Add(m_MsNameControl);
                m_MainSafetyGroup.Controls.Add(m_IdbNameLabel);
                m_MainSafetyGroup.Controls.Add(m_IdbIconControl);
                m_MainSafetyGroup.Controls.Add(m_IdbNameControl);
            }

            // add controls to general gb
            void AddControlsToGeneralGroup()
            {
                m_GeneralGroup.Controls.Add(m_WarnCycletimeLabel);
                m_GeneralGroup.Controls.Add(m_WarnCycletimeControl);
                m_GeneralGroup.Controls.Add(m_RtgMaxCycletimeLabel);
                m_GeneralGroup.Controls.Add(m_RtgMaxCycletimeControl);
                m_GeneralGroup.Controls.Add(m_ComNameLabel);
                m_GeneralGroup.Controls.Add(m_ComNameControl);
                m_GeneralGroup.Controls.Add(m_RtgSysinfoLabel);
                m_GeneralGroup.Controls.Add(m_RtgSysinfoControl);
            }

            // add controls to leaf gb
            void AddControlsToLeafGroup()
            {
                m_LeafGroup.Controls.Add(m_CallLabel);
                m_LeafGroup.Controls.Add(m_CallArrow);
                m_LeafGroup.Controls.Add(m_RtgDeleteButton);
                m_LeafGroup.Controls.Add(m_RtgGenerateGlobalFIOStatusButton);
                m_LeafGroup.Controls.Add(m_FobGroup);
                m_LeafGroup.Controls.Add(m_MainSafetyGroup);
                m_LeafGroup.Controls.Add(m_GeneralGroup);
                m_LeafGroup.Controls.Add(m_PrePostProcessingGroup);
            }

            // add controls to plusrtg leaf
            void AddControlsToPlusRuntimegroupLeaf()
            {
                Controls.Add(m_LeafGroup);
            }

            // setup plusrtg leage control
            void SetupPlusRuntimegroupLeafControl()
            {
                BackColor = Constant.ThemeColor.Leaf;
                Margin = new Padding(0);
                Name = "RuntimeGroup";
                Size = new System.Drawing.Size(740, m_LeafGroup.Height + m_LeafGroup.Top + 7);
            }

            void ResumeLayouts()
            {
                m_FobGroup.ResumeLayout(false);
                m_MainSafetyGroup.ResumeLayout(false);
                m_GeneralGroup.ResumeLayout(false);
                m_LeafGroup.ResumeLayout(false);
                Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
                Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
                ResumeLayout(false);
            }

            SuspendLayout();
            InitializeLeafGroupBox();
            InitializeFobGroupBox();
            InitializeMainSafetyGroupBox();
            InitializeGeneralGroupBox();
            InitializeCallLabel();
            InitializeComNameLabel();
            InitializeRtgMaxCycletimeLabel();
            InitializeRtgSysinfoLabel();
            InitializeIdbNameLabel();
            InitializeMsNameLabel();
            InitializeFobNameLabel();
            InitializeFobSubtypeLabel();
            InitializeFobNumberLabel();
            InitializeFobCycletimeLabel();
            InitializeFobPhaseshiftLabel();
            InitializeFobPriorityLabel();
            InitializeWarnCycletimeLabel();
            InitializeCallArrowGraphicsContainer();
            InitializeIdbIconGraphicsContainer();
            InitializeMsIconGraphicsContainer();
            InitializeFobIconGraphicsContainer();
            InitializeFobSubtypeIconGraphicsContainer();
            InitializeRtgDeleteButton();
            InitializemRtgGenerateGlobalFIOStatusButton();
            InitializeFobNumberNumericUpDownControl();
            InitializeFobPriorityNumericUpDownControl();
            InitializeComNameTextBox();
            InitializeRtgSysinfoTextBox();
            InitializeIdbNameTextBox();
            InitializeFobSubtypeTextBox();
            InitializeMsNameTextBox();
            InitializeFobNameTextBox();
            InitializeFobCycletimeTextBox();
            InitializeFobPhaseshiftTextBox();
            InitializeRtgMaxCycletimeTextBox();
            InitializeWarnCycletimeTextBox();
            m_PrePostProcessingGroup = new Siemens.Welrator.Safety.UI.PrePostProcessingGroup();
            AddControlsToFobGroup();
            AddControlsToMainSafetyGroup();
            AddControlsToGeneralGroup();
            AddControlsToLeafGroup();
            AddControlsToPlusRuntimegroupLeaf();
            SetupPlusRuntimegroupLeafControl();
            UpdateLabels();
            ResumeLayouts();
        }

        #endregion

        /// <summary>
        /// Does nothing for a null or disposed adapter. Otherwise it revalidates, then resets the
        /// control's text colour, so the control must be non-null whenever the adapter is live.
        /// </summary>
        private void RevalidateAdapter(AbstractAdapter adapter, Control control)
        {
            if (adapter != null && !adapter.Disposed)
            {
                adapter.Revalidate();
                control.ResetForeColor();
            }
        }
        #endregion
    }
}
