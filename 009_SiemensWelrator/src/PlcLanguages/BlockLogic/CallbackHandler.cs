/*
 * Connects WinForms controls on a block's property page to block-specific behaviour. Callers pass
 * each control to one of the public handler methods, which casts it, stores it in a field and
 * wires its events. The numeric up-down steps to the next or previous free block number reported
 * by the PLC factory. The protection buttons run commands on the block's core object through the
 * working context's command processor. The copy-protection caption follows a status property
 * adapter that is subscribed when the button is set up and unsubscribed when the button is
 * disposed. Trigger and schedule controls are created, bound to the block's core object property
 * and added to the host.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.ObjectFrame;
using System.Globalization;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Each handler method overwrites its control field, so one instance serves one control of each
    /// kind; a repeated call adds new event subscriptions on the new control and leaves the earlier
    /// ones in place.
    /// </summary>
    internal class CallbackHandler
    {
        /// <summary>
        /// Stores the text used as the original tooltip text and the help ID for one grid column
        /// exactly as given, null included.
        /// </summary>
        private sealed class ToolTipHelpPair
        {
            public ToolTipHelpPair(string toolTipId, string helpId)
            {
                TooltipId = toolTipId;
                HelpId = helpId;
            }

            public string TooltipId { get; }

            public string HelpId { get; }
        }

        /// <summary>
        /// Passes tooltip requests from a grid's tooltip manager on to whoever subscribes to this
        /// object's events, and copies the result back into the grid's arguments. The constructor
        /// hooks the grid's manager and registers itself with a tip info provider, so the path is
        /// grid event, then this object's ToolTipInfoRequest, then the grid's own arguments.
        /// </summary>
        private sealed class ToolTipNotificator : IToolTipNotifications<ToolTipInfoEventArgs>, ILinkClick, IDisposable
        {
            public event EventHandler<ToolTipInfoEventArgs> ToolTipInfoRequest;
            public event EventHandler<LinkClickedEventArgs> LinkClicked;

            public ToolTipNotificator(IGrid grid, IDictionary<string, ToolTipHelpPair> idToToolTip)
            {
                // Both arguments are required; the map is held by reference, so entries added to
                // it later are seen by lookups.
                if (grid == null) { throw new ArgumentNullException("grid"); }
                if (idToToolTip == null) { throw new ArgumentNullException("idToToolTip"); }

                m_Disposed = false;
                m_IdToToolTip = idToToolTip;
                grid.ToolTipManager.ToolTipInfoRequest += ToolTipManager_ToolTipInfoRequest;
                grid.ToolTipManager.LinkClicked += ToolTipManager_LinkClicked;

                // Register alternative tooltip provider
                m_HelpProvider = TipInfoProviderFactory.Create();
                // The provider receives this object, which exposes the ToolTipInfoRequest and
                // LinkClicked events raised by the two handlers below.
                m_HelpProvider.Register(this);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// The m_Disposed guard makes a second call return early, so the provider is disposed
            /// at most once; the field is cleared whether or not disposing is true.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (m_Disposed) { return; }

                if (disposing)
                {
                    m_HelpProvider?.Dispose();
                }

                m_HelpProvider = null;
                m_Disposed = true;
            }

            /// <summary>
            /// Link clicks are forwarded unchanged, keeping the grid's original sender.
            /// </summary>
            private void ToolTipManager_LinkClicked(object sender, LinkClickedEventArgs e)
            {
                LinkClicked?.Invoke(sender, e);
            }

            /// <summary>
            /// Looks up the hovered cell's column identifier in the map. A new Tip-reason argument
            /// object is raised only when a subscriber exists and the map has a non-null pair for
            /// that column. For example, hovering column 0 raises OriginalToolTipText = column
            /// string 0 with that column's help ID. The subscriber's ToolTipText and
            /// FixedFormattedTipInfo are then copied into the grid's arguments. Otherwise the
            /// grid's arguments are left as they were.
            /// </summary>
            private void ToolTipManager_ToolTipInfoRequest(object sender, GridToolTipInfoEventArgs toolTipInfoEventArgs)
            {
                string gridIdentifier = toolTipInfoEventArgs.Cell.ColumnIdentifier;

                // Copying the delegate to a local first means a handler removed between the null
                // check and the call cannot cause a null invocation.
                EventHandler<ToolTipInfoEventArgs> toolTipInfoRequested = ToolTipInfoRequest;
                if (toolTipInfoRequested != null && m_IdToToolTip.TryGetValue(gridIdentifier, out ToolTipHelpPair tooltipHelpPair) && tooltipHelpPair != null)
                {
                    ToolTipInfoEventArgs tooltipEvent = new ToolTipInfoEventArgs(ToolTipReason.Tip)
                    {
                        OriginalToolTipText = tooltipHelpPair.TooltipId,
                        HelpID = tooltipHelpPair.HelpId
                    };
                    toolTipInfoRequested(sender, tooltipEvent);
                    toolTipInfoEventArgs.ToolTipText = tooltipEvent.ToolTipText;
                    toolTipInfoEventArgs.FixedFormattedTipInfo = tooltipEvent.FixedFormattedTipInfo;
                }
            }

            private readonly IDictionary<string, ToolTipHelpPair> m_IdToToolTip;
            private bool m_Disposed;
            private ITipInfoProvider m_HelpProvider;
        }

        private readonly IWorkingContext m_UIWworkingContext;
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// The control fields stay null until their handler method has run; the up-down callbacks
        /// and the status change handler dereference them.
        /// </summary>
        private Button m_ProtectionButton;
        private Button m_CopyProtectionPasswordButton;
        private NumericUpDown m_NumericUpDown;
        /// <summary>
        /// Stays null when the block has no property container or no such property, in which case
        /// the caption is never refreshed after setup.
        /// </summary>
        private IPropertyAdapter m_CopyProtectionPasswordStatusPropertyAdapter;

        /// <summary>
        /// Read through the block on every access rather than cached.
        /// </summary>
        private VELVOTROInfo PLC { get { return m_Block.PLC; } }

        public CallbackHandler(IWorkingContext uiWworkingContext, IIECPLObject block)
        {
            m_UIWworkingContext = uiWworkingContext;
            m_Block = block;
        }

        /// <summary>
        /// Only the ORG, OP, FC, FB and FBC block classes get the free-number stepping. For any
        /// other class the control is neither cast nor stored, and m_NumericUpDown stays null.
        /// </summary>
        public void NumericUpDownHandler(System.Windows.Forms.Control control)
        {
            switch (m_Block.Blocktype)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.ORG:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OP:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FBC:
                    // The cast throws InvalidCastException if the control is not the toolbox
                    // NumericUpDown.
                    m_NumericUpDown = (NumericUpDown)control;
                    // Registers the two functions below for the increment and decrement actions;
                    // each one returns the text it has set.
                    m_NumericUpDown.AddUpDownCallbacks(this.numericUpDown_Increment, this.numericUpDown_Decrement);
                    break;
            }
        }

        public void ProtectionDialogHandler(System.Windows.Forms.Control control)
        {
            // Throws InvalidCastException if the control is not a Button.
            m_ProtectionButton = (Button)control;
            m_ProtectionButton.Click += new EventHandler(ProtectionButton_Click);
        }

        public void CopyProtectionHandler(System.Windows.Forms.Control control)
        {
            m_CopyProtectionPasswordButton = (Button)control;
            m_CopyProtectionPasswordButton.Click += new EventHandler(CopyProtectionPasswordButton_Click);
            // The Disposed handler is the only place the status property subscription is removed.
            m_CopyProtectionPasswordButton.Disposed += CopyProtectionPasswordButton_Disposed;
            // The caption is set at once from the current password state, because the property
            // change event fires only on later changes.
            m_CopyProtectionPasswordButton.Text = GetCopyProtectionPasswordButtonText();

            // Register on block property container to update the button text on status change.
            IPropertyContainer propertyContainer = m_Block.CoreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
            m_CopyProtectionPasswordStatusPropertyAdapter = propertyContainer?["PlcLanguages.BlockLogic.PlusCodeBlock.CopyProtectionPasswordStatus"];

            if (m_CopyProtectionPasswordStatusPropertyAdapter != null)
            {
                m_CopyProtectionPasswordStatusPropertyAdapter.PropertyChanged += CopyProtectionPasswordStatusPropertyAdapter_PropertyChanged;
            }
        }

        /// <summary>
        /// The tooltip map is built and attached before the property container is checked. If the
        /// container is missing, the method returns and the trigger control is never added to the
        /// host.
        /// </summary>
        public void CreateTriggerControl(System.Windows.Forms.Control control)
        {
            TriggerControl triggerControl = new TriggerControl();

            // define Trigger Control Tooltips
            List<string> gridColumnStrings = triggerControl.GetColumnStrings();
            PEDictionary<string, ToolTipHelpPair> toolTipMap = new PEDictionary<string, ToolTipHelpPair>();

            // OpcUa scope selects one set of help IDs, and every other scope selects the other; in
            // both sets, columns 1 and 2 share a help ID.
            if (PLC.PlcScope == PlcScope.OpcUa)
            {
                toolTipMap.Add(gridColumnStrings[0], new ToolTipHelpPair(gridColumnStrings[0], "oh-hlp:CTPLC/1111"));
                toolTipMap.Add(gridColumnStrings[1], new ToolTipHelpPair(gridColumnStrings[1], "oh-hlp:CTPLC/1112"));
                toolTipMap.Add(gridColumnStrings[2], new ToolTipHelpPair(gridColumnStrings[2], "oh-hlp:CTPLC/1112"));
                toolTipMap.Add(gridColumnStrings[3], new ToolTipHelpPair(gridColumnStrings[3], "oh-hlp:CTPLC/1113"));
            }
            else
            {
                toolTipMap.Add(gridColumnStrings[0], new ToolTipHelpPair(gridColumnStrings[0], "oh-hlp:CTPLC/1112005017"));
                toolTipMap.Add(gridColumnStrings[1], new ToolTipHelpPair(gridColumnStrings[1], "oh-hlp:CTPLC/1112005018"));
                toolTipMap.Add(gridColumnStrings[2], new ToolTipHelpPair(gridColumnStrings[2], "oh-hlp:CTPLC/1112005018"));
                toolTipMap.Add(gridColumnStrings[3], new ToolTipHelpPair(gridColumnStrings[3], "oh-hlp:CTPLC/1112005019"));
            }

            // The notificator is not stored; the grid header's event subscriptions keep it
            // reachable for as long as the header is.
            new ToolTipNotificator(triggerControl.ColumnHeader, toolTipMap);

            // bind trigger control
            IPropertyContainer propertyContainer = m_Block.CoreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
            if (propertyContainer == null)
            {
                return;
            }

            // trigger control binding
            ((IControlFacade)triggerControl).Adapter = propertyContainer["PlcLanguages.BlockLogic.Block.CoreObject"];
            control.Controls.Add(triggerControl);
        }
        /// <summary>
        /// Unlike the trigger control, the host is docked to Fill only when a property container
        /// exists; otherwise nothing is added and the host's docking is unchanged.
        /// </summary>
        public void CreateScheduleControl(System.Windows.Forms.Control control)
        {
            // bind schedule control
            ScheduleControl scheduleControl = new ScheduleControl();

            // schedule control binding
            if (m_Block.CoreObject.GetCoreService(typeof(IPropertyContainer)) is IPropertyContainer propertyContainer)
            {
                ((IControlFacade)scheduleControl).Adapter = propertyContainer["PlcLanguages.BlockLogic.Block.CoreObject"];
                control.Dock = System.Windows.Forms.DockStyle.Fill;
                control.Controls.Add(scheduleControl);
            }
        }

        /// <summary>
        /// Passes the block type, the subtype and the current value, truncated to int, to the
        /// factory. The number it returns is written to Text and handed back, so a result of 7 sets
        /// and returns "7".
        /// </summary>
        private string numericUpDown_Increment()
        {
            int nextFreeNumber = this.PLC.Factory.GetNextFreeBlockNumber(m_Block.Blocktype, (int)m_NumericUpDown.Value, m_Block.Subtype);

            // Invariant culture keeps the text free of culture-specific number formatting such as
            // the negative sign.
            return m_NumericUpDown.Text = nextFreeNumber.ToString(CultureInfo.InvariantCulture);
        }

        private string numericUpDown_Decrement()
        {
            // Same as the increment path, but asks the factory for the previous free number.
            int nextFreeNumber = this.PLC.Factory.GetPreviousFreeBlockNumber(m_Block.Blocktype, (int)m_NumericUpDown.Value, m_Block.Subtype);

            return m_NumericUpDown.Text = nextFreeNumber.ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// The block's core object is the command's only target; the sender and arguments are
        /// ignored.
        /// </summary>
        private void ProtectionButton_Click(object sender, EventArgs e)
        {
            ICommandProcessor commandProcessor = m_UIWworkingContext.GetCommonService<ICommandProcessor>();
            ICommand command = commandProcessor.CreateCommand("Application.ManageKnowHowProtection");
            command.CommandObjects = new List<object> { m_Block.CoreObject };
            commandProcessor.Execute(command);
        }

        /// <summary>
        /// The caption is not changed here; it updates when the status property reports a change.
        /// </summary>
        private void CopyProtectionPasswordButton_Click(object sender, EventArgs e)
        {
            ICommandProcessor commandProcessor = m_UIWworkingContext.GetCommonService<ICommandProcessor>();
            ICommand command = commandProcessor.CreateCommand("IECPL.BlockLogic.ManageCopyProtection");
            command.CommandObjects = new List<object> { m_Block.CoreObject };
            commandProcessor.Execute(command);
        }

        /// <summary>
        /// Removing the subscription stops the adapter from calling into this handler once the
        /// button is gone.
        /// </summary>
        private void CopyProtectionPasswordButton_Disposed(object sender, EventArgs e)
        {
            if (m_CopyProtectionPasswordStatusPropertyAdapter != null)
            {
                m_CopyProtectionPasswordStatusPropertyAdapter.PropertyChanged -= CopyProtectionPasswordStatusPropertyAdapter_PropertyChanged;
            }
        }

        /// <summary>
        /// Any change of the status property recomputes the caption; the event arguments are not
        /// inspected.
        /// </summary>
        private void CopyProtectionPasswordStatusPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            m_CopyProtectionPasswordButton.Text = GetCopyProtectionPasswordButtonText();
        }

        /// <summary>
        /// Returns an empty caption when the block is not an IBlock. Otherwise it picks the
        /// "change" or the "define" resource key depending on whether a copy-protection password is
        /// defined, and returns the menu string for that key.
        /// </summary>
        private string GetCopyProtectionPasswordButtonText()
        {
            IBlock block = m_Block as IBlock;
            if (block == null)
            {
                return string.Empty;
            }

            string resourceKey = ManageCopyProtectionBase.IsCopyProtectionPasswordDefined(block) ? "CopyProtectionChangePasswordResX" : "CopyProtectionDefinePasswordResX";

            return BlockLogicResource.GetMenuString(resourceKey);
        }
    }
}
