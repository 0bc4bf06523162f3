/*
 * Shows a session's breakpoints as an owner-drawn, multi-select list and turns mouse and keyboard
 * input into selection changes, go-to-location calls and delete commands. Each row is an
 * IBreakpointListItem that wraps one breakpoint and is found again by reference when the
 * breakpoint is removed, repainted or reordered. Two tips work together: a cell tip shows the full
 * row text straight away when it is cut off, and a rich tooltip is shown or hidden by a 500 ms
 * timer once the pointer rests on one row. The rich tooltip text comes from the breakpoint's own
 * information, either directly or through handlers of this control's ToolTipInfoRequest event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Utils;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.Basics.FormattedText.Model;
using LinkClickedEventArgs = Siemens.Automation.UI.Controls.LinkClickedEventArgs;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Represents the breakpoint list control.
    /// </summary>
    public class BreakpointListControl : Siemens.Automation.UI.Controls.ListBox, IToolTipNotifications<ToolTipInfoEventArgs>, ILinkClick
    {
        #region Members

        /// <summary>
        /// Set from outside and only cleared here on dispose; this code never reads it otherwise.
        /// </summary>
        private NameProvider m_NameProvider;

        /// <summary>
        /// Guards Dispose so its cleanup runs at most once.
        /// </summary>
        private bool m_Disposed;
        /// <summary>
        /// Used only to build the context menu in EditContextMenuItems, so it must be set before a
        /// menu is requested.
        /// </summary>
        private IMenuService m_MenuService;
        /// <summary>
        /// Handed to every BreakpointListItem as it is created and used for the Delete key command,
        /// so it should be assigned before items are added or keys are pressed.
        /// </summary>
        private ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Rich tooltip attached to this control; its request event is answered by
        /// ToolTipInfo_ToolTipInfoRequest, which fills in the text for the row under the pointer.
        /// </summary>
        private ToolTipInfo m_ToolTipInfo;
        private TipInfoProvider m_TipInfoProvider;
        /// <summary>
        /// Row whose truncation cell tip was last checked, or -1 for none; UpdateToolTip repeats
        /// the check only when the hovered row differs from this value.
        /// </summary>
        private int m_ActiveCellTipIndex = -1;
        /// <summary>
        /// Row the rich tooltip belongs to, or -1; the timer tick shows the tooltip only if the
        /// pointer is still over this row.
        /// </summary>
        private int m_ActiveTooltipIndex = -1;

        /// <summary>
        /// Static, so every instance shares one default StringFormat for text measurement.
        /// </summary>
        private static readonly StringFormat m_DefaultTextFormat = new StringFormat();

        /// <summary>
        /// Taken from the static Instance property instead of being created, and Dispose only drops
        /// the reference without disposing it.
        /// </summary>
        private CellTipHelper m_CellTipInfo;

        /// <summary>
        /// Guards adding and removing handlers on both explicitly implemented events.
        /// </summary>
        private object m_Lock = new object();

        private EventHandler<LinkClickedEventArgs> LinkClickedEventHandlers;
        private EventHandler<ToolTipInfoEventArgs> ToolTipInfoRequestEventHandlers;

        /// <summary>
        /// One-shot delay timer: each tick stops it first, and m_Hidetooltip decides whether that
        /// tick hides or shows the rich tooltip.
        /// </summary>
        private System.Windows.Forms.Timer m_ToolTipTimer = new System.Windows.Forms.Timer();
        private bool m_Hidetooltip;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BreakpointListControl"/> class.
        /// </summary>
        public BreakpointListControl()
        {
            // Multi-extended selection lets Shift and Ctrl pick several breakpoints, and
            // owner-draw fixed keeps every row the same height, which the tip geometry relies on.
            this.Name = "BreakpointList";
            DisplayIcons = true;
            SelectionMode = SelectionMode.MultiExtended;
            DrawMode = DrawMode.OwnerDrawFixed;
            UpdateOptimizedDrawing();

            m_ToolTipInfo = new ToolTipInfo();
            // The tooltip is attached to this control and its request and link events are routed
            // to the handlers below; Dispose removes these same handlers.
            m_ToolTipInfo.AutoConnect(this);
            m_ToolTipInfo.ToolTipInfoRequest += ToolTipInfo_ToolTipInfoRequest;
            m_ToolTipInfo.LinkClicked += ToolTipInfo_LinkClicked;

            m_TipInfoProvider = new TipInfoProvider();
            // Registers this control through its IToolTipNotifications interface, the same
            // interface whose ToolTipInfoRequest event RaiseToolTipInfoRequestEvent fires.
            m_TipInfoProvider.Register((IToolTipNotifications<ToolTipInfoEventArgs>)this);
            m_CellTipInfo = CellTipHelper.Instance;

            // Starts disabled; StartTooltipTimer is the only place that starts it.
            m_ToolTipTimer.Enabled = false;
            m_ToolTipTimer.Interval = 500;
            m_ToolTipTimer.Tick += ToolTipTimer_Tick;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name provider.
        /// </summary>
        /// <value><see cref="NameProvider"/>.</value>
        public NameProvider NameProvider
        {
            get { return m_NameProvider; }
            set { m_NameProvider = value; }
        }

        /// <summary>
        /// Gets or sets the menu service.
        /// </summary>
        /// <value><see cref="IMenuService"/>.</value>
        public IMenuService MenuService
        {
            get { return m_MenuService; }
            set { m_MenuService = value; }
        }

        /// <summary>
        /// Gets or sets the command processor.
        /// </summary>
        /// <value><see cref="ICommandProcessor"/>.</value>
        public ICommandProcessor CommandProcessor
        {
            get { return m_CommandProcessor; }
            set { m_CommandProcessor = value; }
        }

        /// <summary>
        /// Gets the breakpoint list.
        /// </summary>
        /// <value><see cref="IBreakpointListItem"/>.</value>
        public IBreakpointListItem[] BreakpointList
        {
            get
            {
                // Returns a new array each time, so callers get a snapshot; rows that are not
                // IBreakpointListItem are skipped rather than failing a cast.
                List<IBreakpointListItem> result = new List<IBreakpointListItem>(Items.Count);
                foreach (object item in Items)
                {
                    if (item is IBreakpointListItem)
                    {
                        result.Add(item as IBreakpointListItem);
                    }
                }
                return result.ToArray();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fires once after the delay. In hide mode the tooltip is hidden no matter where the
        /// pointer is; in show mode it is shown only if the pointer still rests on the row recorded
        /// in m_ActiveTooltipIndex, so moving to another row or off the rows cancels it.
        /// </summary>
        void ToolTipTimer_Tick(object sender, EventArgs e)
        {
            m_ToolTipTimer.Stop();
            if (m_Hidetooltip)
            {
                m_ToolTipInfo.HideToolTip(this);
                return;
            }
            int index = GetItemIndexFromMousePosition();
            if (index == -1 || index != m_ActiveTooltipIndex)
            {
                return;
            }
            m_ToolTipInfo.ShowToolTip(this);
        }

        /// <summary>
        /// Creates the accessibility instance.
        /// </summary>
        /// <returns></returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // The accessible object for the list is wrapped in one that adds the system scroll
            // bars, and Init links the inner object back to that wrapper; the wrapper is what is
            // returned to accessibility clients.
            BreakpointListBoxAccessibleObject listBoxAccessibleObject = new BreakpointListBoxAccessibleObject(this);

            Siemens.Automation.UI.Controls.ScrollBarSupport.ControlAccessibleObjectWithSystemScrollBars scrolingAccessibleObject =
                new Siemens.Automation.UI.Controls.ScrollBarSupport.ControlAccessibleObjectWithSystemScrollBars(this, listBoxAccessibleObject);

            listBoxAccessibleObject.Init(scrolingAccessibleObject);

            return scrolingAccessibleObject;
        }

        /// <summary>
        /// Adds a breakpoint to the breakpoint list.
        /// </summary>
        /// <param name="service">The session-related breakpoint service.</param>
        /// <param name="breakpoint">The breakpoint.</param>
        /// <returns>a breakpoint list item <see cref="IBreakpointListItem"/>.</returns>
        internal IBreakpointListItem AddItem(PLDebug.IBreakpointService service, PLDebug.IBreakPoint breakpoint)
        {
            // A null breakpoint adds nothing and returns null; otherwise the new row keeps the
            // service, the breakpoint, this control and the command processor, and is appended at
            // the end.
            IBreakpointListItem breakpointListItem = null;
            if (breakpoint != null)
            {
                breakpointListItem = new BreakpointListItem(service, breakpoint, this, m_CommandProcessor);
                Items.Add(breakpointListItem);
                PerformLayout();
            }
            return breakpointListItem;
        }

        /// <summary>
        /// Removes the specified breakpoint from the session.
        /// </summary>
        /// <param name="breakpoint">The breakpoint.</param>
        /// <returns><see cref="bool"/>.</returns>
        internal bool RemoveItem(PLDebug.IBreakPoint breakpoint)
        {
            // Finds the row by reference equality on the breakpoint, so only the first matching
            // row goes. Returning right after Items.Remove means the loop never runs on after the
            // collection changed. The foreach casts every item, so the list must hold only
            // IBreakpointListItem rows. The removed row is disposed here, so the caller must not
            // use it afterwards.
            if (breakpoint != null)
            {
                foreach (IBreakpointListItem item in Items)
                {
                    if (item.Breakpoint == breakpoint)
                    {
                        Items.Remove(item);
                        item.Dispose();
                        PerformLayout();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        internal void SelectItem(IBreakpointListItem item)
        {
            // Only calls SetSelected when the state would actually change, so selecting an already
            // selected row raises no extra selection event.
            if (item != null && !item.Selected)
            {
                SetSelected(Items.IndexOf(item), true);
            }
        }

        /// <summary>
        /// Deselects the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        internal void DeselectItem(IBreakpointListItem item)
        {
            if (item != null && item.Selected == true)
            {
                SetSelected(Items.IndexOf(item), false);
            }
        }

        /// <summary>
        /// Invalidates the specified item at a specified halt point.
        /// </summary>
        /// <param name="haltAddress">The halt address.</param>
        /// <returns>The invalidated breakpoint list item <see cref="IBreakpointListItem"/>.</returns>
        internal IBreakpointListItem InvalidateBreakpoint(PLDebug.IHaltAddress haltAddress)
        {
            // Looks up by halt address only; see the private overload for the matching rule.
            return InvalidateBreakpoint(null, haltAddress);
        }

        /// <summary>
        /// Invalidates the state of the item.
        /// </summary>
        /// <param name="breakpoint">The breakpoint.</param>
        /// <returns>The invalidated breakpoint list item <see cref="IBreakpointListItem"/>.</returns>
        internal IBreakpointListItem InvalidateBreakpoint(PLDebug.IBreakPoint breakpoint)
        {
            // Looks up by breakpoint only; see the private overload for the matching rule.
            return InvalidateBreakpoint(breakpoint, null);
        }

        /// <summary>
        /// Gets the string from resource.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Localized string.</returns>
        internal string GetStringFromResource(string name)
        {
            // Resource names are resolved against the BreakpointView type, as in GetImageResource
            // and the tooltip texts.
            return new MultiLanguageString(name, typeof(BreakpointView)).ToString();
        }

        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Index of the item</returns>
        internal int GetItemIndex(IBreakpointListItem item)
        {
            return Items.IndexOf(item);
        }

        /// <summary>
        /// Sorts the breakpoints by the specified order.
        /// </summary>
        /// <param name="sortedList">The sorted breakpoint array.</param>
        internal void SortItems(PLDebug.IBreakPoint[] sortedList)
        {
            // BeginUpdate and EndUpdate around the whole rebuild avoid repainting after each step.
            // The current selection is copied first because clearing the items drops it;
            // afterwards each saved row is selected again by its new index. Rows are placed in the
            // order of sortedList by reference match on their breakpoint. Example: rows A, B, C
            // holding breakpoints a, b, c with sortedList c, a, b give rows C, A, B.
            BeginUpdate();
            object[] itemList = new object[SelectedItems.Count];
            for (int i = 0; i < SelectedItems.Count; ++i)
            {
                itemList[i] = SelectedItems[i];
            }
            int listIndex = 0;
            object[] newList = new object[Items.Count];
            foreach (PLDebug.IBreakPoint breakpoint in sortedList)
            {
                // Each matched row is removed from Items so later breakpoints scan fewer rows, and
                // the break leaves the enumeration at once because the collection has just
                // changed.
                foreach (IBreakpointListItem item in Items)
                {
                    if (item.Breakpoint == breakpoint)
                    {
                        newList[listIndex++] = item;
                        Items.Remove(item);
                        break;
                    }
                }
            }

            Items.Clear();
            Items.AddRange(newList);
            foreach (object item in itemList)
            {
                SetSelected(Items.IndexOf(item), true);
            }
            EndUpdate();
        }

        /// <summary>
        /// Gets the image resource.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Image resource</returns>
        internal ImageResource GetImageResource(string name)
        {
            return new ImageResource(typeof(BreakpointView), name);
        }

        /// <summary>
        /// Determines whether single line text is truncated, i.e. is wider than a specified maximum width.
        /// </summary>
        /// <param name="text"><see cref="string"/>.</param>
        /// <param name="maximumWidth"><see cref="int"/>.</param>
        /// <param name="g"><see cref="Graphics"/>.</param>
        /// <param name="textFont"><see cref="Font"/>.</param>
        /// <returns>
        ///   <c>true</c> if text is truncated.
        /// </returns>
        internal static bool IsSingleLineTextTruncated(string text, int maximumWidth, Graphics g, Font textFont)
        {
            // Measuring with a width of int.MaxValue keeps the text on one line, so only its full
            // width is compared. Example: text measured at 250 pixels against a maximum of 178 is
            // truncated.
            Size textSize = g.MeasureString(text, textFont, int.MaxValue, m_DefaultTextFormat).ToSize();

            return textSize.Width > maximumWidth;
        }

        /// <summary>
        /// Handler changes run under m_Lock, and RaiseToolTipInfoRequestEvent reads the field once
        /// into a local before invoking it.
        /// </summary>
        event EventHandler<ToolTipInfoEventArgs> IToolTipNotifications<ToolTipInfoEventArgs>.ToolTipInfoRequest
        {
            add
            {
                lock (m_Lock)
                {
                    ToolTipInfoRequestEventHandlers += value;
                }
            }
            remove
            {
                lock (m_Lock)
                {
                    ToolTipInfoRequestEventHandlers -= value;
                }
            }
        }

        /// <summary>
        /// Same locking as the tooltip event; RaiseLinkClickedEvent forwards clicks from the
        /// tooltip's links to these handlers.
        /// </summary>
        event EventHandler<LinkClickedEventArgs> ILinkClick.LinkClicked
        {
            add
            {
                lock (m_Lock)
                {
                    LinkClickedEventHandlers += value;
                }
            }
            remove
            {
                lock (m_Lock)
                {
                    LinkClickedEventHandlers -= value;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.SizeChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A new size changes the space for each row's controls, so layout is redone.
            this.PerformLayout();
        }

        /// <summary>
        /// Releases all resources used by the <see cref="Control"></see>.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only on explicit disposal: every row is disposed, the tooltip
            // handlers added in the constructor are removed, the tip provider is unregistered and
            // disposed, and the timer is stopped and released so no tick arrives on a disposed
            // control.
            if (!m_Disposed)
            {
                if (disposing)
                {
                    // release all managed resources
                    foreach (IBreakpointListItem item in Items)
                    {
                        item.Dispose();
                    }
                    m_NameProvider = null;

                    m_ToolTipInfo.ToolTipInfoRequest -= ToolTipInfo_ToolTipInfoRequest;
                    m_ToolTipInfo.LinkClicked -= ToolTipInfo_LinkClicked;
                    m_ToolTipInfo = null;
                    m_TipInfoProvider.Unregister((IToolTipNotifications<ToolTipInfoEventArgs>)this);
                    ((IDisposable)m_TipInfoProvider).Dispose();

                    m_CellTipInfo = null;
                    if (m_ToolTipTimer != null)
                    {
                        m_ToolTipTimer.Stop();
                        m_ToolTipTimer.Tick -= ToolTipTimer_Tick;
                        m_ToolTipTimer.Dispose();
                        m_ToolTipTimer = null;
                    }
                }
                base.Dispose(disposing);
                m_Disposed = true;
            }
        }

        /// <summary>
        /// Edits the context menu items.
        /// </summary>
        /// <param name="contextMenuEventArgs"><see cref="ContextMenuEventArgs"/>.</param>
        public override void EditContextMenuItems(ContextMenuEventArgs contextMenuEventArgs)
        {
            // Builds the breakpoint context menu from its menu id with empty item and parameter
            // collections; a null argument leaves it without a menu.
            if (contextMenuEventArgs != null)
            {
                IContextMenu contextMenu = m_MenuService.CreateContextMenu("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.Breakpoints", new ArrayList(), new NameObjectCollection());
                contextMenuEventArgs.ContextMenu = contextMenu;
            }
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Raises the mouse down event.
        /// </summary>
        /// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focuses the list first so keys such as Delete and Escape reach it. A click below the
            // last row clears the selection. A right click on an unselected row makes it the only
            // selection so the context menu acts on it, while a right click inside an existing
            // selection keeps it. Base handling runs after these changes.
            this.Select();
            int index = IndexFromPoint(e.X, e.Y);
            if (index == -1)
            {
                ClearSelected();
            }
            if (e.Button == MouseButtons.Right && index != -1)
            {
                if (!GetSelected(index))
                {
                    ClearSelected();
                    SetSelected(index, true);
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// When the pointer moves off every row while the tooltip is shown and no timer is running,
        /// the timer starts in hide mode, so the tooltip closes 500 ms later.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            int index = GetItemIndexFromMousePosition();
            if (index == -1 && !m_ToolTipTimer.Enabled && m_ToolTipInfo.ToolTipDisplayed == true)
            {
                StartTooltipTimer(true);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Reads the current cursor position and converts it from screen to client coordinates, so
        /// it also works from the timer tick, which has no mouse event arguments.
        /// </summary>
        private int GetItemIndexFromMousePosition()
        {
            Point mousePosition = MousePosition;
            Point controlSpecificMousePosition = PointToClient(mousePosition);
            int index = IndexFromPoint(controlSpecificMousePosition);
            return index;
        }

        /// <summary>
        /// Only a left double click on a breakpoint row asks that row to go to its location; a
        /// double click below the rows does nothing.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            int index = IndexFromPoint(e.X, e.Y);
            if (index != -1 && Items[index] is IBreakpointListItem)
            {
                ((IBreakpointListItem)Items[index]).CallGotoLocation();
            }
        }

        /// <summary>
        /// Raises the keyup event.
        /// </summary>
        /// <param name="e">An <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Delete runs the delete-breakpoint command through the command processor, which
            // decides what to delete; the early return skips the Escape check. Escape clears the
            // selection.
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Delete)
            {
                ICommand command = m_CommandProcessor.CreateCommand(DeleteBreakpoint.CommandID);
                m_CommandProcessor.Execute(command);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                ClearSelected();
            }
        }

        /// <summary>
        /// Updates the tool tip.
        /// </summary>
        /// <param name="itemIndex">Index of the tip item.</param>
        protected override void UpdateToolTip(int itemIndex)
        {
            // Two things are tracked per hovered row. The truncation cell tip is checked once per
            // row change. For the rich tooltip, moving from one row to another starts the show
            // timer, the very first row after -1 only records the index, and hovering the same row
            // while no tooltip is shown starts the timer again. Index -1 hides the cell tip and
            // resets its index so the same row is checked again on return.
            if (itemIndex != -1)
            {
                if (m_ActiveCellTipIndex != itemIndex)
                {
                    object item = Items[itemIndex];
                    m_ActiveCellTipIndex = itemIndex;

                    Rectangle itemBounds = GetItemRectangle(itemIndex);
                    DisplayToolTipIfItemTruncated(itemBounds, item);
                }

                if (m_ActiveTooltipIndex != itemIndex)
                {
                    if (m_ActiveTooltipIndex != -1)
                    {
                        StartTooltipTimer(false);
                    }
                    m_ActiveTooltipIndex = itemIndex;
                }
                else if (m_ActiveTooltipIndex > -1 && m_ToolTipInfo.ToolTipDisplayed == false)
                {
                    StartTooltipTimer(false);
                }
            }
            else
            {
                m_CellTipInfo.Hide();
                m_ActiveCellTipIndex = -1;
            }
        }

        /// <summary>
        /// Start on a running Windows Forms timer does not restart its interval, so a pending tick
        /// keeps its timing and only the mode flag changes.
        /// </summary>
        private void StartTooltipTimer(bool hideTooltip)
        {
            m_Hidetooltip = hideTooltip;
            m_ToolTipTimer.Start();
        }

        /// <summary>
        /// Handles the LostFocus event.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            // Resetting the index makes the next hover check truncation again even over the same
            // row.
            m_CellTipInfo.Hide();
            m_ActiveCellTipIndex = -1;
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Handles the MouseLeave event.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            // The cell tip is always hidden, but the rich tooltip row is forgotten only when the
            // pointer left past the top or left edge; any pending tick is cancelled.
            m_CellTipInfo.Hide();
            m_ActiveCellTipIndex = -1;
            Point mousePosition = MousePosition;
            Point controlSpecificMousePosition = PointToClient(mousePosition);
            if (controlSpecificMousePosition.X < 0 || controlSpecificMousePosition.Y < 0)
            {
                m_ActiveTooltipIndex = -1;
            }
            m_ToolTipTimer.Stop();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Invalidates <see cref="RectangleF"/> the item.
        /// </summary>
        protected virtual void InvalidateTheItem(int index)
        {
            // Repaints only that row's rectangle; the true argument also invalidates child
            // controls.
            Invalidate(GetItemRectangle(index), true);
        }

        /// <summary>
        /// DisplayTool tip if the text is truncated
        /// </summary>
        /// <param name="itemRectangle">The item rectangle.</param>
        /// <param name="item">The item.</param>
        private void DisplayToolTipIfItemTruncated(Rectangle itemRectangle, object item)
        {
            // Works out where the row's text starts and how wide it may be, lets the row shrink
            // that area for its own controls, then shows the full text in the cell tip at the
            // text's screen position if it does not fit. If it fits, the tip is hidden and the
            // index reset, so the check runs again the next time this row is hovered.
            using (Graphics dc = CreateGraphics())
            {
                // Adjusts row heights for how far this control's font differs in height from the
                // theme's default font.
                int fontHeightDeviation = Siemens.Automation.UI.Controls.Drawing.ControlPaint.CalculateFontHeightDeviationToDefaultFont(Font, Theme.Font.Default, dc);

                Rectangle textRectangle = CalculateTextRectangle(DrawItemHint, itemRectangle, new ListBoxMeasurements(), fontHeightDeviation);

                if (item is IBreakpointListItem)
                {
                    textRectangle = ((IBreakpointListItem)item).PerformControlsLayout(textRectangle);
                }

                if (IsSingleLineTextTruncated(item.ToString(), textRectangle.Width, dc, this.Font))
                {
                    Point position = this.PointToScreen(textRectangle.Location);
                    string text = item.ToString();
                    m_CellTipInfo.Show(this, text, position);
                    return;
                }

                m_CellTipInfo.Hide();
                m_ActiveCellTipIndex = -1;
            }
        }

        /// <summary>
        /// Calculates the text rectangle.
        /// </summary>
        /// <param name="hint">The hint.</param>
        /// <param name="itemBounds">The item bounds.</param>
        /// <param name="listboxMeasurements">The listbox measurements.</param>
        /// <param name="fontHeightDeviation">The font height deviation.</param>
        /// <returns></returns>
        private static Rectangle CalculateTextRectangle(ListBoxDrawItemHint hint, Rectangle itemBounds, IListBoxMeasurements listboxMeasurements, int fontHeightDeviation)
        {
            // Moves the left edge past the icon or checkmark space, then shrinks the width by the
            // same amount so the right edge stays put. Example: bounds at X 0, width 200, icons
            // shown, icon offset 2, icon width 16 and text offset 4 give X 22 and width 178. In
            // the checked-list branch the height is kept as given.
            Rectangle textRectangle = itemBounds;

            int left = textRectangle.X;

            ICheckedListBoxMeasurements checkedListboxMeasurements = listboxMeasurements as ICheckedListBoxMeasurements;
            if (checkedListboxMeasurements == null)
            {
                if (hint.DisplayIcons)
                {
                    textRectangle.X += (listboxMeasurements.LeftIconOffset + listboxMeasurements.IconWidth + listboxMeasurements.LeftTextOffsetWithIcon);
                    textRectangle.Height = listboxMeasurements.ItemHeightWithIcon + fontHeightDeviation;
                }
                else
                {
                    textRectangle.X += listboxMeasurements.LeftTextOffset;
                    textRectangle.Height = listboxMeasurements.ItemHeight + fontHeightDeviation;
                }
            }
            else
            {
                if (hint.DisplayIcons)
                {
                    textRectangle.X += (checkedListboxMeasurements.LeftCheckmarkOffsetWithIcon +
                                        checkedListboxMeasurements.CheckmarkWidth +
                                        listboxMeasurements.LeftIconOffset +
                                        listboxMeasurements.IconWidth +
                                        listboxMeasurements.LeftTextOffsetWithIcon);
                }
                else
                {
                    textRectangle.X += (checkedListboxMeasurements.LeftCheckmarkOffset +
                                        checkedListboxMeasurements.CheckmarkWidth);
                }
            }

            textRectangle.Width -= (textRectangle.X - left);

            return textRectangle;
        }

        /// <summary>
        /// Invalidates the item at a specified halt point.
        /// </summary>
        /// <param name="haltAddress">The halt address.</param>
        /// <returns>The invalidated breakpoint list item <see cref="IBreakpointListItem"/>.</returns>
        private IBreakpointListItem InvalidateBreakpoint(PLDebug.IBreakPoint breakpoint, PLDebug.IHaltAddress haltAddress)
        {
            // With both arguments null nothing is scanned and null is returned. Otherwise the
            // first row that holds the breakpoint or shares the halt address is repainted and
            // returned. The index is checked against the range before repainting.
            IBreakpointListItem listItem = null;
            if (haltAddress != null || breakpoint != null)
            {
                foreach (IBreakpointListItem item in Items)
                {
                    if (((breakpoint != null) && item.HasTheBreakpoint(breakpoint)) ||
                        (haltAddress != null) && item.HasTheSameAddress(haltAddress))
                    {
                        int index = Items.IndexOf(item);
                        if (index >= 0 && index < Items.Count)
                        {
                            InvalidateTheItem(index);
                            listItem = item;
                            break;
                        }
                    }
                }
            }
            return listItem;
        }

        /// <summary>
        /// Raises the tool tip request event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ToolTipInfoEventArgs"/> instance containing the event data.</param>
        private void RaiseToolTipInfoRequestEvent(ToolTipInfoEventArgs eventArgs)
        {
            // The handler list is copied to a local first, so a handler removed on another thread
            // cannot make it null between the check and the call.
            EventHandler<ToolTipInfoEventArgs> eventHandler = ToolTipInfoRequestEventHandlers;
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="ILinkClick.LinkClicked" /> event.
        /// </summary>
        /// <param name="eventArgs">An <see cref="LinkClickedEventArgs" /> that contains the event data.</param>
        private void RaiseLinkClickedEvent(LinkClickedEventArgs eventArgs)
        {
            // Same copy-then-invoke pattern as RaiseToolTipInfoRequestEvent.
            EventHandler<LinkClickedEventArgs> eventHandler = LinkClickedEventHandlers;
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Occurs when the custom tool tip info is requested.
        /// </summary>
        /// <param name="sender">The specified sender.</param>
        /// <param name="e"><see cref="ToolTipInfoEventArgs"/>.</param>
        private void ToolTipInfo_ToolTipInfoRequest(object sender, ToolTipInfoEventArgs e)
        {
            // Stop Timer.
            m_ToolTipTimer.Stop();

            // Get mouse position and pass it to the tool tip.
            Point mousePosition = MousePosition;
            // The tooltip point is given in screen coordinates, while the row lookup needs client
            // coordinates.
            Point controlSpecificMousePosition = PointToClient(mousePosition);
            m_ToolTipInfo.ToolTipPoint = mousePosition;

            int index = IndexFromPoint(controlSpecificMousePosition);
            if (index != -1)
            {
                // A row whose breakpoint has no information gets a fixed text for its enabled or
                // disabled state and no cascaded tip. A row with information raises this control's
                // ToolTipInfoRequest with that text and a help topic built from the help file and
                // id. It then takes whatever text and formatted tip the handlers leave in the
                // event arguments. Only a pointer over no row cancels the tooltip.
                IBreakpointListItem breakpointListItemStruct = Items[index] as IBreakpointListItem;
                if (breakpointListItemStruct != null)
                {
                    if (breakpointListItemStruct.Breakpoint.Information == null)
                    {
                        string tooltipKey = "DisabledBreakpointTooltipText";
                        if (breakpointListItemStruct.Breakpoint.State == PLDebug.BreakPointState.Enabled)
                        {
                            tooltipKey = "EnabledBreakpointTooltipText";
                        }
                        MultiLanguageString tooltip = new MultiLanguageString(tooltipKey, typeof(BreakpointView));
                        m_ToolTipInfo.ToolTipStandardText = tooltip;
                        m_ToolTipInfo.CascadedTipInfo = null;
                    }
                    else
                    {
                        // Example: help file "bp" and id "12" give the topic "oh-hlp:bp/12".
                        string helpTopic = String.Format("oh-hlp:{0}/{1}",
                            breakpointListItemStruct.Breakpoint.Information.HelpFile,
                            breakpointListItemStruct.Breakpoint.Information.HelpId);
                        ToolTipInfoEventArgs eventArgsTip = new ToolTipInfoEventArgs(ToolTipReason.MouseHover,
                            breakpointListItemStruct.Breakpoint.Information.Text,
                            helpTopic);
                        RaiseToolTipInfoRequestEvent(eventArgsTip);
                        m_ToolTipInfo.ToolTipStandardText = eventArgsTip.ToolTipText;
                        m_ToolTipInfo.CascadedTipInfo = eventArgsTip.FixedFormattedTipInfo;
                    }
                    return;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Occurs when a link is clicked in the tool tip.
        /// </summary>
        /// <param name="sender">The specified sender.</param>
        /// <param name="e"><see cref="LinkClickedEventArgs"/>.</param>
        void ToolTipInfo_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Passes link clicks from the tooltip on to handlers of this control's own LinkClicked
            // event.
            RaiseLinkClickedEvent(e);
        }

        #endregion
    }
}
