/*
 * Builds and runs one runtime-group panel with three block pickers side by side (cyclic interrupt,
 * main safety block, instance DB), each with an icon, plus an execution-time box, a
 * maximum-cycle-time box, a communication DB picker and a delete button. InitializeClient must run
 * in this order: first the designer controls are created, then each control is wrapped in a facade
 * bound to a property adapter, then tooltips, the error provider, the header name and the
 * online-help tables are set up on those controls. The adapters are kept in one list, which
 * OnlineStateChangeFinished walks to revalidate and rebind them and OnDispose walks to release
 * them. The instance DB picker is shown only while the main safety block is a function block, both
 * at start and on each BlockTypeChanged event.
 */
namespace Siemens.Welrator.Safety.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.FrameApplication.ControlCommandRouting;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Automation.UI.Controls;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Telemetry;
    using Siemens.Welrator.Safety.Telemetry.Trackers;
    using Siemens.Welrator.Safety.UI.Framework;
    using Siemens.Welrator.Safety.UI.DataBinding;
    using Siemens.Welrator.Safety.UI.Properties;
    using Siemens.Welrator.Safety.UI.RuntimeGroup;
    using ICoreObject = global::Siemens.Automation.ObjectFrame.ICoreObject;
    using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Shows the classic runtimegroup.
    /// </summary>
    /// <remarks>For documentation see the <see cref="ILeafGroup"/>.</remarks>
    internal class ClassicRuntimegroupLeaf : BaseRuntimegroupLeaf
    {
        #region Constants

        /// <summary>
        /// Besides the X offset of the group box and header label, this value also sets the item
        /// height and the maximum drop-down item count of the maximum-cycle-time combo box, so
        /// changing it changes those too.
        /// </summary>
        private const int GAPCONTROL = 12; // number of pixels for the gap between the main controls
        private const int GAPBUTTON = 27; // number of pixels for the gap between the last control and the delete button

        #endregion

        #region Members

        /// <summary>
        /// Holds the adapters in creation order: main safety, cyclic interrupt, instance DB,
        /// execution time, maximum cycle time, communication. The icon adapters of the graphics
        /// facades are not in it, so OnDispose releases them separately.
        /// </summary>
        private readonly System.Collections.Generic.List<IPropertyAdapter> m_AdapterList;
        /// <summary>
        /// Stays null until InitializeOnlineHelp runs, so the overriding getter returns null before
        /// InitializeClient.
        /// </summary>
        private System.Collections.Generic.Dictionary<Control, OnlineHelp> m_OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics;

        /// <summary>
        /// Null until InitializeOnlineHelp fills it with the execution-time text box.
        /// </summary>
        private System.Collections.Generic.HashSet<Control> m_ChildControlsWithDefaultHelpRequestBehaviour;

        #endregion

        #region Private properties/components

        private Siemens.Automation.UI.Controls.GroupBox m_GroupBoxRuntimeGroup;
        private Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox m_ComboBoxCyclicInterrupt;
        private Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox m_ComboBoxIDB;
        private Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox m_ComboBoxMainSafety;
        private Siemens.Automation.UI.Controls.Label m_LabelCyclicInterrupt;
        private Siemens.Automation.UI.Controls.Label m_LabelIDB;
        private Siemens.Automation.UI.Controls.Label m_LabelMainSafety;
        private Siemens.Automation.UI.Controls.GraphicsContainer m_GraphicsContainerCyclicInterrupt;
        private Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox m_ComboBoxCommunicationDB;
        private Siemens.Automation.UI.Controls.ComboBox m_ComboBoxMaximumCycleTime;
        private Siemens.Automation.UI.Controls.Label m_LabelParameters;
        private Siemens.Automation.UI.Controls.GraphicsContainer m_GraphicsContainerIDB;
        private Siemens.Automation.UI.Controls.GraphicsContainer m_GraphicsContainerMainSafety;
        private Siemens.Automation.UI.Controls.Label m_LabelMaximumCycleTime;
        private Siemens.Automation.UI.Controls.Label m_LabelCommunicationDB;
        private Siemens.Automation.UI.Controls.Label m_LabelCall;
        private Siemens.Automation.UI.Controls.Label m_LabelExecutionTime;
        private Siemens.Automation.UI.Controls.TextBox m_TextBoxExecutionTime;
        private Siemens.Automation.UI.Controls.GraphicsContainer m_GraphicsContainerArrow;
        private Siemens.Welrator.Safety.UI.Controls.FailsafeHeaderLabel m_HeaderLabelName;
        private Siemens.Automation.UI.Controls.Button m_ButtonDelete;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_FacadeMainSafety;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_FacadeCyclicInterrupt;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_FacadeInstanceDB;
        private Siemens.Automation.UI.Controls.ComboBoxFacade m_FacadeCycleTime;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_FacadeExecutionTime;
        private Siemens.Automation.UI.Controls.TextBoxFacade m_FacadeCommunicationBlock;
        private Siemens.Automation.UI.Controls.GraphicsContainerFacade m_FacadeGraphicCyclicInterrupt;
        private Siemens.Automation.UI.Controls.GraphicsContainerFacade m_FacadeGraphicMainSafety;
        private Siemens.Automation.UI.Controls.GraphicsContainerFacade m_FacadeGraphicInstanceDB;

        private IFailsafeAttributeChangedProvider FailsafeAttributeChangedProvider
        {
            get
            {
                // The DLC is loaded again on every read. The cast to IDlc throws if the safety
                // view does not implement it, while the 'as' cast yields null if the loaded DLC is
                // not an IFailsafeAttributeChangedProvider.
                return ((IDlc)this.SafetyView).WorkingContext.DlcManager.Load(Interface.Dlcs.FEngineDlc, true) as IFailsafeAttributeChangedProvider;
            }
        }

        /// <summary>
        /// Gets the online help IDs of child controls with dedicated help topics.
        /// </summary>
        /// <remarks>
        /// SIDs usage with this getter:
        /// <list type="bullet">
        ///     <item>User selects a child control</item>
        ///     <item><see cref="OnlineHelpService.GetCurrentHelpRequest(bool)"/>: <see cref="CheckHelpRequestSourceForChildControlsWithDedicatedHelpTopics"/> method <b>usage without
        ///     UI</b></item>
        ///     <item>User requests online help, the control has the focus</item>
        ///     <item><see cref="OnlineHelpService.GetCurrentHelpRequest(bool)"/>: <see cref="HelpRequestSourceHasChildrenLimitation"/> who feeds the <see
        ///     cref="CheckHelpRequestSourceForChildControlsWithDedicatedHelpTopics"/> method <b>usage with
        ///     UI</b></item>
        /// </list>
        /// </remarks>
        protected override System.Collections.Generic.Dictionary<Control, OnlineHelp> OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics
        {
            get { return this.m_OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics; }
        }

        protected override System.Collections.Generic.HashSet<Control> ChildControlsWithDefaultHelpRequestBehaviour
        {
            get { return this.m_ChildControlsWithDefaultHelpRequestBehaviour; }
        }

        #endregion

        /// <summary>
        /// The tip info provider is necessary to register/unregister the tooltip controls.
        /// </summary>
        private readonly TipInfoProvider m_TipInfoProvider = new TipInfoProvider();

        /// <summary>
        /// Holds all tips
        /// </summary>
        private System.Collections.Generic.IList<ToolTipInfo> m_ToolTipInfo = new System.Collections.Generic.List<ToolTipInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicRuntimegroupLeaf"/> class.
        /// </summary>
        /// <param name="runtimeGroup">The runtimegroup.</param>
        /// <param name="safetyView">The view that provides our parent view exists.</param>
        /// <param name="controlCommandMediator">Instance of the <see cref="ControlCommandMediator"/> class.</param>
        public ClassicRuntimegroupLeaf(IFRuntimegroup runtimeGroup, ISafetyView safetyView, ControlCommandMediator controlCommandMediator)
            : base(runtimeGroup, safetyView, controlCommandMediator)
        {
            this.IsInitialized = false;
            // Created here rather than in InitializeClient, so the null checks in OnDispose and
            // OnlineStateChangeFinished find a list from construction on, even if client
            // initialization never ran.
            this.m_AdapterList = new System.Collections.Generic.List<IPropertyAdapter>();
        }

        /// <summary>
        /// Gets the current referenced MainSafety object.
        /// </summary>
        /// <returns>Current referenced MainSafety object</returns>
        protected override ICoreObject GetMainSafety()
        {
            // Both facade and adapter are null before InitializePropertyAdapter has run, and the
            // 'as' cast gives null when the bound value is not an ICoreObject, so all three cases
            // return null.
            if (null != this.m_FacadeMainSafety && null != this.m_FacadeMainSafety.Adapter)
            {
                return this.m_FacadeMainSafety.Adapter.PropertyValue as ICoreObject;
            }

            return null;
        }

        #region UIElement

        /// <summary>
        /// Performs the control specific initialization and validation.
        /// </summary>
        protected override void InitializeClient()
        {
            // The controls must exist before the next steps, because facades, tooltips, the header
            // text and the help tables all take these control instances.
            this.InitializeComponent();
            this.InitializePropertyAdapter();
            this.InitializeToolTips();

            // Paired with UnRegisterErrorProvider in OnDispose, which runs only while ErrProvider
            // is not null.
            Siemens.Automation.UI.Controls.ErrorProvider.RegisterErrorProvider(this, this.ErrProvider);
            
            // Needs m_HeaderLabelName and m_GroupBoxRuntimeGroup from InitializeComponent, and
            // overwrites the header text that the designer code set.
            this.UpdateRuntimegroupExtendedName();

            // Runs last because the dictionary and set are keyed by control instances created
            // above.
            this.InitializeOnlineHelp();
        }

        /// <summary>
        /// Gets the help request for the general case.
        /// </summary>
        /// <returns>Returns a new OnlineHelp identifier.</returns>
        protected override HelpTopicReference GeneralHelpRequest()
        {
            // A new reference with a fixed topic key and number is built on each call.
            return new HelpTopicReference("ProgFail", 1109);
        }
        
        #endregion

        #region ILeafGroup/IRuntimgroupLeaf

        /// <summary>
        /// Sets the extended name of the RTG.
        /// </summary>
        protected override void UpdateRuntimegroupExtendedName()
        {
            // The extended name is wrapped as a literal MultiLanguageString and replaces whatever
            // header text was shown before.
            string name = this.Runtimegroup.RuntimegroupExtendedName;
            this.m_HeaderLabelName.MultiLanguageText = new MultiLanguageString(name);

            int id = this.Runtimegroup.RuntimegroupID;
            // For a runtime group with ID 3 the group box becomes "RuntimeGroupBox_3" and the
            // panel "RuntimeGroup_3", so each panel gets accessible names unique to its ID.
            this.m_GroupBoxRuntimeGroup.AccessibleName = "RuntimeGroupBox_" + id.ToString();
            this.AccessibleName = "RuntimeGroup_" + id.ToString();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Performs the control specific resource freeing and unregistration.
        /// </summary>
        protected override void OnDispose()
        {
            if (null != this.m_AdapterList)
            {
                // Only adapters that implement IDisposable are disposed; the list is then cleared
                // so a later pass finds nothing to release.
                foreach (var item in this.m_AdapterList)
                {
                    if (item is IDisposable)
                    {
                        ((IDisposable)item).Dispose();
                    }
                }

                this.m_AdapterList.Clear();
            }

            // The handler is detached before the button is disposed, undoing the subscription made
            // in InitializeComponent.
            this.m_ButtonDelete.Click -= new EventHandler(this.DeleteRuntimeGroupClick);
            this.m_ButtonDelete.Dispose();
            this.m_FacadeCycleTime.Dispose();
            this.m_FacadeCyclicInterrupt.Dispose();
            this.m_FacadeCommunicationBlock.Dispose();
            this.m_FacadeExecutionTime.Dispose();
            // This is the only text facade checked for null before disposal; the other five are
            // disposed directly.
            if (null != this.m_FacadeInstanceDB)
            {
                this.m_FacadeInstanceDB.Dispose();
            }

            this.m_FacadeMainSafety.Dispose();

            // For each icon facade the adapter is disposed before the facade that holds it, since
            // these adapters are not in m_AdapterList.
            if (null != this.m_FacadeGraphicCyclicInterrupt)
            {
                ((IDisposable)this.m_FacadeGraphicCyclicInterrupt.Adapter).Dispose();
                this.m_FacadeGraphicCyclicInterrupt.Dispose();
            }

            if (null != this.m_FacadeGraphicMainSafety)
            {
                ((IDisposable)this.m_FacadeGraphicMainSafety.Adapter).Dispose();
                this.m_FacadeGraphicMainSafety.Dispose();
            }

            if (null != this.m_FacadeGraphicInstanceDB)
            {
                ((IDisposable)this.m_FacadeGraphicInstanceDB.Adapter).Dispose();
                this.m_FacadeGraphicInstanceDB.Dispose();
            }

            this.m_GraphicsContainerArrow.Dispose();
            this.m_GraphicsContainerCyclicInterrupt.Dispose();
            this.m_GraphicsContainerIDB.Dispose();
            this.m_GraphicsContainerMainSafety.Dispose();

            // Tooltips are unregistered while the provider is still alive; the provider itself is
            // disposed only afterwards.
            this.UnregisterToolTips();
            this.m_TipInfoProvider.Dispose();

            if (null != this.ErrProvider)
            {
                Siemens.Automation.UI.Controls.ErrorProvider.UnRegisterErrorProvider(this);
                this.ErrProvider.Dispose();
            }
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Called when the online state has changed.
        /// </summary>
        /// <param name="onlineState">The new online state.</param>
        /// <param name="onlineDevice">The RTG corresponding online device in S7.</param>
        protected override void OnlineStateChangeFinished(OnlineState onlineState, ICoreObject onlineDevice)
        {
            if (null != this.m_AdapterList)
            {
                // Update the attributes after the state change of the control
                foreach (var adapter in this.m_AdapterList)
                {
                    // Dispatch is by PropertyName, and each case casts to the matching adapter
                    // type. Execution-time and cycle-time adapters fall into the default branch
                    // and are left as they are.
                    switch (adapter.PropertyName)
                    {
                        case "MainSafetyBlock":
                            ((MainSafetyAdapter)adapter).Revalidate();
                            // ReInitializeFacade returns the facade to use from now on, so the
                            // field is reassigned; GetMainSafety and OnDispose read this new
                            // instance.
                            this.m_FacadeMainSafety = this.ReInitializeFacade(this.m_FacadeMainSafety, adapter, this.m_ComboBoxMainSafety);
                            break;

                        case "CyclicInterruptBlock":
                            ((CyclicInterruptAdapter)adapter).Revalidate();
                            this.m_FacadeCyclicInterrupt = this.ReInitializeFacade(this.m_FacadeCyclicInterrupt, adapter, this.m_ComboBoxCyclicInterrupt);
                            break;

                        case "IdbAdapter":
                            ((IdbAdapter)adapter).Revalidate();
                            this.m_FacadeInstanceDB = this.ReInitializeFacade(this.m_FacadeInstanceDB, adapter, this.m_ComboBoxIDB);
                            break;

                        case "RtgCom":
                            ((RtgComAdapter)adapter).Revalidate();
                            this.m_FacadeCommunicationBlock = this.ReInitializeFacade(this.m_FacadeCommunicationBlock, adapter, this.m_ComboBoxCommunicationDB);
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the current RTG.
        /// </summary>
        /// <param name="sender">Who send the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void DeleteRuntimeGroupClick(object sender, EventArgs e)
        {
            // Both names are read before the dialog opens: the short name goes into the caption,
            // the extended name into the message text.
            string runtimegroupExtendedName = this.Runtimegroup.RuntimegroupExtendedName;
            string runtimegroupName = this.Runtimegroup.RuntimegroupName;

            // Without a feedback service the click does nothing, so no deletion can happen without
            // confirmation.
            if (null != this.FeedbackService)
            {
                this.FeedbackService.DefaultContext.TitleMultiLanguageString = new MultiLanguageString("MsgMessageBoxCaption", typeof(ClassicRuntimegroupLeaf), runtimegroupName);
                // The message is logged synchronously, so the call waits for the user's answer;
                // only an Ok result runs the delete command, and any other result leaves the
                // runtime group unchanged.
                if (Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Ok == this.FeedbackService.DefaultContext.Log("FeedbackFailsafeUI", "DeleteFailsafeRuntimegroup", Siemens.Automation.CommonServices.DisplayStrategy.Synchron, new Siemens.Automation.CommonServices.MessageCellParameters((Siemens.Automation.CommonServices.ILocationNavigator)null, new object[] { runtimegroupExtendedName, this.GetRuntimegroupAdditionalText() })).ConfirmationResult)
                {
                    this.ExecuteDeleteRtgCommand();
                }
            }
        }

        #endregion EventHandling

        #region Private Methods

        /// <summary>
        /// Initialize all ToolTip
        /// </summary>
        private void InitializeToolTips()
        {
            // Clearing first makes a repeated call replace the tooltips instead of registering
            // each control twice.
            this.UnregisterToolTips();

            // Buttons
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipDeleteRuntimegroup", typeof(ClassicRuntimegroupLeaf), this.m_ButtonDelete, Constant.OnlineHelp.DeleteRuntimegroup));

            // ComboBox
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipInstanceDataBlock", typeof(ClassicRuntimegroupLeaf), this.m_ComboBoxIDB, null));
            // The instance DB and main safety pickers get a tooltip text but no help topic (null),
            // unlike the other five controls.
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipMainSafetyBlock", typeof(ClassicRuntimegroupLeaf), this.m_ComboBoxMainSafety, null));
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipCyclicInterrupt", typeof(ClassicRuntimegroupLeaf), this.m_ComboBoxCyclicInterrupt, Constant.OnlineHelp.CyclicInterrupt));
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipMaximumCycletime", typeof(ClassicRuntimegroupLeaf), this.m_ComboBoxMaximumCycleTime, Constant.OnlineHelp.MaximumCycletime));
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipCommunicationDB", typeof(ClassicRuntimegroupLeaf), this.m_ComboBoxCommunicationDB, Constant.OnlineHelp.CommunicationDB));

            // TextBox
            this.m_ToolTipInfo.Add(this.CreateToolTipInfo("ToolTipExecutionTime", typeof(ClassicRuntimegroupLeaf), this.m_TextBoxExecutionTime, Constant.OnlineHelp.ExecutionTime));

            // Registration happens only after all seven entries are built, so the provider sees
            // the complete list.
            foreach (var info in this.m_ToolTipInfo)
            {
                this.m_TipInfoProvider.Register(info);
            }
        }

        /// <summary>
        /// Unregister all ToolTips
        /// </summary>
        private void UnregisterToolTips()
        {
            // On an empty list nothing is unregistered. Otherwise a fresh list replaces the old
            // one instead of clearing it.
            if (this.m_ToolTipInfo.Count > 0)
            {
                foreach (var info in this.m_ToolTipInfo)
                {
                    this.m_TipInfoProvider.Unregister(info);
                }

                this.m_ToolTipInfo = new System.Collections.Generic.List<ToolTipInfo>();
            }
        }

        /// <summary>
        /// Initialize all PropertyAdapter
        /// </summary>
        private void InitializePropertyAdapter()
        {
            // Main safety block
            this.m_FacadeMainSafety = new TextBoxFacade(this.m_ComboBoxMainSafety);
            // The main safety adapter gets the command processor and the generic browser. Its
            // instance is shared: the icon adapter, the instance-DB icon adapter and the
            // block-type event below all use it.
            var mainSafetyAdapter = new MainSafetyAdapter(this.CommandProcessor, this.RuntimegroupLogic, this.CpuCore, this.Runtimegroup, this.RuntimegroupInfoAttributeSet, this.GenericBrowser, this.SafetyView);
            this.m_FacadeMainSafety.Adapter = mainSafetyAdapter;
            this.m_AdapterList.Add(mainSafetyAdapter);
            this.m_FacadeGraphicMainSafety = new GraphicsContainerFacade(this.m_GraphicsContainerMainSafety);
            // The 48 by 48 icon size matches the size of the graphics containers set in
            // InitializeComponent.
            this.m_FacadeGraphicMainSafety.Adapter = new IconToBlockAdapterBase(mainSafetyAdapter, "MainSafetyIcon", this.IconService, new Size(48 ,48));
            ((IBlockTypeChanged)mainSafetyAdapter).BlockTypeChanged += new EventHandler<BlockTypeChangedEventArgs>(this.MainSafetyBlockTypeChanged);

            // Cyclic interrupt block
            this.m_FacadeCyclicInterrupt = new TextBoxFacade(this.m_ComboBoxCyclicInterrupt);
            var cyclicInterruptAdapter = new CyclicInterruptAdapter(this.RuntimegroupLogic, this.RuntimegroupInfoAttributeSet, this.Runtimegroup, this.GenericBrowser, this.SafetyView);
            this.m_FacadeCyclicInterrupt.Adapter = cyclicInterruptAdapter;
            this.m_AdapterList.Add(cyclicInterruptAdapter);
            this.m_FacadeGraphicCyclicInterrupt = new GraphicsContainerFacade(this.m_GraphicsContainerCyclicInterrupt);
            this.m_FacadeGraphicCyclicInterrupt.Adapter = new IconToBlockAdapterBase(cyclicInterruptAdapter, "CyclicInterruptIcon", this.IconService, new Size(48, 48));

            // Instance DB
            this.m_FacadeInstanceDB = new TextBoxFacade(this.m_ComboBoxIDB);
            // Unlike the other adapters, the instance-DB adapter also receives its picker and
            // label controls directly.
            IdbAdapter idbAdapter = new IdbAdapter(m_ComboBoxIDB, m_LabelIDB, this.Runtimegroup, this.SafetyView, this.GenericBrowser);
            this.m_FacadeInstanceDB.Adapter = idbAdapter;
            m_AdapterList.Add(idbAdapter);
            this.m_FacadeGraphicInstanceDB = new GraphicsContainerFacade(this.m_GraphicsContainerIDB);
            // The instance-DB icon adapter also gets the main safety adapter and the runtime
            // group, so its icon can depend on both.
            this.m_FacadeGraphicInstanceDB.Adapter = new IdbIconAdapter(idbAdapter, "InstanceDbIcon", this.IconService, new Size(48, 48), mainSafetyAdapter, this.Runtimegroup);

            // Show the IDB only if the main safety block needs one
            bool hideIdbForPPV3 = true;
            // Thanks to short-circuit evaluation, MainSafetyBlock is read only when the group is
            // valid and has one, and BlockType only when that block is valid. For example, a valid
            // main block whose class is not BLOCKCLASS_FB leaves hide set to true.
            if (this.Runtimegroup.IsValid 
                && this.Runtimegroup.MainBlocks.HasMainSafetyBlock 
                && this.Runtimegroup.MainBlocks.MainSafetyBlock.IsValid 
                && this.Runtimegroup.MainBlocks.MainSafetyBlock.BlockType == TypeSystem.BlockClass.BLOCKCLASS_FB)
            {
                hideIdbForPPV3 = false;
            }

            // Applies the starting visibility; MainSafetyBlockTypeChanged applies the same rule
            // afterwards.
            this.UpdateInstanceDBControls(hideIdbForPPV3);

            // Execution time
            this.m_FacadeExecutionTime = new TextBoxFacade(this.m_TextBoxExecutionTime);
            // The execution-time adapter has to exist before it is set as Sibling of the
            // cyclic-interrupt adapter and of the cycle-time adapter, so both share this one
            // instance.
            var execTimeAdapter = new ExecutionTimeAdapter(this.FCpu, this.SafetyView.HwcnInfo, this.Runtimegroup);
            ((IFirstSiblingAdapter)cyclicInterruptAdapter).Sibling = execTimeAdapter;
            this.m_FacadeExecutionTime.Adapter = execTimeAdapter;
            this.m_AdapterList.Add(execTimeAdapter);

            // Maximum cycletime
            this.m_FacadeCycleTime = new ComboBoxFacade(this.m_ComboBoxMaximumCycleTime);
            // The cycle-time limits are read once, here, for the CPU's target family; a later
            // family change is not picked up by this adapter.
            var cycleTimeAdapter = new MaxCycleTimeAdapter(this.CommandProcessor, this.FCpu, this.RuntimegroupLogic.GetMaximumRuntimegroupCycletime(this.FCpu.TypeInformation.TargetFamily), this.RuntimegroupLogic.GetMinimumRuntimegroupCycletime(this.FCpu.TypeInformation.TargetFamily), this.FailsafeAttributeChangedProvider, this.Runtimegroup);
            ((IFirstSiblingAdapter)cycleTimeAdapter).Sibling = execTimeAdapter;
            this.m_FacadeCycleTime.Adapter = cycleTimeAdapter;
            this.m_AdapterList.Add(cycleTimeAdapter);

            // Communication block
            this.m_FacadeCommunicationBlock = new TextBoxFacade(this.m_ComboBoxCommunicationDB);
            var rtgComAdapter = new RtgComAdapter(this.m_ComboBoxCommunicationDB, this.Runtimegroup, this.SafetyView);
            this.m_FacadeCommunicationBlock.Adapter = rtgComAdapter;
            this.m_AdapterList.Add(rtgComAdapter);
        }

        /// <summary>
        /// Initializes the online help for this instance.
        /// </summary>
        /// <remarks>
        /// Assign every child control with a dedicated help topic individually,
        /// every child control without an explicitly HelpRequested EventHandler
        /// and a dedicated help ID will be assumed the default help topic.
        /// </remarks>
        private void InitializeOnlineHelp()
        {
            m_OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics = new System.Collections.Generic.Dictionary<Control, OnlineHelp>()
            {
                { m_ButtonDelete, OnlineHelp.DeleteRuntimegroup},
                { m_ComboBoxCommunicationDB, OnlineHelp.RuntimegroupCommunicationClassic}, 
            };

            m_ChildControlsWithDefaultHelpRequestBehaviour = new System.Collections.Generic.HashSet<Control>()
            {
                this.m_TextBoxExecutionTime,
            };
        }

        /// <summary>
        /// Updates the instance DB controls.
        /// </summary>
        /// <param name="hide">if set to <c>true</c> [hide].</param>
        private void UpdateInstanceDBControls(bool hide)
        {
            // Only the label and the picker change; the instance-DB icon container stays in the
            // group box either way.
            this.m_LabelIDB.Visible = !hide;

            if (hide)
            {
                // The picker is only detached from the group box, not disposed; the field keeps it
                // so it can be added back. Removing a control that is not there changes nothing.
                this.m_GroupBoxRuntimeGroup.Controls.Remove(this.m_ComboBoxIDB);
            }
            else
            {
                // The Contains check keeps repeated show requests from adding the picker to the
                // group box a second time.
                if (!this.m_GroupBoxRuntimeGroup.Controls.Contains(this.m_ComboBoxIDB))
                {
                    this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ComboBoxIDB);
                }
            }
        }

        /// <summary>
        /// Gets the additional text for runtimegroup deletion. Depends on the calling property adapter.
        /// </summary>
        /// <returns></returns>
        private MultiLanguageString GetRuntimegroupAdditionalText()
        {
            // The know-how text is chosen only when the cyclic-interrupt adapter implements
            // IFailsafeKnowhowProtected and reports IsKnowhowProtected; a missing facade or
            // adapter, or a different adapter type, gives the common text.
            if (null != this.m_FacadeCyclicInterrupt && null != this.m_FacadeCyclicInterrupt.Adapter && this.m_FacadeCyclicInterrupt.Adapter is IFailsafeKnowhowProtected && ((IFailsafeKnowhowProtected)this.m_FacadeCyclicInterrupt.Adapter).IsKnowhowProtected)
            {
                return new MultiLanguageString("MsgMessageBoxTextKnowhowProtected", typeof(ClassicRuntimegroupLeaf));
            }

            return new MultiLanguageString("MsgMessageBoxTextCommon", typeof(ClassicRuntimegroupLeaf));
        }

        /// <summary>
        /// Called when the main safety block type is changed.
        /// </summary>
        /// <param name="sender">who sends the event</param>
        /// <param name="args">args with the change type</param>
        private void MainSafetyBlockTypeChanged(object sender, BlockTypeChangedEventArgs args)
        {
            // Any block class other than BLOCKCLASS_FB hides the instance DB controls;
            // BLOCKCLASS_FB shows them again.
            this.UpdateInstanceDBControls(args.BlockType != TypeSystem.BlockClass.BLOCKCLASS_FB);
        }

        #endregion

        #region Designer Code

        /// <summary>
        /// Creates every child control and places it in the group box, which sits at (12, 30) below
        /// the header label at (12, 7). The three block columns start at X 13, 325 and 517 with
        /// labels at Y 18, pickers at Y 67 and 48 by 48 icons beside them. All settings are made
        /// between SuspendLayout and ResumeLayout, so layout is computed only once, after the DPI
        /// scaling helpers have been applied. The delete button's Click handler is attached here
        /// and detached in OnDispose.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // m_GroupBoxRuntimeGroup
            //
            this.m_GroupBoxRuntimeGroup = new Siemens.Automation.UI.Controls.GroupBox();
            this.m_LabelCall = new Siemens.Automation.UI.Controls.Label();
            this.m_GraphicsContainerArrow = new GraphicsContainer();
            this.m_LabelCommunicationDB = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelMaximumCycleTime = new Siemens.Automation.UI.Controls.Label();
            this.m_ComboBoxCommunicationDB = new Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox();
            this.m_ComboBoxMaximumCycleTime = new Siemens.Automation.UI.Controls.ComboBox();
            this.m_LabelParameters = new Siemens.Automation.UI.Controls.Label();
            this.m_GraphicsContainerIDB = new GraphicsContainer();
            this.m_GraphicsContainerMainSafety = new GraphicsContainer();
            this.m_GraphicsContainerCyclicInterrupt = new GraphicsContainer();
            this.m_LabelIDB = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelMainSafety = new Siemens.Automation.UI.Controls.Label();
            this.m_LabelCyclicInterrupt = new Siemens.Automation.UI.Controls.Label();
            this.m_ComboBoxIDB = new Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox();
            this.m_ComboBoxMainSafety = new Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox();
            this.m_ComboBoxCyclicInterrupt = new Siemens.Welrator.Safety.UI.Controls.FailsafeObjectPickerTextBox();
            this.m_HeaderLabelName = new Siemens.Welrator.Safety.UI.Controls.FailsafeHeaderLabel();
            this.m_ButtonDelete = new Siemens.Automation.UI.Controls.Button();
            this.m_LabelExecutionTime = new Siemens.Automation.UI.Controls.Label();
            this.m_TextBoxExecutionTime = new Siemens.Automation.UI.Controls.TextBox();
            this.m_GroupBoxRuntimeGroup.SuspendLayout();
            this.SuspendLayout();
            //
            // m_groupBoxRuntimeGroup
            //
            this.m_GroupBoxRuntimeGroup.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left);
            this.m_GroupBoxRuntimeGroup.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelCall);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_GraphicsContainerArrow);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelCommunicationDB);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelMaximumCycleTime);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ComboBoxCommunicationDB);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ComboBoxMaximumCycleTime);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelParameters);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_GraphicsContainerIDB);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_GraphicsContainerMainSafety);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_GraphicsContainerCyclicInterrupt);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelIDB);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelMainSafety);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelCyclicInterrupt);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ComboBoxIDB);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ComboBoxMainSafety);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ComboBoxCyclicInterrupt);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_ButtonDelete);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_LabelExecutionTime);
            this.m_GroupBoxRuntimeGroup.Controls.Add(this.m_TextBoxExecutionTime);
            this.m_GroupBoxRuntimeGroup.Location = new System.Drawing.Point(ClassicRuntimegroupLeaf.GAPCONTROL, 30);
            this.m_GroupBoxRuntimeGroup.Margin = new System.Windows.Forms.Padding(0);
            this.m_GroupBoxRuntimeGroup.Name = "m_groupBoxRuntimeGroup";
            this.m_GroupBoxRuntimeGroup.Padding = new Padding(0);
            this.m_GroupBoxRuntimeGroup.Size = new System.Drawing.Size(716, 247);
            this.m_GroupBoxRuntimeGroup.TabIndex = 5;
            this.m_GroupBoxRuntimeGroup.TabStop = false;
            //
            // m_labelCall
            //
            this.m_LabelCall.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_LabelCall.Location = new System.Drawing.Point(205, 51);
            this.m_LabelCall.MultiLanguageText = new MultiLanguageString("HeadingLabelCalls", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelCall.Name = "m_labelCall";
            this.m_LabelCall.Size = new System.Drawing.Size(114, 18);
            this.m_LabelCall.TabIndex = 16;
            this.m_LabelCall.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            //
            // m_graphicsContainerArrow
            //
            this.m_GraphicsContainerArrow.Location = new System.Drawing.Point(205, 69);
            this.m_GraphicsContainerArrow.Name = "m_graphicsContainerArrow";
            this.m_GraphicsContainerArrow.ResizeMode = GraphicsContainerResizeModes.StretchImage;
            this.m_GraphicsContainerArrow.Size = new System.Drawing.Size(114, 14);
            this.m_GraphicsContainerArrow.TabIndex = 15;
            this.m_GraphicsContainerArrow.UseVisualStyleBackColor = true;
            this.m_GraphicsContainerArrow.Image = Siemens.Welrator.Safety.UI.Resources.Global.ICO_Arrow.ToBitmap();
            //
            // m_LabelMaximumCycleTime
            //
            this.m_LabelMaximumCycleTime.Location = new System.Drawing.Point(105, 163);
            this.m_LabelMaximumCycleTime.Name = "m_labelMaximumCycleTime";
            this.m_LabelMaximumCycleTime.Size = new System.Drawing.Size(406, 18);
            this.m_LabelMaximumCycleTime.TabIndex = 13;
            this.m_LabelMaximumCycleTime.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_LabelMaximumCycleTime.MultiLanguageText = new MultiLanguageString("HeadingLabelMaxCyclicTime", typeof(ClassicRuntimegroupLeaf));
            //
            // m_LabelCommunicationDB
            //
            this.m_LabelCommunicationDB.Location = new System.Drawing.Point(205, 187);
            this.m_LabelCommunicationDB.MultiLanguageText = new MultiLanguageString("HeadingLabelDB", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelCommunicationDB.Name = "m_labelCommunicationDB";
            this.m_LabelCommunicationDB.Size = new System.Drawing.Size(306, 18);
            this.m_LabelCommunicationDB.TabIndex = 14;
            this.m_LabelCommunicationDB.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            //
            // m_ComboBoxMaximumCycleTime
            //
            this.m_ComboBoxMaximumCycleTime.DisplayContextMenu = true;
            this.m_ComboBoxMaximumCycleTime.DropDownStyle = ComboBoxStyle.DropDown;
            this.m_ComboBoxMaximumCycleTime.FormattingEnabled = true;
            this.m_ComboBoxMaximumCycleTime.ItemHeight = ClassicRuntimegroupLeaf.GAPCONTROL;
            this.m_ComboBoxMaximumCycleTime.Location = new System.Drawing.Point(517, 163);
            this.m_ComboBoxMaximumCycleTime.MaxDropDownItems = ClassicRuntimegroupLeaf.GAPCONTROL;
            this.m_ComboBoxMaximumCycleTime.Name = "m_comboBoxMaximumCycleTime";
            this.m_ComboBoxMaximumCycleTime.Size = new System.Drawing.Size(186, 18);
            this.m_ComboBoxMaximumCycleTime.TabIndex = 10;
            this.m_ComboBoxMaximumCycleTime.UnitText = new MultiLanguageString("HeadingLabelUnityExecutionTime", typeof(ClassicRuntimegroupLeaf));
            this.m_ComboBoxMaximumCycleTime.ShowUnitText = true;
            this.m_ComboBoxMaximumCycleTime.AccessibleName = "m_Acc_comboBoxMaximumCycleTime";
            //
            // m_ComboBoxCommunicationDB
            //
            this.m_ComboBoxCommunicationDB.DisplayContextMenu = true;
            this.m_ComboBoxCommunicationDB.Location = new System.Drawing.Point(517, 187);
            this.m_ComboBoxCommunicationDB.MultiLanguageText = null;
            this.m_ComboBoxCommunicationDB.Name = "m_comboBoxCommunicationDB";
            this.m_ComboBoxCommunicationDB.Size = new System.Drawing.Size(186, 18);
            this.m_ComboBoxCommunicationDB.TabIndex = 11;
            this.m_ComboBoxCommunicationDB.AccessibleName = "m_Acc_comboBoxCommunicationDB";
            //
            // m_LabelParameters
            //
            this.m_LabelParameters.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_LabelParameters.Location = new System.Drawing.Point(13, 109);
            this.m_LabelParameters.MultiLanguageText = new MultiLanguageString("HeadingLabelParameters", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelParameters.Name = "m_labelParameters";
            this.m_LabelParameters.Size = new System.Drawing.Size(258, 18);
            this.m_LabelParameters.TabIndex = 9;
            //
            // m_graphicsContainerCyclicInterrupt
            //
            this.m_GraphicsContainerCyclicInterrupt.Border = false;
            this.m_GraphicsContainerCyclicInterrupt.Location = new System.Drawing.Point(151, 13);
            this.m_GraphicsContainerCyclicInterrupt.Name = "m_graphicsContainerCyclicInterrupt";
            this.m_GraphicsContainerCyclicInterrupt.ResizeMode = GraphicsContainerResizeModes.StretchImage;
            this.m_GraphicsContainerCyclicInterrupt.Size = new System.Drawing.Size(48, 48);
            this.m_GraphicsContainerCyclicInterrupt.TabIndex = 6;
            this.m_GraphicsContainerCyclicInterrupt.UseVisualStyleBackColor = true;
            this.m_GraphicsContainerCyclicInterrupt.AccessibleName = "m_Acc_graphicsContainerCyclicInterrupt";
            //
            // m_graphicsContainerMainSafety
            //
            this.m_GraphicsContainerMainSafety.Border = false;
            this.m_GraphicsContainerMainSafety.Location = new System.Drawing.Point(463, 13);
            this.m_GraphicsContainerMainSafety.Name = "m_graphicsContainerMainSafety";
            this.m_GraphicsContainerMainSafety.ResizeMode = GraphicsContainerResizeModes.StretchImage;
            this.m_GraphicsContainerMainSafety.Size = new System.Drawing.Size(48, 48);
            this.m_GraphicsContainerMainSafety.TabIndex = 7;
            this.m_GraphicsContainerMainSafety.UseVisualStyleBackColor = true;
            this.m_GraphicsContainerMainSafety.AccessibleName = "m_Acc_graphicsContainerMainSafety";
            //
            // m_graphicsContainerIDB
            //
            this.m_GraphicsContainerIDB.Border = false;
            this.m_GraphicsContainerIDB.Location = new System.Drawing.Point(655, 13);
            this.m_GraphicsContainerIDB.Name = "m_graphicsContainerIDB";
            this.m_GraphicsContainerIDB.ResizeMode = GraphicsContainerResizeModes.StretchImage;
            this.m_GraphicsContainerIDB.Size = new System.Drawing.Size(48, 48);
            this.m_GraphicsContainerIDB.TabIndex = 8;
            this.m_GraphicsContainerIDB.UseVisualStyleBackColor = true;
            this.m_GraphicsContainerIDB.AccessibleName = "m_Acc_graphicsContainerIDB";
            //
            // m_labelCyclicInterrupt
            //
            this.m_LabelCyclicInterrupt.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_LabelCyclicInterrupt.LabelLines = LabelLine.Fix2;
            this.m_LabelCyclicInterrupt.Location = new System.Drawing.Point(13, 18);
            this.m_LabelCyclicInterrupt.MultiLanguageText = new MultiLanguageString("HeadingLabelCyclicInterrupt", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelCyclicInterrupt.Name = "m_labelCyclicInterrupt";
            this.m_LabelCyclicInterrupt.Size = new System.Drawing.Size(138, 38);
            this.m_LabelCyclicInterrupt.TabIndex = 3;
            this.m_LabelCyclicInterrupt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // m_labelMainSafety
            //
            this.m_LabelMainSafety.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_LabelMainSafety.LabelLines = LabelLine.Fix2;
            this.m_LabelMainSafety.Location = new System.Drawing.Point(325, 18);
            this.m_LabelMainSafety.MultiLanguageText = new MultiLanguageString("HeadingLabelMainSafetyBlock", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelMainSafety.Name = "m_labelMainSafety";
            this.m_LabelMainSafety.Size = new System.Drawing.Size(138, 38);
            this.m_LabelMainSafety.TabIndex = 4;
            this.m_LabelMainSafety.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // m_labelIDB
            //
            this.m_LabelIDB.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_LabelIDB.LabelLines = LabelLine.Fix2;
            this.m_LabelIDB.Location = new System.Drawing.Point(517, 18);
            this.m_LabelIDB.MultiLanguageText = new MultiLanguageString("HeadingLabelIDB", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelIDB.Name = "m_labelIDB";
            this.m_LabelIDB.Size = new System.Drawing.Size(138, 38);
            this.m_LabelIDB.TabIndex = 5;
            this.m_LabelIDB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // m_comboBoxCyclicInterrupt
            //
            this.m_ComboBoxCyclicInterrupt.DisplayContextMenu = true;
            this.m_ComboBoxCyclicInterrupt.Location = new System.Drawing.Point(13, 67);
            this.m_ComboBoxCyclicInterrupt.MultiLanguageText = null;
            this.m_ComboBoxCyclicInterrupt.Name = "m_comboBoxCyclicInterrupt";
            this.m_ComboBoxCyclicInterrupt.Size = new System.Drawing.Size(186, 18);
            this.m_ComboBoxCyclicInterrupt.TabIndex = 0;
            this.m_ComboBoxCyclicInterrupt.AccessibleName = "m_Acc_comboBoxCyclicInterrupt";
            //
            // m_comboBoxMainSafety
            //
            this.m_ComboBoxMainSafety.DisplayContextMenu = true;
            this.m_ComboBoxMainSafety.Location = new System.Drawing.Point(325, 67);
            this.m_ComboBoxMainSafety.MultiLanguageText = null;
            this.m_ComboBoxMainSafety.Name = "m_comboBoxMainSafety";
            this.m_ComboBoxMainSafety.Size = new System.Drawing.Size(186, 18);
            this.m_ComboBoxMainSafety.TabIndex = 1;
            this.m_ComboBoxMainSafety.AccessibleName = "m_Acc_comboBoxMainSafety";
            //
            // m_comboBoxIDB
            //
            this.m_ComboBoxIDB.DisplayContextMenu = true;
            this.m_ComboBoxIDB.Location = new System.Drawing.Point(517, 67);
            this.m_ComboBoxIDB.MultiLanguageText = null;
            this.m_ComboBoxIDB.Name = "m_comboBoxIDB";
            this.m_ComboBoxIDB.Size = new System.Drawing.Size(186, 18);
            this.m_ComboBoxIDB.TabIndex = 2;
            this.m_ComboBoxIDB.AccessibleName = "m_Acc_comboBoxIDB";
            //
            // m_headerLabelName
            //
            this.m_HeaderLabelName.Font = this.Theme.Font.PVCHeadlineLV1;
            this.m_HeaderLabelName.Location = new System.Drawing.Point(ClassicRuntimegroupLeaf.GAPCONTROL, 7);
            this.m_HeaderLabelName.MultiLanguageText = new MultiLanguageString("HeadingHeaderLabelRuntimeGroup", typeof(ClassicRuntimegroupLeaf));
            this.m_HeaderLabelName.Name = "m_headerLabelName";
            this.m_HeaderLabelName.Size = new System.Drawing.Size(716, 18);
            this.m_HeaderLabelName.TabIndex = 6;
            //
            // m_buttonDelete
            //
            this.m_ButtonDelete.Location = new System.Drawing.Point(13, 213);
            this.m_ButtonDelete.MultiLanguageText = new MultiLanguageString("HeadingButtonDelete", typeof(ClassicRuntimegroupLeaf));
            this.m_ButtonDelete.Name = "m_buttonDelete";
            this.m_ButtonDelete.Size = new System.Drawing.Size(186, 21);
            this.m_ButtonDelete.TabIndex = 0;
            this.m_ButtonDelete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonDelete.UseVisualStyleBackColor = true;
            this.m_ButtonDelete.Click += new EventHandler(this.DeleteRuntimeGroupClick);
            this.m_ButtonDelete.AccessibleName = "m_Acc_buttonDelete";
            //
            // m_TextBoxExecutionTime
            //
            this.m_TextBoxExecutionTime.DisplayContextMenu = true;
            this.m_TextBoxExecutionTime.Location = new System.Drawing.Point(517, 139);
            this.m_TextBoxExecutionTime.Name = "m_textBoxExecutionTime";
            this.m_TextBoxExecutionTime.ShouldValidateValue = true;
            this.m_TextBoxExecutionTime.Size = new System.Drawing.Size(186, 18);
            this.m_TextBoxExecutionTime.ShowUnitText = true;
            this.m_TextBoxExecutionTime.UnitText = new MultiLanguageString("HeadingLabelUnityExecutionTime", typeof(ClassicRuntimegroupLeaf));
            this.m_TextBoxExecutionTime.TabIndex = 13;
            this.m_TextBoxExecutionTime.AccessibleName = "m_Acc_textBoxExecutionTime";
            //
            // m_labelExecutionTime
            //
            this.m_LabelExecutionTime.Location = new System.Drawing.Point(13, 139);
            this.m_LabelExecutionTime.MultiLanguageText = new MultiLanguageString("HeadingLabelExecutionTime", typeof(ClassicRuntimegroupLeaf));
            this.m_LabelExecutionTime.Name = "m_labelExecutionTime";
            this.m_LabelExecutionTime.Size = new System.Drawing.Size(498, 18);
            this.m_LabelExecutionTime.TabIndex = 14;
            this.m_LabelExecutionTime.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_LabelExecutionTime.MultiLanguageText = new MultiLanguageString("HeadingLabelExecutionTime", typeof(ClassicRuntimegroupLeaf));
            //
            // RuntimeGroup
            //
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.Controls.Add(this.m_HeaderLabelName);
            this.Controls.Add(this.m_GroupBoxRuntimeGroup);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "RuntimeGroup";
            this.Size = new System.Drawing.Size(740, 284);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode(this);
            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            this.m_GroupBoxRuntimeGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
