/*
 * Shows the active trigger condition for a block editor in a one-line toolbar with a change button
 * and an animated online-status indicator. The constructor builds the controls, then subscribes to
 * the online manager's trigger and state events, each of which calls OnDataChanged to refresh the
 * label, its tooltip and whether the button is enabled. SetOnlineStateActive and
 * SetOnlineStateNewData drive the indicator's animation and tooltip from outside, and are ignored
 * for the tooltip while the indicator is hidden. The change button doesn't open a dialog itself;
 * it runs a named command through the platform's command processor. Dispose unsubscribes from the
 * online manager and releases the tooltip provider.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public partial class TriggerConditionToolbar : Siemens.Automation.UI.Controls.UserControl, IProgramStatusUpdate
    {
        private readonly BlockEditorLogicBase m_EditorLogic;
        private readonly IOnlineManager m_OnlineManager;
        private readonly BlockKind m_BlockKind;
        /// <summary>
        /// Holds the label's tooltip registration; set to null in Dispose so a second dispose does
        /// nothing.
        /// </summary>
        private TipInfoProvider m_TipInfoProvider;

        /// <summary>
        /// Two tooltips for the indicator, swapped onto it as its state changes: one while it is
        /// active, one while it is static.
        /// </summary>
        private ToolTipInfo m_ActiveToolTip;
        private ToolTipInfo m_StaticToolTip;

        public bool ShowOnlineStatus
        {
            get
            {
                return m_ShowOnlineStatus;
            }
            set
            {
                // Only a real change touches the indicator, so setting the same value again does
                // nothing.
                if (m_ShowOnlineStatus != value)
                {
                    m_ShowOnlineStatus = value;
                    m_OnlineStatusIndicator.Visible = value;
                }
            }
        }

        private bool m_ShowOnlineStatus = true;

        private static readonly ImageResource s_ChangeButtonIcon = new ImageResource(typeof(TriggerConditionToolbar), "ICO_IECPL_CallPath");
        private static readonly ImageResource s_ChangeButtonIcon_Disabled = new ImageResource(typeof(TriggerConditionToolbar), "ICO_IECPL_CallPath_Disabled");

        internal TriggerConditionToolbar(BlockEditorLogicBase blockEditorLogic, BlockKind blockKind)
        {
            if (blockEditorLogic == null)
                throw new ArgumentNullException(nameof(blockEditorLogic));

            // InitializeComponent must run first because the tooltip and icon steps use the
            // controls it creates.
            InitializeComponent();
            InitializeTooltips();
            InitializeIcons();

            m_EditorLogic = blockEditorLogic;
            m_OnlineManager = blockEditorLogic.OnlineManager;
            m_BlockKind = blockKind;

            // The fields are assigned before subscribing and before the first refresh, because
            // OnDataChanged reads the online manager and the block kind.
            m_OnlineManager.StatusTriggerChanged += OnlineManager_StatusTriggerChanged;
            m_OnlineManager.StatusStateChanged += OnlineManager_StatusStateChanged;

            OnDataChanged();
        }

        private void InitializeIcons()
        {
            // The 16 by 16 size is logical; it is converted to device pixels for the current DPI
            // before the bitmaps are made.
            var defaultIcon = s_ChangeButtonIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
            var disabledIcon = s_ChangeButtonIcon_Disabled.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));

            // One bitmap serves the default, pressed, normal and hover states; only the disabled
            // state differs.
            m_ChangeButton.IconDefault = defaultIcon;
            m_ChangeButton.IconDown = defaultIcon;
            m_ChangeButton.IconNormal = defaultIcon;
            m_ChangeButton.IconOver = defaultIcon;
            m_ChangeButton.IconDisabled = disabledIcon;
        }

        private void InitializeTooltips()
        {
            m_TipInfoProvider = new TipInfoProvider();
            var changeButtonTip = new ToolTipInfo(new MultiLanguageString("TooltipChangeButton", typeof(TriggerConditionToolbar)));
            m_ActiveToolTip = new ToolTipInfo(new MultiLanguageString("TooltipOnlineStateActive", typeof(TriggerConditionToolbar)));
            m_StaticToolTip = new ToolTipInfo(new MultiLanguageString("TooltipOnlineStateInactive", typeof(TriggerConditionToolbar)));

            changeButtonTip.SetToolTip(m_ChangeButton);
            // The label's tooltip is m_ToolTipInfo, which carries the condition text.
            m_ToolTipInfo.SetToolTip(m_CallPathLabel);
            m_TipInfoProvider.Register(m_ToolTipInfo);
            m_StaticToolTip.SetToolTip(m_OnlineStatusIndicator);
        }

        public void SetOnlineStateActive(bool active)
        {
            // The indicator's active flag is always updated, even when hidden, so it is correct if
            // the indicator is shown later.
            m_OnlineStatusIndicator.Active = active;
            if (!m_ShowOnlineStatus)
                return;

            if (active)
                m_ActiveToolTip.SetToolTip(m_OnlineStatusIndicator);
            else
                m_StaticToolTip.SetToolTip(m_OnlineStatusIndicator);
        }

        public void SetOnlineStateNewData()
        {
            if (!m_ShowOnlineStatus)
                return;

            // Marks the indicator active and advances its image sequence by one step, so each new
            // data arrival moves the animation forward.
            m_OnlineStatusIndicator.Active = true;
            m_OnlineStatusIndicator.Step();

            m_ActiveToolTip.SetToolTip(m_OnlineStatusIndicator);
        }

        private bool IsStatusProgramAvailable()
        {
            // Any block kind other than OfflineProject reports no program status, which keeps the
            // change button disabled.
            if (m_BlockKind != BlockKind.OfflineProject)
            {
                return false;
            }

            return m_OnlineManager != null && m_OnlineManager.IsProgramStatusAvailable;
        }

        private void OnDataChanged()
        {
            // The button needs both the manager's permission to edit the trigger and available
            // program status.
            m_ChangeButton.Enabled = m_OnlineManager.CanEditStatusTriggerCondition() && IsStatusProgramAvailable();

            // The same text goes to the label and to its tooltip, so a path cut off with an
            // ellipsis on the single line can still be read in full.
            var str = m_OnlineManager.GetTriggerConditionString();
            m_CallPathLabel.MultiLanguageText = str;
            m_ToolTipInfo.ToolTipStandardText = str;
        }

        /// <summary>
        /// Runs from InitializeComponent, before the constructor body, so an override of
        /// CreateImageSequence is called before the derived type's constructor code has run.
        /// </summary>
        private void InitOnlineStatusIndicatorImages()
        {
            // Seven frames form the active animation; a separate static image is used when the
            // indicator is not active.
            var sequence = this.CreateImageSequence();
            sequence.RoundTrip = true;

            var images = new List<ImageResource>();
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2a"));
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2b"));
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2c"));
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2d"));
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2e"));
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2f"));
            images.Add(new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalled2g"));

            sequence.SetImages(images);
            m_OnlineStatusIndicator.SetActiveImageSequence(sequence);
            m_OnlineStatusIndicator.StaticImage = new ImageResource(typeof(PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "ICO_IECPL_BlockCalledNo");
        }

        /// <summary>
        /// Virtual so a derived toolbar can supply its own image sequence.
        /// </summary>
        protected virtual IImageSequence CreateImageSequence()
        {
            return new ImageSequence();
        }

        private void OnlineManager_StatusTriggerChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        private void OnlineManager_StatusStateChanged(object sender, EventArgs e)
        {
            OnDataChanged();
        }

        private void m_ChangeButton_Click(object sender, EventArgs e)
        {
            // The command processor is loaded through the editor's working context and the change
            // dialog is reached only through this command name.
            var commandProcessor = (Siemens.Automation.CommonServices.ICommandProcessor)m_EditorLogic.WorkingContext.DlcManager.Load(PlcLanguages.Utilities.DlcIds.Platform.CommonServices.CommandProcessor);
            var command = commandProcessor.CreateCommand("IECPL.BlockEditorFrame.ShowFrame.ChangeCallEnvironment");
            commandProcessor.Execute(command);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_TipInfoProvider != null)
                {
                    m_TipInfoProvider.Unregister(m_ToolTipInfo);
                    m_TipInfoProvider.Dispose();
                    m_TipInfoProvider = null;
                }

                // Unsubscribing keeps the online manager from calling into a disposed toolbar and
                // from holding a reference to it.
                if (m_OnlineManager != null)
                {
                    m_OnlineManager.StatusTriggerChanged -= OnlineManager_StatusTriggerChanged;
                    m_OnlineManager.StatusStateChanged -= OnlineManager_StatusStateChanged;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
