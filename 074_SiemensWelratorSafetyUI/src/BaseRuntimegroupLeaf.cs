using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Common.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication.WaitCursorService;
using IWaitCursorService = Siemens.Automation.FrameApplication.WaitCursorService.IWaitCursorService;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Base class for runtimegroup leafs.
    /// </summary>
    internal abstract class BaseRuntimegroupLeaf : FailsafeLeafControlBase, IFailsafeRuntimegroupLeaf
    {
        #region Member

        protected TipProvider m_TipProvider;
        
        private RtgExtendedNameAdapter m_RuntimegroupExtendedNameAdapter;

        #endregion Member

        #region CTor

        /// <summary>
        /// Create a new instance of <see cref="BaseRuntimegroupLeaf"/>
        /// </summary>
        /// <param name="runtimeGroup">Runtimegroup which is represented by this leaf</param>
        /// <param name="safetyView">The hosting container view.</param>
        /// <param name="controlCommandMediator">A <see cref="ControlCommandMediator"/> for <see cref="Siemens.Automation.FrameApplication.ControlCommandRouting.ICommandSourceControl"/> implemenations.</param>
        protected BaseRuntimegroupLeaf(IFRuntimegroup runtimeGroup, ISafetyView safetyView, ControlCommandMediator controlCommandMediator)
            : base(safetyView,controlCommandMediator)
        {
            // The runtimegroup is required because most members read it. It can be set only here,
            // so it never changes for the lifetime of the leaf.
            if (runtimeGroup == null)
            {
                throw new ArgumentNullException("runtimeGroup");
            }

            Runtimegroup = runtimeGroup;
        }

        #endregion CTor

        #region Methods

        /// <summary>
        /// Called when the online state of the CPU changed.
        /// </summary>
        protected abstract void OnlineStateChangeFinished(OnlineState onlineState, ICoreObject onlineDevice);

        /// <summary>
        /// Gets the root object of the safety.
        /// </summary>
        /// <returns>Returns the root <see cref="ICoreObject"/> of the safety.</returns>
        protected virtual ICoreObject GetMainSafety()
        {
            // The base returns null; derived leaves that need MainSafety must override this.
            return null;
        }

        /// <summary>
        /// Initialize the adpater and updates the textboxes
        /// </summary>
        protected virtual void InitializeClient()
        {

        }

        /// <summary>
        /// A general help request was fired.
        /// </summary>
        /// <returns>The help topic to be opened.</returns>
        protected virtual HelpTopicReference GeneralHelpRequest()
        {
            // The base returns null, which means no general help topic is opened.
            return null;
        }

        /// <summary>
        /// Disposes the object in child classes.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Prepares the update of the runtimegroup extended name
        /// </summary>
        protected virtual void UpdateRuntimegroupExtendedName()
        {
        }

        #endregion Methods

        #region Properties
        /// <summary>
        /// gets the RuntimegroupExtendedName(2)
        /// </summary>
        public string RuntimegroupExtendedName { get { return Runtimegroup.RuntimegroupExtendedName; } }

        /// <summary>
        /// Gets the rtg being represented by this leaf.
        /// </summary>
        public IFRuntimegroup Runtimegroup
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a <see cref="IRuntimegroupInfo"/> attributeset from the rtg to get access on it.
        /// Only for reading purpose.
        /// </summary>
        public IRuntimegroupInfo RuntimegroupInfoAttributeSet { get { return Runtimegroup.ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupInfo>(); } }

        /// <summary>
        /// Gets the rtg id of this leaf
        /// </summary>
        public ObjectId ObjectId { get { return Runtimegroup.Id; } }

        /// <summary>
        /// Gets the current safety object.
        /// </summary>
        /// <returns>Returns the root <see cref="ICoreObject"/> of the safety.</returns>
		public ICoreObject MainSafety
        {
            get { return GetMainSafety(); }
        }

        #endregion Properties

        #region Helper
        /// <summary>
        /// Returns true if this Leaf has been initialized, false if not.
        /// </summary>
        public override bool IsInitialized { get; set; }

        /// <summary>
        /// Check that this leaf is initialized and initialize
        /// </summary>
        public void CheckInitialization()
        {
            // Setup runs at most once per leaf; later calls skip it and only refresh the labels.
            // The adapter, the extended-name handler and the online-state subscription are created
            // here and nowhere else, so a leaf that is never activated has none of them.
            if (!IsInitialized)
            {
                // initialize the adapters
                m_RuntimegroupExtendedNameAdapter = new RtgExtendedNameAdapter(RuntimegroupInfoAttributeSet.CoreObject, SafetyView);
                m_RuntimegroupExtendedNameAdapter.PropertyChanged += OnRuntimegroupExtendedNameChanged;
                // Subscribed against CpuCore, the same object Dispose passes when unsubscribing,
                // so both calls must keep using that property.
                SafetyView.OnlineEventProvider.SubscribeOnlineStateChangedEvent(CpuCore, OnlineStateChangeFinished, OnlineEventPriority.Normal);

                // Runs after the adapter and subscription exist, so derived setup can rely on
                // them; IsInitialized is still false at this point.
                InitializeClient();

                // Set only after InitializeClient returns; if it throws, the flag stays false and
                // the next call creates a second adapter and a second subscription without
                // removing the first ones.
                IsInitialized = true;
            }

            // Runs on every call, initialized or not, so labels are refreshed each time the leaf
            // becomes active.
            UpdateLabels();
        }
        #endregion

        #region IFailsafeLeaf Members

        /// <summary>
        /// Notifies the control that the active control is changed.
        /// </summary>
        protected override void OnIsActiveControlChanged()
        {
			// Only the transition to active triggers work; deactivation leaves the leaf untouched.
			if (IsActiveControl)
            {
                UpdateLeaf();
            }
        }

        #endregion

        #region IFailsafeGeneralHelpRequest
        /// <summary>
        /// A general help request was fired.
        /// </summary>
        /// <returns>The help topic to be opened.</returns>
        public override HelpTopicReference HandleGeneralHelpRequest()
        {
            return GeneralHelpRequest();
        }

        #endregion

        #region BaseClass implementation

        /// <summary>
        /// Creates the <see cref="LeafActivationState"/> of the concrete leaf.
        /// Method is used as hook method.
        /// </summary>
        /// <returns>Returns the appropriate <see cref="LeafActivationState"/> of the concrete leaf.</returns>
        protected override LeafActivationState CreateActivationState()
        {
            // Every activation flag is false for runtimegroup leafs.
            return new LeafActivationState(false, false, false, false);
        }

        /// <summary>
        /// Gets the label which belongs to this leaf
        /// </summary>
        public override FailsafeLeaf FailsafeLeaf
        {
            get { return FailsafeLeaf.Runtimegroup; }
        }

        /// <summary>
        /// This property is not supported for runtimegroup leafs
        /// </summary>
        protected override string HeadingResourceId
        {
            // Callers must not read this property for runtimegroup leafs; any access throws.
            get { throw new InvalidOperationException("Runtimegroup leaf does not support static heading."); }
        }
        #endregion BaseClass implementation

        #region Command execution

        /// <summary>
        /// Deletes the runtimegroup
        /// </summary>
        protected void ExecuteDeleteRtgCommand()
        {
            ICommand cmd;

            cmd = CommandProcessor.CreateCommand("S7FP.DeleteRuntimegroup");
            // The attribute set is re-read from the runtimegroup each time the property is
            // accessed.
            cmd.Arguments.Add("RuntimegroupInfo", RuntimegroupInfoAttributeSet);
            cmd.Arguments.Add("ControllerTarget", SafetyView.Cpu);
            cmd.Arguments.Add("RuntimegroupName", Runtimegroup.Name);
            // Passed as false, so the delete command is not asked to validate its inputs.
            cmd.Arguments.Add("RequiresInputValidation", false);

            CommandProcessor.Execute(cmd);
        }
        #endregion Command execution

        #region Handle changes
        /// <summary>
        /// Called if the extended name changes.
        /// </summary>
        private void OnRuntimegroupExtendedNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            UpdateRuntimegroupExtendedName();
        }
        #endregion

        #region Manage Runtimegroup Property - Textboxes
        /// <summary>
        /// Create the tooltip for the given control which is needed to change the view on error 
        /// </summary>
        protected ToolTipInfo CreateToolTipInfo(string resId, Type resSource, Control cntrl, string helpId)
        {
            ToolTipInfo ttInfo = new ToolTipInfo(new MultiLanguageString(resId, resSource), helpId);
            // Zero selects the default tooltip width.
            ttInfo.ToolTipWidth = 0; // use the default value

            ttInfo.SetToolTip(cntrl);
            return ttInfo;
        }

        /// <summary>
        /// Free evt. resources from handlers etc.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Gated on IsInitialized because the subscription and adapter exist only after
                // CheckInitialization; disposing a never-activated leaf skips the unsubscribe and
                // OnDispose.
                if (disposing && IsInitialized)
                {
                    SafetyView.OnlineEventProvider.UnsubscribeOnlineStateChangedEvent(CpuCore, OnlineStateChangeFinished);
                    if (m_RuntimegroupExtendedNameAdapter != null)
                    {
                        // The handler is detached before the adapter is disposed so no
                        // extended-name update reaches a leaf that is being torn down.
                        m_RuntimegroupExtendedNameAdapter.PropertyChanged -= OnRuntimegroupExtendedNameChanged;
                        m_RuntimegroupExtendedNameAdapter.Dispose();
                        m_RuntimegroupExtendedNameAdapter = null;
                    }

                    // Derived cleanup runs only for initialized leaves, the same condition under
                    // which InitializeClient ran.
                    OnDispose();
                }
            }
            finally
            {
                // In finally so the base class is always disposed, even when unsubscribing or
                // derived cleanup throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Gets the child controls which have a dedicated help topic, together with that topic.
        /// </summary>
        protected abstract Dictionary<Control, OnlineHelp> OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics { get;}

        protected IFCpu FCpu
        {
            get
            {
                // Throws when the view has no F-CPU value, so use this only where one is expected
                // to exist.
                return Option.ValueOrThrow(SafetyView.FCpu);
            }
        }

        /// <summary>
        /// The FeedbackService for tasks
        /// </summary>
        protected IFeedbackService FeedbackService
        {
            get { return SafetyView.FeedbackService; }
        }

        /// <summary>
        /// The runtimegroup logic used to access all runtimegroup related functionality.
        /// </summary>
        protected IRuntimegroupLogic RuntimegroupLogic
        {
            get { return SafetyView.RuntimegroupLogic; }
        }

        /// <summary>
        /// Gets the command processor which creates and executes commands.
        /// </summary>
        protected ICommandProcessor CommandProcessor
        {
            get { return SafetyView.CommandProcessor; }
        }

        /// <summary>
        /// Gets an object that can be used to generate FD code.
        /// </summary>
        protected ICodeBlockTemplateGenerator CodeBlockTemplateGenerator
        {
            // The generator is loaded from the working context on every access and is not cached.
            get { return (ICodeBlockTemplateGenerator)((IDlc)SafetyView).WorkingContext.DlcManager.Load(Dlcs.CodeBlockTemplateGenerator); }
        }

        /// <summary>
        /// Gets the WaitCursorService to show the wait cursor when needed.
        /// </summary>
        protected IWaitCursorService WaitCursorService
        {
            get
            {
                // Looked up from the working context on every access.
                return WaitCursorServiceAccess.LoadFromWorkingContext(((IDlc)SafetyView).WorkingContext);
            }
        }

        /// <summary>
        /// Gets the IconService to get the icon for the error tooltip.
        /// </summary>
        protected IIconService IconService
        {
            get
            {
                return SafetyView.IconService;
            }
        }

        /// <summary> 
        /// Gets the help provider for creating and opening help topics.
        /// </summary>
        protected IGenericBrowser GenericBrowser
        {
            get { return SafetyView.GenericBrowser; }
        }

        protected ICoreObject CpuCore
        {
            get
            {
                return SafetyView.Cpu;
            }
        }

        /// <summary>
        /// The Errorprovider which is used for error handling.
        /// </summary>
        protected Siemens.Automation.UI.Controls.ErrorProvider ErrProvider
        {
            get;
        } = new Siemens.Automation.UI.Controls.ErrorProvider();

        /// <summary>
        /// Reinitialize a <see cref="TextBoxFacade"/>.
        /// </summary>
        /// <param name="facade">The facde to reinitialize.</param>
        /// <param name="propertyAdapter">The <see cref="IPropertyAdapter"/>.</param>
        /// <param name="txtBox">The <see cref="FailsafeObjectPickerTextBox"/>.</param>
        protected TextBoxFacade ReInitializeFacade(TextBoxFacade facade, IPropertyAdapter propertyAdapter, FailsafeObjectPickerTextBox txtBox )
        {
            // The old facade is disposed before the new one is built on the same text box, so the
            // caller must replace its reference with the returned facade.
            facade.Dispose();
            TextBoxFacade newFacade = new TextBoxFacade(txtBox);
            newFacade.Adapter = propertyAdapter;
            return newFacade;
        }
        #endregion

        #region IFailsafeGeneralHelpRequest
        /// <summary>
        /// Handles the help request if the user press <F1> on a child control.
        /// </summary>
        protected override void OnHelpRequestedOfChild(object sender, HelpEventArgs helpEvent)
        {
            HelpTopicReference helpTopicReference = null;
            Control control = sender as Control;

            if (control != null)
            {
                OnlineHelp onlineHelp;
                // Dedicated topics take priority. A control that is in neither collection falls
                // back to the general help of the leaf. A control listed in
                // ChildControlsWithDefaultHelpRequestBehaviour gets no reference here, so the
                // event stays unhandled and its default help behaviour applies.
                if (OnlineHelpIDsOfChildControlsWithDedicatedHelpTopics.TryGetValue(control, out onlineHelp))
                {
                    // Topics are looked up in the "ProgFail" help source, keyed by the numeric
                    // value of the OnlineHelp entry.
                    helpTopicReference = new HelpTopicReference("ProgFail", (int)onlineHelp);
                }
                else if (!ChildControlsWithDefaultHelpRequestBehaviour.Contains(control))
                {
                    helpTopicReference = HandleGeneralHelpRequest();
                }
            }

            // A null reference, whether from a sender that is not a Control, a default-behaviour
            // control or a GeneralHelpRequest returning null, leaves the event unhandled.
            if (helpTopicReference != null)
            {
                // swallow event
                helpEvent.Handled = true;
                HelpProviderManager.ShowContextHelp(helpTopicReference);
            }

        }

        protected abstract HashSet<Control> ChildControlsWithDefaultHelpRequestBehaviour { get; }
        #endregion

        #region Local method

        /// <summary>
        /// Updates the labels in child classes.
        /// </summary>
        protected virtual void UpdateLabels()
        {
        }

        // This method is called when the leaf becomes the active control.
        // It initializes the leaf if needed and scrolls it to the top.
        private void UpdateLeaf()
        {
            // The leaf is only updated if we are in the normal or the ReferenceProject editor mode
            if (EditorModeIsNormalOrReferenceProject())
            {
                // Initialization is deferred until the leaf is first shown in a supported editor
                // mode, then labels are refreshed on every activation.
                CheckInitialization();
                // Resets the vertical position so the leaf always starts at its top when it
                // becomes active.
                Top = 0;
            }
        }


        #endregion
    }
}
