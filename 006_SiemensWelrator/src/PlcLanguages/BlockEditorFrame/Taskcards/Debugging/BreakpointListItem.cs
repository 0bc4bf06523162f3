using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Holds a breakpoint and its breakpoint button.
    /// </summary>
    /// <seealso cref="Siemens.Automation.UI.Controls.IImageItem" />
    /// <seealso cref="Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.IBreakpointListItem" />
    public class BreakpointListItem : IImageItem, IBreakpointListItem, IDisposable
    {
        private IBreakPoint m_Breakpoint;
        private IBreakpointService m_BreakpointService;
        private Siemens.Automation.UI.Controls.Button m_Button;
        private Color m_LineColor = Color.FromArgb(230, 230, 240);
        private BreakpointListControl m_Parent;
        private bool m_Disposed;
        private ICommandProcessor? m_CommandProcessor;
        /// <summary>
        /// -1 matches no real icon index, so the first GetStateIcon call always loads a bitmap.
        /// </summary>
        private int m_LastStateIconIndex = -1;
        private ImageResource m_StateIconResource;
        private Image m_StateIcon;

        /// <summary>
        /// Twenty icon names, in groups of four per breakpoint state: plain, with condition,
        /// reached, reached with condition. GetStateIcon indexes this table as state base + 2 when
        /// reached + 1 when conditioned, so the order and count must stay in step with it.
        /// </summary>
        private static string[] s_BreakpointIconNameList = { 
        "ICO_PE_TcBpInactive",
        "ICO_PE_TcBpInactiveCondition",
        
        "ICO_PE_TcBpReachedInactive",
        "ICO_PE_TcBpReachedInactiveCondition",
        
        "ICO_PE_TcBpInstalled",
        "ICO_PE_TcBpInstalledCondition",
        
        "ICO_PE_TcBpReachedInstalled",
        "ICO_PE_TcBpReachedInstalledCondition",
        
        "ICO_PE_TcBpActive",
        "ICO_PE_TcBpActiveCondition",
        
        "ICO_PE_TcBpReachedActive",
        "ICO_PE_TcBpReachedActiveCondition",

        "ICO_PE_TcBpInvalid",
        "ICO_PE_TcBpInvalid",
        "ICO_PE_TcBpInvalid",
        "ICO_PE_TcBpInvalid",
        "ICO_PE_TcBpInvalid",
        "ICO_PE_TcBpInvalid",

        "ICO_PE_TcBpReachedBlocked",
        "ICO_PE_TcBpReachedBlocked"
    };

        /// <summary>
        /// Gets the block containing that breakpoint.
        /// </summary>
        /// <value>The block.</value>
        internal ICodeBlock CodeBlock
        {
            get
            {
                // Returns null when the parent has no NameProvider, even though the block is then
                // looked up without it. LocationText falls back to "??" placeholders in that case.
                if (m_Breakpoint == null || m_Parent.NameProvider == null)
                {
                    return null;
                }
                return (ICodeBlock)((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(m_Breakpoint.BreakPointAddress.Block);
            }
        }


        public object TriggerCondition
        {
            get
            {
                return null;
            }
        }

        public bool ButtonEnabled
        {
            get
            {
                return m_Button.Enabled;
            }
        }

        /// <summary>
        /// Performs the controls layout.
        /// </summary>
        /// <param name="originalRectangle">The original rectangle.</param>
        /// <returns>The Rectangle without the button</returns>
        public Rectangle PerformControlsLayout(Rectangle originalRectangle)
        {
            Rectangle retVal = originalRectangle;
            // The caller draws the text in the narrowed rectangle, so the text never runs under
            // the button at the right edge.
            retVal.Width -= m_Button.Width;
            m_Button.Location = new Point(originalRectangle.Right - m_Button.Width, originalRectangle.Top);
            m_Button.TabStop = false;
            // Hides the button when its row extends past the bottom of the list, so no button is
            // drawn for partly or fully scrolled-out rows.
            m_Button.Visible = (m_Button.Bottom <= m_Parent.Height);
            return retVal;
        }

        /// <summary>
        /// Occurs when changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raises the <see cref="E:Changed" /> event.
        /// </summary>
        protected virtual void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        #region IImageItem
        Image IImageItem.Image
        {
            get
            {
                return GetStateIcon();
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether the corresponding address belongs
        /// to the breakpoint the service reports as the actual one.
        /// </summary>
        /// <value><c>true</c> if actual; otherwise, <c>false</c>.</value>
        public bool Actual
        {
            get
            {
                // The block itself supplies the online status. Without an online connection whose
                // status is possible, no entry counts as reached, whatever the service reports.
                IOfflineOnlineStatus? status = ((IServiceProvider)m_Breakpoint.BreakPointAddress.Block).GetService<IOfflineOnlineStatus>();
                if (status == null || !status.StatusDetails.IsStatusPossible)
                {
                    return false;
                }
                // This compares block, network id and UId of the breakpoint address, not the code
                // address used for halt addresses.
                if (this.HasTheSameAddress(m_BreakpointService.ActualBreakpoint))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the breakpoint.
        /// </summary>
        /// <value>The breakpoint.</value>
        public IBreakPoint Breakpoint
        {
            get
            {
                return m_Breakpoint;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a breakpoint has a trigger condition.
        /// <note>
        /// The trigger condition must have a value
        /// </note>
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has trigger condition; otherwise, <c>false</c>.
        /// </value>
        public bool HasTriggerCondition
        {
            get
            {
                IDebugTrigger? triggerCondition = this.Breakpoint.TriggerCondition;
                // A trigger object alone does not count. It needs a call path or a positive
                // instance or block DB number, so a trigger with DB numbers of 0 and no call path
                // is treated as having no condition.
                return (
                           (triggerCondition != null)
                           && (
                               (triggerCondition.CallPath != null)
                               || (triggerCondition.InstanceDB > 0)
                               || (triggerCondition.BlockDB > 0)
                           )
                       );
            }
        }

        /// <summary>
        /// Gets or sets the line color.
        /// </summary>
        /// <value>The line color.</value>
        public Color LineColor
        {
            get
            {
                return m_LineColor;
            }
            set
            {
                m_LineColor = value;
            }
        }

        /// <summary>
        /// Gets the location text (e.g. OB1::comment, 2.3.0 LD)
        /// </summary>
        /// <value>The location text.</value>
        public MultiLanguageString LocationText
        {
            get
            {
                if (m_Breakpoint == null)
                {
                    // Guards against a missing breakpoint, although the constructor already
                    // rejects null.
                    return "---";
                }

                string format = m_Parent.GetStringFromResource("BreakpointLocationTextPattern");

                ICodeBlock? codeBlock = this.CodeBlock;

                if (codeBlock == null)
                {
                    return Format(format, "??", "??", m_Breakpoint.Location);
                }

                return Format(
                    format,
                    IecplUtilities.GetNameWithUnit((IIECPLObject)codeBlock),
                    IecplUtilities.GetAbsoluteName((IIECPLObject)codeBlock),
                    m_Breakpoint.Location);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="BreakpointListItem" /> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public bool Selected
        {
            get
            {
                // Matches by reference, so a different item holding the same breakpoint is not
                // reported as selected.
                foreach (object obj in m_Parent.SelectedItems)
                {
                    if (obj == this)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Determines whether [has the same address] [the specified hault address].
        /// </summary>
        /// <param name="haltAddress">The hault address.</param>
        /// <returns>
        /// 	<c>true</c> if [has the same address] [the specified hault address]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasTheSameAddress(IHaltAddress haltAddress)
        {
            // False for a null halt address or a breakpoint without a code address. A match needs
            // block type, block number and instruction all equal.
            if (haltAddress != null)
            {
                if (this.Breakpoint.CodeAddress != null)
                {
                    if (
                        this.Breakpoint.CodeAddress.BlockType == haltAddress.BlockType
                        && this.Breakpoint.CodeAddress.BlockNumber == haltAddress.BlockNumber
                        && this.Breakpoint.CodeAddress.Instruction == haltAddress.Instruction)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [has the same address] [the specified breakpoint].
        /// </summary>
        /// <param name="breakPoint">The assigned breakpoint.</param>
        /// <returns>
        /// 	<c>true</c> if [has the same address] [the specified breakpoint]; otherwise, <c>false</c>.
        /// </returns>
        private bool HasTheSameAddress(IBreakPoint breakPoint)
        {
            if (breakPoint?.BreakPointAddress != null)
            {
                if (this.Breakpoint?.BreakPointAddress != null)
                {
                    if (
                        this.Breakpoint.BreakPointAddress.Block == breakPoint.BreakPointAddress.Block
                        && this.Breakpoint.BreakPointAddress.NetId == breakPoint.BreakPointAddress.NetId
                        && this.Breakpoint.BreakPointAddress.UId == breakPoint.BreakPointAddress.UId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #region IBreakpointListItem
        /// <summary>
        /// Determines whether this instance is a textual item; i.e. is selectable and can be used for keyboard
        /// navigation stuff.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is a textual item; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTextualItem()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [has the breakpoint] [the specified breakpoint].
        /// </summary>
        /// <param name="breakpoint">The breakpoint.</param>
        /// <returns>
        /// 	<c>true</c> if [has the breakpoint] [the specified breakpoint]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasTheBreakpoint(IBreakPoint breakpoint)
        {
            // Reference comparison. An equal breakpoint held in another instance does not match.
            return this.Breakpoint == breakpoint;
        }

        public void CallBreakpointFilter()
        {
            ICommand? breakpointFilterCommand = m_CommandProcessor?.CreateCommand(BreakpointFilter.CommandID);
            // The filter command receives this item as its only target.
            breakpointFilterCommand.CommandObjects = new List<IBreakpointListItem> { this };
            m_CommandProcessor?.Execute(breakpointFilterCommand);
        }

        /// <summary>
        /// Calls the goto command.
        /// </summary>
        public void CallGotoLocation()
        {
            ICommand? gotoBreakpointLocationCommand = m_CommandProcessor?.CreateCommand(GotoBreakpointLocation.CommandID);
            // The goto command receives this item as its only target.
            gotoBreakpointLocationCommand.CommandObjects = new List<IBreakpointListItem> { this };
            m_CommandProcessor?.Execute(gotoBreakpointLocationCommand);
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    if (m_Button != null)
                    {
                        // Detaching the handler stops clicks on a surviving button from calling
                        // back into a disposed item.
                        m_Button.Click -= new EventHandler(this.Button_Click);
                    }

                    // Removes the button only while it is still a child of this list. A button
                    // already moved elsewhere is left alone.
                    if (m_Button != null && m_Button.Parent == m_Parent)
                    {
                        m_Parent.Controls.Remove(m_Button);
                        m_Button.Dispose();
                    }

                    // After disposal m_Parent is null, so members that read it, such as Selected,
                    // LocationText and GetStateIcon, must not be called anymore.
                    m_Parent = null;
                    // Resetting to -1 makes a later GetStateIcon call reload the icon rather than
                    // reuse a cleared one.
                    m_LastStateIconIndex = -1;
                    m_StateIconResource = null;
                    m_StateIcon = null; //m_StateIcon not Disposed as only contains reference
                }
                m_Disposed = true;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="breakpoint">The breakpoint.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="commandProcessor">The command processor.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="parent" />  is <c>null</c>.</exception>
        public BreakpointListItem(IBreakpointService service, IBreakPoint breakpoint, BreakpointListControl parent, ICommandProcessor commandProcessor)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }
            if (breakpoint == null)
            {
                throw new ArgumentNullException(nameof(breakpoint));
            }
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            // The service must be assigned before Init, because Init reads
            // IsTriggerConditionSupported from it.
            m_BreakpointService = service;
            m_Breakpoint = breakpoint;
            m_CommandProcessor = commandProcessor;
            Init(parent);
        }

        /// <summary>
        /// Returns the location text.
        /// </summary>
        /// <returns>The location text or an empty string.</returns>
        public override string ToString()
        {
            return LocationText?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Computes the needed space for the breakpoint button display.
        /// </summary>
        /// <returns>The space in pixels</returns>
        internal int GetHeight()
        {
            // The list's row height follows the button height, so a larger button also makes every
            // row taller.
            return m_Button.Height;
        }

        /// <summary>
        /// Format the specified format and create a multi language string.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        private MultiLanguageString Format(string format, params object[] parameters)
        {
            return new MultiLanguageString(format, parameters);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void Init(BreakpointListControl parent)
        {
            m_Parent = parent;

            m_Button = new Siemens.Automation.UI.Controls.Button();
            m_Button.Font = parent.Font;
            m_Button.Text = "...";
            m_Button.TextAlign = ContentAlignment.MiddleCenter;
            // The button starts hidden. PerformControlsLayout positions it and decides whether it
            // is shown.
            m_Button.Size = new System.Drawing.Size(20, 17);
            m_Button.Click += new EventHandler(this.Button_Click);
            m_Button.TabStop = false;
            m_Button.Visible = false;
            // The filter button is enabled only when the service supports trigger conditions. It
            // stays in that state for the item's lifetime.
            m_Button.Enabled = m_BreakpointService.IsTriggerConditionSupported;
            parent.Controls.Add(m_Button);
        }

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, EventArgs e)
        {
            CallBreakpointFilter();
        }

        /// <summary>
        /// Creates the state icon.
        /// </summary>
        /// <returns>the state icon</returns>
        private Image GetStateIcon()
        {
            // A state outside the switch keeps base 0, the inactive group.
            int stateIconIndex = 0;

            if (Breakpoint != null)
                switch (this.Breakpoint.State)
                {
                    case BreakPointState.InActive:
                        stateIconIndex = 0;
                        break;
                    case BreakPointState.Installed:
                        stateIconIndex = 4;
                        break;
                    case BreakPointState.Active:
                        stateIconIndex = 8;
                        break;
                    case BreakPointState.Invalid:
                        stateIconIndex = 12;
                        break;
                    case BreakPointState.Blocked:
                        stateIconIndex = 16;
                        break;
                }

            // Example: an active breakpoint (base 8) that is reached and has a condition gives 8 +
            // 2 + 1 = 11. The largest possible index is 16 + 2 + 1 = 19, which is the last entry
            // of the table.
            if (this.Actual)
                stateIconIndex += 2;

            if (this.HasTriggerCondition)
                ++stateIconIndex;

            // The bitmap is fetched again only when the index changes, so repeated painting reuses
            // the cached image.
            if (stateIconIndex != m_LastStateIconIndex)
            {
                m_LastStateIconIndex = stateIconIndex;
                m_StateIconResource = m_Parent.GetImageResource(s_BreakpointIconNameList[stateIconIndex]);
                // The 16x16 logical size is scaled to device pixels for the current DPI.
                m_StateIcon = m_StateIconResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
            }

            return m_StateIcon;
        }
    }
}
