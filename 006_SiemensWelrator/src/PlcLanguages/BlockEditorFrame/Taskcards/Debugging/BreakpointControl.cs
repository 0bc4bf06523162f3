/*
 * Displays the breakpoints of a breakpoint service as a list under an "enable output in run" check
 * box, or shows a read-only message in the list's place when breakpoints are unavailable. The
 * constructor subscribes to the service's created, changed, removing and state events, and each
 * handler updates the list items, re-sorts them from the service's sorted list and raises
 * BreakpointControlChangedEvent. Actualize is the single place that decides check box state and
 * whether the list or the text box is visible. Protected virtual hooks and accessors let
 * subclasses swap the list control and react to updates. A custom item renderer draws the "Actual"
 * item in bold.
 */
#region Using-Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Considerations;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Modules.HaltLocation;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Modules.ConnectionPluginInterface;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;

using UserControl = Siemens.Automation.UI.Controls.UserControl;
using TextBox = Siemens.Automation.UI.Controls.TextBox;
using CheckBox = Siemens.Automation.UI.Controls.CheckBox;
using ListBox = System.Windows.Forms.ListBox;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
	/// <summary>
	/// Shows the breakpoint list.
	/// </summary>
	public class BreakpointControl : UserControl
	{
		#region Constructor

		/// <summary>
		/// Initializes a new BreakpointControl object.
		/// </summary>
		public BreakpointControl(BreakpointLogic breakpointLogic,  NameProvider nameProvider, IMenuService menuService, Siemens.Automation.CommonServices.ICommandProcessor commandProcessor)
		{
			// The service is read before InitializeComponent because InitializeComponent ends with
			// Actualize, which needs both m_BreakpointLogic and m_BreakpointService. A null
			// service is allowed: no events are hooked, and Actualize just disables the check box.
			if(breakpointLogic == null) throw new ArgumentNullException("breakpointLogic");
			m_BreakpointLogic = breakpointLogic;
			m_BreakpointService = breakpointLogic.BreakpointService;

			if(m_BreakpointService != null)
			{
				m_BreakpointService.BreakpointsCreatedEvent += BreakpointControl_BreakpointsCreatedEvent;
				m_BreakpointService.BreakpointsChangedEvent += BreakpointControl_BreakpointsChangedEvent;
				m_BreakpointService.BreakpointsRemovingEvent += BreakpointControl_BreakpointsRemovingEvent;
				m_BreakpointService.BreakpointServiceStateChanged += BreakpointControl_BreakpointServiceStateChanged;
			}
			InitializeComponent();

			BackColor = Color.White;
			m_BreakpointList.NameProvider = nameProvider;
			m_BreakpointList.MenuService = menuService;
			m_BreakpointList.CommandProcessor = commandProcessor;
			m_BreakpointList.ItemRenderer = new BreakpointListBoxItemRenderer();

			// Prevent from dragging into the control
			m_BreakpointList.AllowDrop = false;

			// Make sure that the right click context menu is enabled
			m_BreakpointList.DisplayContextMenu = true;
			// Order comes only from SortItems with the service's SortedBreakPointList, so the list
			// box must not re-sort items on its own.
			m_BreakpointList.Sorted = false;
			m_BreakpointList.SelectedValueChanged += BreakpointListSelectedValueChanged;

			Name = "BreakpointToolbarControl";

			InitializeBreakpointList();
		}

		#endregion


		#region Public method

		public IBreakpointListItem[] BreakpointList
		{
			get
			{
				return m_BreakpointList.BreakpointList;
			}
		}

		/// <summary>
		/// Builds a new array on every call and keeps only entries that are breakpoint items; with
		/// nothing selected it returns an empty array.
		/// </summary>
		public IBreakpointListItem[] SelectedBreakpoints
		{
			get
			{
				List<IBreakpointListItem> result = new List<IBreakpointListItem>();
				foreach( var item in m_BreakpointList.SelectedItems )
					if( item is IBreakpointListItem )
						result.Add( item as IBreakpointListItem );

				return result.ToArray();
			}
		}

		/// <summary>
		/// With additional false the old selection is cleared first, so exactly this breakpoint
		/// ends up selected; with true it is added to the current selection.
		/// </summary>
		public void SelectBreakpoint(IBreakpointListItem breakpoint, bool additional)
		{
			if(!additional)
			{
				m_BreakpointList.ClearSelected();
			}
			m_BreakpointList.SelectItem(breakpoint);

			OnBreakpointControlChanged(EventArgs.Empty);
		}

        /// <summary>
        /// Selects next (logically) breakpoint in the control breakpoint list. The control should have one breakpoint selected and his neighbour selected.
        /// In all other cases no selection is made.
        /// </summary>
		public void SelectNextBreakpoint()
		{
			// Does nothing unless exactly one breakpoint is selected. The next index wraps around:
			// with three items and index 2 selected, (2 + 1) % 3 = 0 selects the first.
			if (SelectedBreakpoints.Length == 1)
			{
				IBreakpointListItem currentBP = SelectedBreakpoints[0];								
				int currentBpListIndex = 0;
				m_BreakpointList.DeselectItem(currentBP);
				foreach(IBreakpointListItem t in BreakpointList)
				{
					if (t == currentBP)
						break;
					currentBpListIndex++;
				}
				m_BreakpointList.SelectItem(BreakpointList[(currentBpListIndex + 1) % BreakpointList.Length]);				
				m_BreakpointList.PerformLayout();
				OnBreakpointControlChanged(EventArgs.Empty);				
			}
		}

		/// <summary>
		/// Returns null when haltAddress is null or no list item matches it; only a matched item
		/// triggers a repaint and the OnBreakpointControlUpdated hook.
		/// </summary>
		public IBreakpointListItem UpdateItem(IHaltAddress haltAddress)
		{
			IBreakpointListItem result = null;

			if(haltAddress != null)
			{
				result = m_BreakpointList.InvalidateBreakpoint(haltAddress);
				if(result != null)
				{
					m_BreakpointList.Update();
					OnBreakpointControlUpdated(result);
				}
			}
			return result;
		}

		public void Actualize()
		{
			// Without a service (also after Dispose) the check box is disabled and the visibility
			// of the list and text box is left unchanged.
			if(m_BreakpointService == null || m_BreakpointLogic == null)
			{
				m_EnableOutputInRun.Enabled = false;
				return;
			}

			var settingsService = m_BreakpointLogic.SettingsService;
			// The setting must both exist and be true; a missing key counts as false, so the check
			// box then stays disabled.
			var showEnableOutputInRunSetting = settingsService.SettingExists(ENABLE_ENABLE_OUTPUT_IN_RUN) && settingsService.GetValue<bool>(ENABLE_ENABLE_OUTPUT_IN_RUN);

			// All three conditions are required, e.g. a halted CPU with the setting off still
			// leaves the check box disabled, while Checked still mirrors the service's
			// EnableOutput.
			m_EnableOutputInRun.Enabled = m_BreakpointService.IsBreakpointFunctionalityAvailable && m_BreakpointLogic.IsHalted && showEnableOutputInRunSetting;
			m_EnableOutputInRun.Checked = (m_BreakpointService.EnableOutput == EnableOutput.ENABLE);

			// When breakpoints are unavailable the list is replaced by one of three messages: "not
			// supported" in the Runtime_Normal state, "no breakpoint support" in other states, or
			// "external program status" when breakpoints are supported but currently unavailable.
			if(!m_BreakpointService.IsBreakpointFunctionalityAvailable)
			{
				HideBreakpointList();

				if(!m_BreakpointService.IsBreakpointSupported)
				{
					if(m_BreakpointService.BreakpointServiceState == BreakpointServiceState.Runtime_Normal)
					{
						m_TextBox.MultiLanguageText = GetStringFromResource(c_NoOnlineModificationId);
					}
					else
					{
						m_TextBox.MultiLanguageText = GetStringFromResource(c_NoBreakpointSupportId);
					}
				}
				else
				{
					m_TextBox.MultiLanguageText = GetStringFromResource(c_ExternalProgramStatusRunning);
				}
				ShowTextBox();
			}
			else
			{
				ShowBreakpointList();
				HideTextBox();

				m_BreakpointList.Refresh();
			}
			OnBreakpointControlActualized(EventArgs.Empty);
		}

		#endregion

		#region Overrides

		#region Dispose pattern and OnPaintBackground


		/// <summary>
		/// Unhooks the four service events so the service no longer calls into a disposed control.
		/// Clearing the field makes the check box handler return early and makes Actualize take its
		/// no-service path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && m_BreakpointService != null)
			{
				m_BreakpointService.BreakpointsCreatedEvent -= BreakpointControl_BreakpointsCreatedEvent;
				m_BreakpointService.BreakpointsChangedEvent -= BreakpointControl_BreakpointsChangedEvent;
				m_BreakpointService.BreakpointsRemovingEvent -= BreakpointControl_BreakpointsRemovingEvent;
				m_BreakpointService.BreakpointServiceStateChanged -= BreakpointControl_BreakpointServiceStateChanged;
				m_BreakpointService = null;
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Paints the control.
		/// </summary>
		/// <param name="e">PaintEventArgs object.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The top c_ComponentHeight (28) pixels are filled with m_LineColor, giving a band
			// behind the 21-pixel check box row.
			base.OnPaintBackground (e);

			using( Brush brush = new SolidBrush(m_LineColor) )
			{
				Rectangle part = base.ClientRectangle;
				part.Height = c_ComponentHeight;
				e.Graphics.FillRectangle(brush, part);
			}
		}

		#endregion

		#region Create BreakpointListControl

		/// <summary>
		/// Called from InitializeComponent, so an override runs before the derived constructor body
		/// and must not rely on derived fields.
		/// </summary>
		protected virtual BreakpointListControl CreateBreakpointListControl() { return new BreakpointListControl(); }

		#endregion
		#region Show/Hide-Controls

		protected virtual void HideBreakpointList()
		{
			m_BreakpointList.Hide();
		}

		protected virtual void ShowBreakpointList()
		{
			m_BreakpointList.Show();
		}

		protected virtual void HideTextBox()
		{
			m_TextBox.Visible = false;
		}

		protected virtual void ShowTextBox()
		{
			m_TextBox.Visible = true;
		}

		#endregion

		#region Field access

		protected BreakpointListControl BreakpointListControl
		{
			get{ return m_BreakpointList; }
		}

		protected TextBox TextBox
		{
			get{ return m_TextBox; }
		}

		protected CheckBox EnableOutputInRun
		{
			get{ return m_EnableOutputInRun; }
		}

		#endregion

		#region Events

		public event EventHandler BreakpointControlChangedEvent;

		#endregion


		/// <summary>
		/// Called at the end of every Actualize, after visibility and check box state have been
		/// set.
		/// </summary>
		protected virtual void OnBreakpointControlActualized(EventArgs e)
		{ DoNothing(); }

		protected virtual void OnBreakpointControlUpdated(IBreakpointListItem item)
		{ DoNothing(); }

		/// <summary>
		/// Receives every item invalidated by one change event, and is called before Actualize and
		/// before the change event fires.
		/// </summary>
		protected virtual void OnBreakpointControlUpdated(List<IBreakpointListItem> invalidatedItems)
		{ DoNothing(); }

		#endregion
		#region Private methods - BreakpointList

		/// <summary>
		/// Uses |= rather than || so every breakpoint is still added after the first success; the
		/// list is sorted once, and only if at least one item was added.
		/// </summary>
		private void InitializeBreakpointList()
		{
			if(m_BreakpointService != null)
			{
				bool listIsUpdated = false;
				foreach(IBreakPoint breakpoint in m_BreakpointService.BreakPointList)
				{
					listIsUpdated |= AddBreakpointToList(breakpoint);
				}
				if(listIsUpdated) m_BreakpointList.SortItems( m_BreakpointService.SortedBreakPointList );
			}
		}

		private bool AddBreakpointToList(IBreakPoint breakpoint)
		{
			if(m_BreakpointService == null) return false;

			// A null result from AddItem counts as not added, so that breakpoint neither gets the
			// line color nor causes a re-sort.
			IBreakpointListItem item = m_BreakpointList.AddItem(m_BreakpointService, breakpoint);
			if (item != null)
			{
				item.LineColor = m_LineColor;
				return true;
			}

			return false;
		}

		private bool RemoveBreakpointFromList(IBreakPoint breakpoint)
		{
			return m_BreakpointList.RemoveItem(breakpoint);
		}

		#endregion

		#region Implementation

		private void BreakpointControl_BreakpointsRemovingEvent(IBreakPoint[] breakpoints)
		{
			if(breakpoints != null)
			{
				bool listIsUpdated = false;
				foreach(IBreakPoint breakpoint in breakpoints)
				{
					listIsUpdated |= RemoveBreakpointFromList(breakpoint);
				}
				// The change event is raised only if at least one breakpoint was actually found
				// and removed from the list.
				if(listIsUpdated) OnBreakpointControlChanged(EventArgs.Empty);
			}
		}

		private void BreakpointControl_BreakpointsChangedEvent(IBreakPoint[] breakpoints, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ChangeType changeType)
		{
			if(breakpoints != null)
			{
				bool listIsUpdated = false;
				List<IBreakpointListItem> invalidatedItems = new List<IBreakpointListItem>();

				foreach(IBreakPoint breakpoint in breakpoints)
				{
					IBreakpointListItem item = m_BreakpointList.InvalidateBreakpoint(breakpoint);
					if(item != null)
					{
						listIsUpdated = true;
						invalidatedItems.Add(item);
					}
				}
				if (listIsUpdated)
				{
					// Items are re-sorted only for PLCChanged changes; other change types keep the
					// current order and only repaint the affected items.
					if (changeType == Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ChangeType.PLCChanged)
					{
						m_BreakpointList.SortItems(m_BreakpointService.SortedBreakPointList);
					}
					m_BreakpointList.Update();

					OnBreakpointControlUpdated(invalidatedItems);
					// Actualize runs here because a change may alter breakpoint availability, and
					// so whether the list or a message should be shown.
					Actualize();

					OnBreakpointControlChanged(EventArgs.Empty);
				}
			}
		}

		private void BreakpointControl_BreakpointsCreatedEvent(IBreakPoint[] breakpoints)
		{
			if(breakpoints != null)
			{
				bool listIsUpdated = false;

				foreach(IBreakPoint breakpoint in breakpoints)
				{
					listIsUpdated |= AddBreakpointToList(breakpoint);
				}
				if(listIsUpdated)
				{
					// New items are reordered to the service's sorted list before listeners are
					// notified, so they see the final order.
					m_BreakpointList.SortItems( m_BreakpointService.SortedBreakPointList );
					OnBreakpointControlChanged(EventArgs.Empty);
				}
			}
		}

		private void BreakpointControl_BreakpointServiceStateChanged(object sender, EventArgs e)
		{
			Actualize();
		}

		private void OnBreakpointControlChanged(EventArgs e)
		{
			if(BreakpointControlChangedEvent != null)
			{
				BreakpointControlChangedEvent(this, e);
			}
		}

		private void BreakpointListSelectedValueChanged(object sender, EventArgs e)
		{
			OnBreakpointControlChanged(EventArgs.Empty);
		}

		private void EnableOutputInRun_CheckedChanged(object sender, EventArgs e)
		{
			if(m_BreakpointService == null) return;

			// Writes the check box state back to the service, then Actualize reads EnableOutput
			// from the service again to set Checked and Enabled.
			m_BreakpointService.EnableOutput = (m_EnableOutputInRun.Checked) ? EnableOutput.ENABLE : EnableOutput.DISABLE;

			// Actualize the control
			Actualize();
		}

		private MultiLanguageString GetStringFromResource(string name)
		{
			// Resource names are resolved relative to the BreakpointView type, not to this
			// control.
			return new MultiLanguageString(name, typeof(BreakpointView));
		}

		#endregion

		#region Windows Forms Designer generated code
		/// <summary>
		/// Layout for the 150 x 168 design size: the check box sits at x = 5 and is 145 wide and 21
		/// high; m_Dummy fills the 5-pixel gap to its left. The list starts at y = 21 and is the
		/// scaled client height minus 25 (21 + 4). The text box takes the list's exact bounds and
		/// starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			m_TextBox = new TextBox();
			m_EnableOutputInRun = new CheckBox();
			m_Dummy = new Control();
			m_BreakpointList = CreateBreakpointListControl();

			SuspendLayout();

			this.ApplyAutoScaleDimension();
			this.ApplyAutoScaleMode();
			ToolTipInfo toolTipInfo = new ToolTipInfo("", (Siemens.Automation.Basics.FormattedText.Model.TipInfo)null);
			toolTipInfo.SetToolTip(this);
			this.BackColor = Color.White;
			this.Name = "BreakpointControl";
			this.Size = new System.Drawing.Size(150, 168);

			m_EnableOutputInRun.Location = new System.Drawing.Point(5, 0);
			m_EnableOutputInRun.Name = "m_EnableOutputInRun";
			m_EnableOutputInRun.Size = new System.Drawing.Size(ClientSize.Width - m_EnableOutputInRun.Location.X, 21);
			m_EnableOutputInRun.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			m_EnableOutputInRun.MultiLanguageText = new MultiLanguageString("EnableOutputInRunCheckBoxText", typeof(BreakpointView));
			m_EnableOutputInRun.CheckedChanged += EnableOutputInRun_CheckedChanged;
			m_EnableOutputInRun.AutoEllipsis = true;
			this.Controls.Add(m_EnableOutputInRun);

			m_Dummy.Location = new System.Drawing.Point(0, 0);
			m_Dummy.Size = new System.Drawing.Size(5, m_EnableOutputInRun.Bottom);
			m_Dummy.Anchor = (AnchorStyles.Left | AnchorStyles.Top);
			Controls.Add( m_Dummy );

			m_BreakpointList.Location = new System.Drawing.Point(0, m_EnableOutputInRun.Height);
			m_BreakpointList.Size = new System.Drawing.Size(this.ClientSize.Width.GetScaledValue(), this.ClientSize.Height.GetScaledValue() - (m_EnableOutputInRun.Height + 4));
			m_BreakpointList.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom);
			this.Controls.Add(m_BreakpointList);

			m_TextBox.Location = m_BreakpointList.Location;
			m_TextBox.Size = m_BreakpointList.Size;
			m_TextBox.Anchor = m_BreakpointList.Anchor;
			m_TextBox.ReadOnly = true;
			m_TextBox.Multiline = true;
			this.Controls.Add(m_TextBox);
			m_TextBox.Hide();

			Actualize();

			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Serves as the body of the empty virtual hooks.
		/// </summary>
		private void DoNothing() { } // to avoid warnings with virtual empty methods


		/// <summary>
		/// Height of the painted top band in OnPaintBackground.
		/// </summary>
		private const int c_ComponentHeight = 28;
		private const string c_WarningIconID = "ICO_PE_InfoDecisionCritical";
		private const string c_NoBreakpointSupportId = "NoBreakpointSupport";
		private const string c_NoOnlineModificationId = "NoBreakpointOnlineModification";
		private const string c_ProgramStatusRunning = "ProgramStatusMode";
		private const string c_ExternalProgramStatusRunning = "ExternalProgramStatusMode";
		/// <summary>
		/// Settings key checked in Actualize; the check box can only be enabled when it exists and
		/// is true.
		/// </summary>
		private const string ENABLE_ENABLE_OUTPUT_IN_RUN = "Simatic/Lang/IecplPlugin/EnableOutputInRun.enabled";
		private TextBox				m_TextBox;
		private CheckBox			m_EnableOutputInRun;
		private BreakpointListControl		m_BreakpointList;
		/// <summary>
		/// Used both for the top band and as every added item's LineColor.
		/// </summary>
		private Color				m_LineColor = Color.FromArgb(230,230,240);
		private BreakpointLogic		m_BreakpointLogic;

		private IBreakpointService	m_BreakpointService;

		private Control				m_Dummy;
	}

	internal class BreakpointListBoxItemRenderer : DefaultListBoxItemRenderer
	{
		/// <summary>
		/// Returns an empty rectangle for indexes outside the item range, for example the -1 index
		/// WinForms passes when drawing an empty list.
		/// </summary>
		public Rectangle GetIconRectangle(ListBox listbox, ListBoxDrawItemHint hint, DrawItemEventArgs e)
		{
            if( e.Index >= 0 && e.Index < listbox.Items.Count )
            {
                object item = listbox.Items[e.Index];
                int fontHeightDeviation = base.CalculateFontHeightDeviationToDefaultFont( listbox, hint, e.Graphics, item );
				return base.CalculateImageRectangle(listbox, hint, e, this.ListBoxMeasurements, fontHeightDeviation);
			}
			return new Rectangle();
		}

		protected override void DrawText(ListBox listbox, ListBoxDrawItemHint hint, DrawItemEventArgs e, object item, Rectangle destinationRectangle)
		{
			Rectangle text = destinationRectangle;
			// Breakpoint items that are not textual get no text drawn by this method.
			if(item is IBreakpointListItem)
			{
				if(((IBreakpointListItem)item).IsTextualItem())
				{
					if (((IBreakpointListItem)item).Actual)
					{
						using ( StringFormat stringFormat = new StringFormat( StringFormat.GenericTypographic ) )
						{
							stringFormat.FormatFlags = StringFormatFlags.NoWrap;
							stringFormat.Trimming = StringTrimming.EllipsisCharacter;

							// Bold marks the item flagged as Actual. The Font created here is
							// disposed after drawing.
							using ( System.Drawing.Font boldFont = new System.Drawing.Font(listbox.Font, FontStyle.Bold) )
							{
								// The item flagged as Actual is drawn on one line in bold, and
								// text too long to fit is cut off with an ellipsis.
								DrawText(listbox, hint, e, item, destinationRectangle, boldFont, stringFormat);
							}
						}
					}
					else
					{
						base.DrawText(listbox, hint, e, item, text);
						return;
					}
				}
			}
			else
			{
				base.DrawText(listbox, hint, e, item, text);
			}
		}


		protected override Rectangle CalculateTextRectangle(Control control, ListBoxDrawItemHint hint, DrawItemEventArgs e, object item, IListBoxMeasurements listboxMeasurements, int fontHeightDeviation)
		{
			Rectangle rect = base.CalculateTextRectangle( control, hint, e, item, listboxMeasurements, fontHeightDeviation );

			if( item is IBreakpointListItem )
			{
				// Each breakpoint item can lay out its own child controls inside the base text
				// rectangle, and the rectangle it returns is used for the text.
				rect = ((IBreakpointListItem)item).PerformControlsLayout( rect );
			}

			return rect;
		}
	}
}
