using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Utils;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.Win32;
using System.Collections;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Internal;
using System.Linq;
using LinkClickedEventArgs = Siemens.Automation.UI.Controls.LinkClickedEventArgs;
using IContextMenu = Siemens.Automation.UI.Controls.IContextMenu;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
	/// <summary>
	/// Favourites Control for instructions.
	/// </summary>
	public class FavouritesControl : ImageListControl, IToolTipNotifications<ToolTipInfoEventArgs>, ILinkClick, ICommandTarget
	{
		#region Fields

		private Siemens.Automation.UI.Controls.ToolTipInfo m_ToolTipInfo = new Siemens.Automation.UI.Controls.ToolTipInfo();
		private TipInfoProvider m_TipInfoProvider = new TipInfoProvider();
		private readonly object m_thisLock = new object();
		private int m_IconIndexChange = -1;                                    // Remember last index to achieve improved performance

		#endregion Fields

		/// <summary>
		/// The command processor property.
		/// </summary>
		private const string s_CommandProcessorName = "Siemens.Automation.CommonServices.CommandProcessor";

		/// <summary>
		/// The clipboard service.
		/// </summary>
		private const string s_ClipboardServiceName = "Siemens.Automation.CommonServices.ClipboardService.Clipboard";

		/// <summary>
		/// Command to insert the selected instruction to the focused position.
		/// </summary>
		private const string s_CommandInsert = "IECPL.BlockEditorFrame.InsertInstruction";

		/// <summary>
		/// Command to remove the selected instruction from the favourites.
		/// </summary>
		/// <remarks>
		/// This command has the same functionality as <see cref="s_CommandDelete"/>.
		/// </remarks>
		private const string s_CommandRemove = "IECPL.BlockEditorFrame.RemoveInstruction";

		/// <summary>
		/// Command to insert an instruction in the clipboard to the favourites.
		/// </summary>
		private const string s_CommandPaste = "Common.Paste";

		/// <summary>
		/// Command to remove the selected instruction from the favourites.
		/// </summary>
		/// <remarks>
		/// This command has the same functionality as <see cref="s_CommandRemove"/>.
		/// </remarks>
		private const string s_CommandDelete = "Common.Delete";

		/// <summary>
		/// Command to enable or disable displaying the favourites of the editor.
		/// </summary>
		private const string s_CommandShowInEditor = "IECPL.BlockEditorFrame.FavouritesInEditor";

		/// <summary>
		/// The currently working WorkingContext.
		/// </summary>
		private IWorkingContext m_WorkingContext;

		/// <summary>
		/// The view frame.
		/// </summary>
		private IViewFrame m_ViewFrame;

		/// <summary>
		/// The leading element which is currently dragged over this control.
		/// </summary>
		private IGuiElementNode m_DropElement;

		/// <summary>
		/// The block editor control base.
		/// </summary>
		private IBlockEditorControlBase m_BlockEditorControlBase;

		/// <summary>
		/// The command processor.
		/// </summary>
		private ICommandProcessor m_CommandProcessor;

		/// <summary>
		/// The clipboard service.
		/// </summary>
		private IClipboardService m_ClipboardService;

		/// <summary>
		/// Flag which expresses how this <see cref="FavouritesControl"/> is used.
		/// It is either displayed as toolbar or in the task card.
		/// </summary>
		private bool m_ToolbarMode;

		/// <summary>
		/// The favourites manager.
		/// </summary>
		private FavouritesManager m_FavouritesManager;

		/// <summary>
		/// The instruction explorer which is used to filter the content.
		/// </summary>
		private IInstructionService m_InstructionService;

		/// <summary>
		/// Current active region.
		/// </summary>
		private object m_ActiveRegion;

		/// <summary>
		/// A list of all instructions of the current set by index.
		/// </summary>
		private SortedList<int, IGuiElementNode> m_InstructionSet;

		/// <summary>
		/// Gets or sets the <see cref="IWorkingContext"/> corresponding to this control.
		/// </summary>
		public IWorkingContext WorkingContext
		{
			get
			{
				return m_WorkingContext;
			}
			set
			{
				if (value == null)
				{
					// A null context is rejected, because the services are loaded from it straight
					// away.
					throw new ArgumentNullException(@"value");
				}

				// Store the context.
				m_WorkingContext = value;

				// Retrieve the command processor and clipboard service, as they exist within a context.
				m_CommandProcessor = (ICommandProcessor)m_WorkingContext.DlcManager.Load(s_CommandProcessorName, true);
				// Both services are loaded from the context's DLC manager, so they change whenever
				// a different context is assigned.
				m_ClipboardService = (IClipboardService)m_WorkingContext.DlcManager.Load(s_ClipboardServiceName, true);

				UnsafeNativeMethods.SendMessage(this.Handle, UnsafeNativeMethods.WindowsMessages.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, 0x240024);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this control is used as a toolbar.
		/// </summary>
		public bool ToolbarMode
		{
			get
			{
				return m_ToolbarMode;
			}

			set
			{
				// Toolbar mode is a flag only. Changing it does not trigger any update.
				if (m_ToolbarMode != value)
				{
					m_ToolbarMode = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the view frame.
		/// </summary>
		public IViewFrame ViewFrame
		{
			get
			{
				return m_ViewFrame;
			}

			set
			{
				m_ViewFrame = value;
			}
		}

		/// <summary>
		/// Gets the block editor control base.
		/// </summary>
		public IBlockEditorControlBase BlockEditorControlBase
		{
			get
			{
				// The first block editor view found is cached. Later calls reuse it, even if the
				// frame changes.
				if (m_BlockEditorControlBase != null)
				{
					return m_BlockEditorControlBase;
				}

				if (m_ViewFrame != null)
				{
					var editorPageFrame = m_ViewFrame.GetService(typeof(IEditorPageFrame)) as IEditorPageFrame;

					if (editorPageFrame != null)
					{
						var views = editorPageFrame.GetChildFramesRecursive<IViewFrame>().Select(viewFrame => viewFrame.View).ToArray();
						// Only the first view that implements IBlockEditorControlBase is taken.
						foreach (var blockEditorControlBase in views.OfType<IBlockEditorControlBase>())
						{
							m_BlockEditorControlBase = blockEditorControlBase;
							break;
						}
					}
				}

				return m_BlockEditorControlBase;
			}
		}

		private EditorMode EditorMode
		{
			get
			{
				// This requires an editor to be reachable, either passed to the constructor or
				// found through the view frame.
				return this.BlockEditorControlBase.BlockEditorLogicBase.EditorMode;
			}
		}

		#region IInstructionFilterable Members

		/// <summary>
		/// Gets or sets the instruction explorer.
		/// </summary>
		public IInstructionService InstructionService
		{
			get
			{
				return m_InstructionService;
			}

			set
			{
				if (m_InstructionService != null)
				{
					m_InstructionService.InstructionFilterChanged -= InstructionService_InstructionFilterChanged;
				}

				m_InstructionService = value;

				if (m_InstructionService != null)
				{
					m_InstructionService.InstructionFilterChanged += InstructionService_InstructionFilterChanged;
					if (m_InstructionService.InstructionFilter != null)
					{
						// If the new service already has a filter, the strip is loaded immediately
						// rather than waiting for the next filter change.
						InstructionService_InstructionFilterChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		#endregion IInstructionFilterable Members

		#region Property FavouritesManager

		/// <summary>
		/// Gets or sets the favourites manager.
		/// </summary>
		public FavouritesManager FavouritesManager
		{
			get
			{
				return m_FavouritesManager;
			}

			set
			{
				if (m_FavouritesManager != null)
				{
					m_FavouritesManager.ShowFavouritesInEditorChanged -= FavouritesManager_ShowFavouritesInEditorChanged;

					// The strip is rebuilt each time the manager changes. After the old manager is
					// detached, the rebuild finds no manager and clears the icons.
					UpdateImageList();
				}

				m_FavouritesManager = value;

				if (m_FavouritesManager != null)
				{
					m_FavouritesManager.ShowFavouritesInEditorChanged += FavouritesManager_ShowFavouritesInEditorChanged;

					UpdateImageList();
				}
			}
		}

		#endregion Property FavouritesManager

		/// <summary>
		/// Gets the name of the set from the filter of the instruction explorer.
		/// </summary>
		/// <returns>The name of the set for favourites.</returns>
		private string FavouritesSetName
		{
			get
			{
				if (m_InstructionService != null && m_InstructionService.InstructionFilter != null)
				{
					return m_InstructionService.InstructionFilter.Signature;
				}

				// An empty name means no set is selected. The strip then shows nothing, and both
				// drop and paste are refused.
				return string.Empty;
			}
		}

		// Constructor


		/// <summary>
		/// Initializes a new instance of the <see cref="FavouritesControl"/> class.
		/// </summary>
		public FavouritesControl()
		{
			// Do not replace this name, as this name is used for accessibility
			Name = "FavouriteInstructions";
			AccessibleName = "FavouriteInstructions";

			InitializeComponent();

			this.AllowDrop = true;
			BackColor = IECPLColors.FavouritesBackground;
			SetStyle(ControlStyles.Selectable, false);

			Spacing = 5;

			UnsafeNativeMethods.SendMessage(this.Handle, UnsafeNativeMethods.WindowsMessages.LVM_SETEXTENDEDLISTVIEWSTYLE, 0, 0x240024);
			// This handler is attached to a static event in the constructor and must be detached
			// in Dispose. Otherwise the manager keeps disposed controls alive.
			FavouritesManager.FavouritesChanged += FavouritesManager_InstructionSetChanged;

			// Register the list views tool tip info.
			m_ToolTipInfo.AutoConnect(this);
			m_ToolTipInfo.ToolTipInfoRequest += new EventHandler<ToolTipInfoEventArgs>(this.ToolTipInfoRequestHandler);
			m_ToolTipInfo.LinkClicked += new EventHandler<LinkClickedEventArgs>(this.LinkClickedHandler);
			m_TipInfoProvider.Register((IToolTipNotifications<ToolTipInfoEventArgs>)this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FavouritesControl"/> class.
		/// </summary>
		/// <param name="blockEditorControlBase">The block editor control base.</param>
		public FavouritesControl(IBlockEditorControlBase blockEditorControlBase)
			: this()
		{
			m_BlockEditorControlBase = blockEditorControlBase;
		}

		#region IToolTipNotifications<ToolTipInfoEventArgs> Members

		/// <summary>
		/// Occurs when an tool tip info is requested.
		/// </summary>
		private event EventHandler<ToolTipInfoEventArgs> m_ToolTipInfoRequestEventHandlers;

		#endregion IToolTipNotifications<ToolTipInfoEventArgs> Members

		#region ILinkClick Members

		/// <summary>
		/// Occurs when a tool tip link has been clicked.
		/// </summary>
		private event EventHandler<LinkClickedEventArgs> m_LinkClickedEventHandlers;

		#endregion ILinkClick Members

		/// <summary>
		/// Handler for the <see cref="ToolTipInfo.ToolTipInfoRequest"/> event.
		/// </summary>
		/// <param name="sender">The <see cref="ToolTipInfo"/> object containing the information about the requested item.</param>
		/// <param name="e">A <see cref="ToolTipInfoEventArgs"/> that contains the event data.</param>
		public void ToolTipInfoRequestHandler(object sender, ToolTipInfoEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(@"e");
			}

			// The tooltip stays cancelled unless an icon under the mouse maps to an element and
			// the reason is Show.
			e.Cancel = true;

			/* Find the index of the item at the mouse position
			 * The index can be retrieved by calling ListView.HitTest(Point).
			 * The Information about the item and the subitem can be retrieved by
			 * using the ListViewHitTestInfo object returned from HitTest
			 */
			Point pointToClient = Control.MousePosition;
			int index = IndexFromPosition(PointToClient(pointToClient));

			if (index < 0)
			{
				return;
			}

			IGuiElementNode ge = null;
			string tag = (string)TagFromIndex(index);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					ge = confPair.Value;
					break;
				}
			}

			if (ge == null)
			{
				return;
			}

			var toolTip = ge.GetToolTip();
			string toolTipString = string.Empty;

			if (toolTip != null)
			{
				toolTipString = toolTip.ToString();
			}

			var helpRef = new ExtendedHelpTopicReference(ge.HelpFile, ge.HelpId, toolTipString);
			string helpId = string.Format("oh-hlp:{0}/{1}", ge.HelpFile, ge.HelpId);

			// A tooltip for an element is shown only for Show. OpenHelpTopic opens the oh-hlp link
			// built from the help file and help id. Any other reason leaves the tooltip cancelled.
			switch (e.Reason)
			{
				case ToolTipReason.Show:
					{
						e.Cancel = false;

						var toolTipInfo = new ToolTipInfo();
						var regionEventArgs = new AreaToolTipInfoEventArgs(m_ActiveRegion, e.Reason)
						{
							// if area is invalid for some reason set it to null to trigger the default handling for the display
							AreaObject = m_ActiveRegion,
						};

						// The text and help id are taken from the element only while an icon
						// region is active. Without one, the tooltip gets empty values.
						if (regionEventArgs.AreaObject != null)
						{
							/*
                             * view unique area from sender
                             * Here you get a Region type. If the SimpleInterface should be implemented it need to change this.
                             */
#pragma warning disable CS0219
							var region = (Region)regionEventArgs.AreaObject;
#pragma warning restore CS0219

							if (toolTipString != null)
							{
								e.ToolTipText = toolTipString;
								toolTipInfo.ToolTipStandardText = toolTipString;
							}

							// Do it in same manner as processing of IHelpTopicReference
							if (helpRef.Tooltip != null)
							{
								regionEventArgs.HelpID = helpRef.Tooltip;
								toolTipInfo.HelpID = helpRef.Tooltip;

								// The next line is only necessary for backward compatibility
								if (-1 != helpRef.ContextId)
								{
									toolTipInfo.HelpID = helpId;
								}
							}
						}

						// May be overwritten by return value of event if any
						regionEventArgs.OriginalToolTipText = toolTipInfo.ToolTipStandardText;
						regionEventArgs.HelpID = toolTipInfo.HelpID;

						// raise notification event
						RaiseToolTipInfoRequestEvent(regionEventArgs);

						// If a subscriber supplied text, it replaces the element's own text and
						// help id completely.
						if (regionEventArgs.ToolTipText != null)
						{
							e.ToolTipText = regionEventArgs.ToolTipText;
							if (regionEventArgs.FixedFormattedTipInfo != null)
							{
								e.FixedFormattedTipInfo = regionEventArgs.FixedFormattedTipInfo;
							}
							return;
						}
						else
						{
							e.ToolTipText = toolTipInfo.ToolTipStandardText;
							e.HelpID = toolTipInfo.HelpID;
						}

						break;
					}
				case ToolTipReason.OpenHelpTopic:
					{
						using (var tipInfo = new TipInfoProvider())
						{
							tipInfo.ShowLinkFromHelpTopic(helpId);
						}
						break;
					}
			}
		}

		/// <summary>
		/// Handler for the <see cref="ToolTipInfo.LinkClicked"/> event.
		/// </summary>
		/// <param name="sender">The <see cref="ToolTipInfo"/> object containing the information about the clicked link.</param>
		/// <param name="e">A <see cref="LinkClickedEventArgs"/> that contains the event data.</param>
		public void LinkClickedHandler(object sender, LinkClickedEventArgs e)
		{
			RaiseLinkClickedEvent(e);
		}
		#region IToolTipNotifications<ToolTipInfoEventArgs> Members

		event EventHandler<ToolTipInfoEventArgs> IToolTipNotifications<ToolTipInfoEventArgs>.ToolTipInfoRequest
		{
			add
			{
				// Handlers are added under a lock, but they are raised without it.
				lock (m_thisLock)
				{
					m_ToolTipInfoRequestEventHandlers += value;
				}
			}

			remove
			{
				lock (m_thisLock)
				{
					m_ToolTipInfoRequestEventHandlers -= value;
				}
			}
		}

		#endregion IToolTipNotifications<ToolTipInfoEventArgs> Members

		#region ILinkClick Members

		event EventHandler<LinkClickedEventArgs> ILinkClick.LinkClicked
		{
			add
			{
				lock (m_thisLock)
				{
					m_LinkClickedEventHandlers += value;
				}
			}

			remove
			{
				lock (m_thisLock)
				{
					m_LinkClickedEventHandlers -= value;
				}
			}
		}

		#endregion ILinkClick Members

		/// <summary>
		/// Raises the event <see cref="ToolTipInfoRequest"/> for
		/// all registered clients in order of their last registration.
		/// </summary>
		/// <param name="eventArgs">A <see cref="ToolTipInfoEventArgs"/> indicating the event arguments for the event.</param>
		private void RaiseToolTipInfoRequestEvent(ToolTipInfoEventArgs eventArgs)
		{
			if (m_ToolTipInfoRequestEventHandlers != null)
			{
				m_ToolTipInfoRequestEventHandlers(this, eventArgs);
			}
		}

		/// <summary>
		/// Raises the event <see cref="LinkClicked"/> for all registered clients in
		/// order of their last registration.
		/// </summary>
		/// <param name="eventArgs">A <see cref="LinkClickedEventArgs"/> indicating the event arguments for the event.</param>
		private void RaiseLinkClickedEvent(LinkClickedEventArgs eventArgs)
		{
			if (m_LinkClickedEventHandlers != null)
			{
				m_LinkClickedEventHandlers(this, eventArgs);
			}
		}

		/// <summary>
		/// Handles the context menu calling.
		/// </summary>
		/// <param name="location">The location of the call.</param>
		protected void HandleContextMenu(Point location)
		{
			// The helper is initialised before the menu is built. The menu is shown only if it has
			// at least one entry.
			ContextMenuHelper.InitializeContextMenu();

			// prepare the arguments and the context menu
			var args = new ContextMenuEventArgs();
			args.Location = location;
			IContextMenu menu = CreateContextMenu();
			if (menu != null && menu.Count > 0)
			{
				args.PEControl = this;
				args.ContextMenu = menu;

				ContextMenuHelper.ShowContextMenu(args);
			}
		}

		/// <summary>
		/// To be called when there is a place where a macro can be logged.
		/// addMacro() should be called in the macro logger, where Executes
		/// is totally commited, e.g. in the process of executing a secondary command.
		/// </summary>
		/// <param name="command">The command to be macro.</param>
		/// <returns>The string which should be logged.</returns>
		public virtual string CreateMacro(ICommand command)
		{
			return string.Empty;
		}

		/// <summary>
		/// Executes the given command.
		/// </summary>
		/// <param name="command">The command to execute.</param>
		/// <returns>Result of execution <see cref="CommandResult"/>.</returns>
		public virtual CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(@"command");
			}

			var commandId = command.CommandID;

			switch (commandId)
			{
				case s_CommandInsert:
					SendInstructionToLanguageControl(FocusedIndex);
					break;

				case s_CommandShowInEditor:
					if (m_FavouritesManager != null)
					{
						m_FavouritesManager.ShowFavouritesInEditor = !m_FavouritesManager.ShowFavouritesInEditor;
					}
					break;

				case s_CommandPaste:
					if (m_FavouritesManager != null)
					{
						var dataObject = m_ClipboardService.GetClipboardData();
						var element = dataObject?.GetData(typeof(IGuiElementNode)) as IGuiElementNode;
						if (element == null)
						{
							// NotHandled is returned when the clipboard holds no IGuiElementNode,
							// so other command targets still get a chance at the paste.
							return CommandResults.NotHandled();
						}

						int index = IndexFromPosition(PointToClient(Control.MousePosition));
						// If the mouse is not over an icon, or the hit index is past the end of
						// the set, the pasted element is appended rather than inserted.
						if (index < 0 || index >= m_InstructionSet.Count)
						{
							m_FavouritesManager.AddInstruction(FavouritesSetName, element);
						}
						else
						{
							// The favourites set is a SortedList, so icons appear in ascending key
							// order and the n-th icon is looked up as the n-th key. Keys need not
							// be consecutive. For example, with keys 0, 2 and 5, pasting onto the
							// second icon inserts at key 2, not at 1.
							int instrIndex = m_InstructionSet.Keys[index];
							m_FavouritesManager.InsertInstruction(FavouritesSetName, instrIndex, element);
						}
					}
					break;

				case s_CommandRemove:
				case s_CommandDelete:
					if (FocusedIndex >= 0)
					{
						RemoveElementAt(FocusedIndex);
					}

					break;

				default:
					return CommandResults.NotHandled();
			}

			// Every recognised command reports Handled, even when it had nothing to do, for
			// example when no manager is assigned.
			return CommandResults.Handled(null);
		}

		/// <summary>
		/// Not used.
		/// </summary>
		/// <param name="command">Command for which information are wanted.</param>
		/// <param name="simpleDescription">Out: Simple one, can be displayed for example in a menu.</param>
		/// <param name="detailedDescription">Out: Detailed on: large purpose, fear effect, compare to other work...</param>
		/// <param name="tooltipText">Out: As for the case that <paramref name="simpleDescription"/> is too long or does not exist etc.</param>
		public virtual void GetDescription(
			ICommand command,
			out MultiLanguageString simpleDescription,
			out MultiLanguageString detailedDescription,
			out MultiLanguageString tooltipText)
		{
			simpleDescription = null;
			detailedDescription = null;
			tooltipText = null;
		}

		/// <summary>
		/// Gets the undo behavior for the command.
		/// </summary>
		/// <param name="command">Command for which information are wanted.</param>
		/// <returns>Resulting undo behavior.</returns>
		public virtual TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			// this command cannot be undone because the selection can be undone via the editor. And undo cannot be undone...
			return TargetUndoBehavior.CannotBeUndone;
		}

		/// <summary>
		/// A method that is being called from the CommandProcessor in order to collect
		/// all command targets in the system to give them a chance of processing the command.
		/// </summary>
		/// <param name="command">The command which has to be checked.</param>
		/// <returns>True - this control can process the given command, false - otherwise.</returns>
		public virtual bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(@"command");
			}

			var commandId = command.CommandID;

			if (commandId == s_CommandInsert
				|| commandId == s_CommandRemove
				|| commandId == s_CommandPaste
				|| commandId == s_CommandShowInEditor
				|| commandId == s_CommandDelete)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Updates the given command user interface.
		/// </summary>
		/// <param name="command">The command to update.</param>
		/// <param name="updateUI">Command UI update object to use to set the new UI state.</param>
		/// <returns>True - this control can process the given command, false - otherwise.</returns>
		public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException(@"command");
			}

			if (updateUI == null)
			{
				throw new ArgumentNullException(@"updateUI");
			}

			var commandId = command.CommandID;

			switch (commandId)
			{
				case s_CommandInsert:
					// Insert is disabled by default. Only the command processor may enable it,
					// through the element's own insert command for the editor.
					updateUI.Enabled = false;
					var element = this.GetSelectedElement();
					if (element != null)
					{
						var insertCmd = element.CreateInsertCommand(this.BlockEditorControlBase);
						m_CommandProcessor.UpdateUI(updateUI, insertCmd);
					}

					break;

				case s_CommandRemove:
				case s_CommandDelete:
					// Remove and Delete are enabled only while an icon has the focus.
					updateUI.Enabled = FocusedIndex >= 0;
					break;

				case s_CommandShowInEditor:
					updateUI.Enabled = m_FavouritesManager != null;
					updateUI.Checked = m_FavouritesManager != null ? m_FavouritesManager.ShowFavouritesInEditor : false;
					break;

				case s_CommandPaste:
					// In compare-target mode, paste is disabled, just as drag and drop are refused
					// in that mode.
					if (this.EditorMode == EditorMode.CompareTarget)
					{
						updateUI.Enabled = false;
						break;
					}

					var dataObject = m_ClipboardService.GetClipboardData();
					var element2 = dataObject?.GetData(typeof(IGuiElementNode)) as IGuiElementNode;
					if (element2 != null)
					{
						// Paste follows the same rules as a drop: the element must come from
						// "Basic Instructions" and a favourites set must be selected. Unlike a
						// drop, DefaultFavourite is not checked here.
						if (element2.FilterElement.TreeType != "Basic Instructions" ||
							string.IsNullOrEmpty(this.FavouritesSetName))
						{
							element2 = null;
						}
					}

					updateUI.Enabled = m_FavouritesManager != null && element2 != null;
					break;

				default:
					return false;
			}

			return true;
		}

		#region Overrides of Control

		/// <summary>
		/// Raises the System.Windows.Forms.Control.KeyUp event.
		/// </summary>
		/// <param name="e">A System.Windows.Forms.KeyEventArgs that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="e"/>-parameter is invalid.</exception>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(@"e");
			}

			switch (e.KeyCode)
			{
				case Keys.Return:           // insert instruction

					SendInstructionToLanguageControl(FocusedIndex);
					break;

				// Delete is consumed here so the base class does not act on it. Removal arrives
				// through the Common.Delete command instead.
				case Keys.Delete:           // handled by VC

					break;

				default:
					base.OnKeyUp(e);
					break;
			}
		}

		#endregion Overrides of Control

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Control"/> and
		/// its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// True to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Checked - free assigned instances.")]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				FavouritesManager.FavouritesChanged -= FavouritesManager_InstructionSetChanged;

				if (m_FavouritesManager != null)
				{
					m_FavouritesManager.ShowFavouritesInEditorChanged -= FavouritesManager_ShowFavouritesInEditorChanged;
					m_FavouritesManager = null;
				}

				if (m_InstructionService != null)
				{
					m_InstructionService.InstructionFilterChanged -= InstructionService_InstructionFilterChanged;
					m_InstructionService = null;
				}

				if (m_ToolTipInfo != null)
				{
					m_ToolTipInfo.ToolTipInfoRequest -= new EventHandler<ToolTipInfoEventArgs>(this.ToolTipInfoRequestHandler);
					m_ToolTipInfo.LinkClicked -= new EventHandler<LinkClickedEventArgs>(this.LinkClickedHandler);
					m_ToolTipInfo = null;
				}

				if (m_TipInfoProvider != null)
				{
					m_TipInfoProvider.Unregister((IToolTipNotifications<ToolTipInfoEventArgs>)this);
					m_TipInfoProvider.Dispose();
					m_TipInfoProvider = null;
				}

				m_BlockEditorControlBase = null;
				m_ClipboardService = null;
				m_CommandProcessor = null;
				m_ViewFrame = null;

				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the DragEnter event.
		/// </summary>
		/// <param name="drgevent">A <see cref="DragEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="drgevent"/>-parameter is invalid.</exception>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			if (drgevent == null)
			{
				throw new ArgumentNullException(@"drgevent");
			}

			if (this.EditorMode == EditorMode.CompareTarget)
			{
				drgevent.Effect = DragDropEffects.None;
				return;
			}

			base.OnDragEnter(drgevent);

			var data = drgevent.Data;

			m_DropElement = data.GetData(typeof(IGuiElementNode)) as IGuiElementNode;
			if (m_DropElement != null)
			{
				var filterElement = m_DropElement.FilterElement;

				// An element is accepted only if all three hold: its DefaultFavourite is not
				// Int16.MinValue, it comes from the "Basic Instructions" tree, and a favourites
				// set is currently selected. If any test fails, m_DropElement is cleared, and
				// DragOver and DragDrop then refuse the drop.
				if (filterElement.DefaultFavourite == Int16.MinValue ||
					filterElement.TreeType != "Basic Instructions" ||
					string.IsNullOrEmpty(this.FavouritesSetName))
				{
					m_DropElement = null;
				}
			}

			drgevent.Effect = m_DropElement != null ? DragDropEffects.Link | DragDropEffects.Copy : DragDropEffects.None;
		}

		/// <summary>
		/// Raises the DragOver event.
		/// </summary>
		/// <param name="drgevent">A <see cref="DragEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="drgevent"/>-parameter is invalid.</exception>
		protected override void OnDragOver(System.Windows.Forms.DragEventArgs drgevent)
		{
			if (drgevent == null)
			{
				throw new ArgumentNullException(@"drgevent");
			}

			base.OnDragOver(drgevent);

			if (this.EditorMode == EditorMode.CompareTarget)
			{
				drgevent.Effect = DragDropEffects.None;
				return;
			}

			// DragOver repeats the effect on every move, because the framework resets it. The
			// manager check also blocks drops while no manager is assigned.
			drgevent.Effect = m_FavouritesManager != null && m_DropElement != null ? DragDropEffects.Link | DragDropEffects.Copy : DragDropEffects.None;
		}

		/// <summary>
		/// Raises the DragLeave event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			// The remembered element is cleared on leave, so a later drag that carries different
			// data cannot be dropped using this one.
			m_DropElement = null;
		}

		/// <summary>
		/// Raises the DragDrop event.
		/// </summary>
		/// <param name="drgevent">A <see cref="DragEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="drgevent"/>-parameter is invalid.</exception>
		protected override void OnDragDrop(System.Windows.Forms.DragEventArgs drgevent)
		{
			if (drgevent == null)
			{
				throw new ArgumentNullException(@"drgevent");
			}

			if (this.EditorMode == EditorMode.CompareTarget)
			{
				drgevent.Effect = DragDropEffects.None;
				return;
			}

			base.OnDragDrop(drgevent);

			if (m_FavouritesManager != null
				&& m_DropElement != null)
			{
				Point location = PointToClient(new Point(drgevent.X, drgevent.Y));    // screen position to client position
				int index = IndexFromPosition(location);
				// A drop on empty space, where no icon is under the cursor, appends the element to
				// the end of the set.
				if (index < 0)
				{
					m_FavouritesManager.AddInstruction(FavouritesSetName, m_DropElement);
				}
				else
				{
					// The hit index is mapped through m_InstructionSet.Keys, as the paste path does.
					m_FavouritesManager.InsertInstruction(FavouritesSetName, m_InstructionSet.Keys[index], m_DropElement);
				}

				// Link is reported as the performed effect, so the source keeps its item and does
				// not treat the drop as a move.
				drgevent.Effect = DragDropEffects.Link;
			}
		}

		/// <summary>
		/// Raises the ItemDrag event.
		/// </summary>
		/// <param name="e">A <see cref="ItemDragEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="e"/>-parameter is invalid.</exception>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(@"e");
			}

			base.OnItemDrag(e);

			IGuiElementNode ge = null;
			// For ItemDrag on this control, e.Item carries the icon index, not a ListViewItem.
			string tag = (string)TagFromIndex((int)e.Item);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					// There is no break here, so if several entries share the tag the last one
					// wins. The tooltip lookup stops at the first match instead.
					ge = confPair.Value;
				}
			}

			if (ge != null)
			{
				// use the simple clipboard services to create a new IDataObject
				var formatter = (IInstructionData)m_ClipboardService.GetWritableFormatter(typeof(IInstructionData));
				ge.PrepareInstructionData(formatter);
				var data = formatter.Detach();

				var ir = ge.GetBigImage();
				if (ir?.IsValid == true)
				{
					// when there is a valid image use this for the drag drop
					var cursor = new DragImage();
					// The drag image is built at 16 by 16 logical pixels, scaled to the device
					// DPI. At 150 % this is 24 by 24 device pixels.
					cursor.BeginDrag(data, ir.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16))));
					DoDragDrop(data, DragDropEffects.Link | DragDropEffects.Copy);
					// DoDragDrop blocks until the drop or cancel completes, so FinishDrag runs
					// only after the drag has ended.
					cursor.FinishDrag();
				}
				else
				{
					DoDragDrop(data, DragDropEffects.Link | DragDropEffects.Copy);
				}
			}
		}

		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="e"/>-parameter is invalid.</exception>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(@"e");
			}

			int index = IndexFromPosition(e.Location);
			if (index < 0)
			{
				// Storing the negative index means that moving back onto the same icon counts as a
				// change, so its tooltip is shown again.
				m_IconIndexChange = index;
				(m_ActiveRegion as Region)?.Dispose();
				m_ActiveRegion = null;      // reset also
				if (m_ToolTipInfo.ToolTipDisplayed)
				{
					// Leaving the icons hides the tooltip only after a 750 ms delay, which leaves
					// time to reach a link inside the tooltip.
					m_ToolTipInfo.HideToolTipWithCustomDelay(this, 750);
				}
			}
			else if (m_IconIndexChange != index)
			{
				// Each icon gets its own region. That region becomes the area object that the
				// tooltip request passes to subscribers.
				var region = new Region(RectangleFromIndex(index));
				// The previous icon's tooltip is hidden before the active region changes, so the
				// next tooltip request sees the new icon.
				m_ToolTipInfo.HideToolTip(this);
				(m_ActiveRegion as Region)?.Dispose();
				m_IconIndexChange = index;
				m_ActiveRegion = region;
				m_ToolTipInfo.ShowToolTip(this);
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Raises the MouseClick event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="e"/>-parameter is invalid.</exception>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(@"e");
			}

			int index = IndexFromPosition(new Point(e.X, e.Y));
			// A single left click inserts only in toolbar mode. In the task card, a double click
			// on the focused icon is required instead.
			if (this.ToolbarMode && index >= 0 && e.Button == MouseButtons.Left)
			{
				IGuiElementNode ge = null;
				string tag = (string)TagFromIndex(index);
				foreach (var confPair in m_InstructionSet)
				{
					if (string.Equals(confPair.Value.GetIdentifier(), tag))
					{
						ge = confPair.Value;
					}
				}

				if (ge != null
					&& !String.IsNullOrEmpty(ge.CommandId))     // disabled favourites are displayed gray, and cannnot be inserted (although this is filtered out already in the drop methods)
				{
					ge.SendInsertItemCommand(this.BlockEditorControlBase);
				}
			}

			base.OnMouseClick(e);
		}

		/// <summary>
		/// Raises the MouseUp event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		/// <exception cref="ArgumentNullException">On <paramref name="e"/>-parameter is invalid.</exception>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException(@"e");
			}

			// The base handler runs before the context menu is shown.
			base.OnMouseUp(e);

			// if the right mouse button was pressed: Show the context menu
			if (e.Button == MouseButtons.Right
				&& (Control.ModifierKeys & Keys.Control) != Keys.Control
				&& (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
			{
				// Focus is taken first, so the command processor routes the menu's commands to
				// this control.
				this.Focus();
				this.HandleContextMenu(this.PointToScreen(new Point(e.X, e.Y)));
			}
		}

		/// <summary>
		/// Raises the DoubleClick event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnDoubleClick(EventArgs e)
		{
			int index = FocusedIndex;

			if (!this.ToolbarMode && index >= 0)
			{
				IGuiElementNode ge = null;
				string tag = (string)TagFromIndex(index);
				foreach (var confPair in m_InstructionSet)
				{
					if (string.Equals(confPair.Value.GetIdentifier(), tag))
					{
						ge = confPair.Value;
					}
				}

				if (ge != null
					&& !String.IsNullOrEmpty(ge.CommandId))     // blocked favourites are displayed gray, and cannnot be inserted
				{
					ge.SendInsertItemCommand(this.BlockEditorControlBase);
				}
			}

			base.OnDoubleClick(e);
		}

		#region Update Image List

		/// <summary>
		/// Updates the icons of the image list.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Checked - inner object is freed by call of using statement on outer object.")]
		private void UpdateImageList()
		{
			Point pos = AutoScrollPosition;

			// Both the items and their images are cleared before rebuilding, so the image indices
			// restart at zero and match the new items.
			Clear();
			if (ImageList != null)
			{
				ImageList.Images.Clear();
			}

			string favouritesName = FavouritesSetName;
			using (ImageListHelper.EnableCaching(ImageList, out var imageListHelper))
			{
				if (!String.IsNullOrEmpty(favouritesName) && m_FavouritesManager != null)
				{
					// m_InstructionSet is replaced only when both a set name and a manager exist.
					// Otherwise the strip is cleared but the previous set object is kept.
					m_InstructionSet = m_FavouritesManager.GetInstructionSet(favouritesName);

					foreach (var confPair in m_InstructionSet)
					{
						var ir = confPair.Value.GetBigImage();
						// Entries without a big image get no icon, so the icon count can be lower
						// than the set count.
						if (ir != null)
						{
							AddItem(imageListHelper, ir, confPair.Value.GetIdentifier());
						}
					}

					// The AutoScrollPosition getter returns negative offsets, while the setter
					// expects positive ones, hence the sign flip. For example, a strip scrolled 40
					// pixels down reads (0, -40) and is restored with (0, 40). The position is
					// restored only when a set was loaded.
					AutoScrollPosition = new Point(-pos.X, -pos.Y);
				}
			}
		}

		#endregion Update Image List

		#region Accessibility implementation

		/// <summary>
		/// Returns accessibility name of item of image list control with
		/// specified index. Can be reimplemented in child class to support
		/// custom accessibility.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <returns>The accessibility name of the item or null if no accessibility information exists.</returns>
		protected override string GetAccessibilityNameOfIndex(int index)
		{
			IGuiElementNode ge = null;
			string tag = (string)TagFromIndex(index);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					ge = confPair.Value;
				}
			}

			if (ge != null)
			{
				// If no element matches the tag, each accessibility getter falls back to a name
				// built from the position. Index 3, for example, gives "Item_3".
				return ge.NameResId;
			}

			return "Item_" + index.ToString();
		}

		/// <summary>
		/// Returns accessibility value of item of image list control with
		/// specified index. Can be reimplemented in child class to support
		/// custom accessibility.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <returns>The value of the item or null if no accessibility information exists.</returns>
		protected override string GetAccessibilityValueOfIndex(int index)
		{
			IGuiElementNode ge = null;
			string tag = (string)TagFromIndex(index);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					ge = confPair.Value;
				}
			}

			if (ge != null)
			{
				return ge.BigIconIndex.ToString();
			}

			return "Value_" + index.ToString();
		}

		/// <summary>
		/// Called when default action is invoked to an item of image list control with
		/// specified index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		protected override void AccessibilityDoDefaultAction(int index)
		{
			IGuiElementNode ge = null;
			string tag = (string)TagFromIndex(index);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					ge = confPair.Value;
				}
			}

			if (ge != null)
			{
				var command = ge.PrepareCommand(m_CommandProcessor);
				// The command is aimed at the editor logic, not at this control, so the
				// instruction is inserted into the program.
				command.CommandTarget = BlockEditorControlBase.BlockEditorLogicBase;
				m_CommandProcessor.Execute(command);
			}
		}

		/// <summary>
		/// Returns accessibility description of the list control. Can be
		/// reimplemented in child class to support custom accessibility.
		/// </summary>
		protected override string AccessibilityDescription
		{
			get
			{
				// This is a resource key, not display text.
				return "#AD.IEC:FavouriteInstructionElementContainer";
			}
		}

		/// <summary>
		/// Returns accessibility description of item of list view control with
		/// specified index. Can be reimplemented in child class to support
		/// custom accessibility.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <returns>The accessibility description of the item or null
		/// if no accessibility information exists.</returns>
		protected override string GetAccessibilityDescriptionOfIndex(int index)
		{
			IGuiElementNode ge = null;
			string tag = (string)TagFromIndex(index);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					ge = confPair.Value;
				}
			}

			if (ge != null)
			{
				return string.Format(
						@"#AD.IEC:InstructionElement;AllowDrag");
			}

			return "Description_" + index.ToString();
		}

		#endregion Accessibility implementation

		// --------- own functions

		/// <summary>
		/// Adds a new icon with a specific tag to the list.
		/// </summary>
		/// <param name="imageListHelper">The helper class for new images that will be added.</param>
		/// <param name="imageResource">The image to show.</param>
		/// <param name="tag">The tag that holds information that can be extracted when hitting a specific point within this list.</param>
		public void AddItem(ImageListHelper imageListHelper, ImageResource imageResource, object tag)
		{
			if (imageResource == null)
			{
				throw new ArgumentNullException(@"imageResource");
			}

			int index = imageListHelper.AddImage(imageResource);
			// A negative index means the image was not added to the list, so no item is created
			// for it.
			if (index >= 0)
			{
				AddItem(index, tag);
			}
		}

		/// <summary>
		/// Creates the context menu.
		/// </summary>
		/// <returns>The context menu to use with this control.</returns>
		protected IContextMenu CreateContextMenu()
		{
			var manager = WorkingContext.DlcManager;
			var menuService = (IMenuService)manager.Load("Siemens.Automation.FrameApplication.Menu.MenuService");
			// The menu is created from the favourites menu definition, with no selection objects
			// and no extra properties.
			return menuService.CreateContextMenu("Siemens.Welrator.PlcLanguages.PLFrame.Favourites", new object[0], new NameObjectCollection());
		}

		/// <summary>
		/// Removes the element at a specific index.
		/// </summary>
		/// <param name="index">The index of the element to remove in the favourites.</param>
		private void RemoveElementAt(int index)
		{
			string tag = (string)TagFromIndex(index);

			foreach (var confPair in m_InstructionSet)
			{
				// Removal compares identifiers ignoring case, unlike the ordinal lookups
				// elsewhere. Every entry that matches is removed.
				if (string.Equals(confPair.Value.GetIdentifier(), tag, System.StringComparison.InvariantCultureIgnoreCase))
				{
					m_FavouritesManager.RemoveInstruction(FavouritesSetName, confPair.Value);
				}
			}
		}

		#region ------------ Component designer code. Changes may cause incorrect behaviour ------------

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			var resources = new System.Resources.ResourceManager(typeof(FavouritesControl));
			AllowDrop = true;
			BackColor = System.Drawing.Color.White;
		}

		#endregion ------------ Component designer code. Changes may cause incorrect behaviour ------------

		/// <summary>
		/// Sends Instruction to language control.
		/// </summary>
		/// <param name="index">The Index of changed instruction.</param>
		private void SendInstructionToLanguageControl(int index)
		{
			if (index >= 0)
			{
				IGuiElementNode ge = null;
				string tag = (string)TagFromIndex(index);
				foreach (var confPair in m_InstructionSet)
				{
					if (string.Equals(confPair.Value.GetIdentifier(), tag))
					{
						ge = confPair.Value;
					}
				}

				if (ge != null
					&& !String.IsNullOrEmpty(ge.CommandId))  // blocked favourites are displayed gray, and cannnot be inserted
				{
					ge.SendInsertItemCommand(this.BlockEditorControlBase);
				}
			}
		}

		/// <summary>
		/// Returns the current selected element; or null if nothing is selected.
		/// </summary>
		/// <returns>The element.</returns>
		private IGuiElementNode GetSelectedElement()
		{
			int index = FocusedIndex;
			if (index < 0)
			{
				return null;
			}

			string tag = (string)TagFromIndex(index);
			foreach (var confPair in m_InstructionSet)
			{
				if (string.Equals(confPair.Value.GetIdentifier(), tag))
				{
					return confPair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Handles the instruction filter changed event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void InstructionService_InstructionFilterChanged(object sender, EventArgs e)
		{
			UpdateImageList();
		}

		/// <summary>
		/// Handles the InstructionSetChanged event of the FavoritesManager control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The <see cref="FavouritesChangedArgs"/> instance containing the event data.</param>
		private void FavouritesManager_InstructionSetChanged(object sender, FavouritesChangedArgs args)
		{
			// make sure we only update for our family
			if (args.InstructionSetName != FavouritesSetName)
			{
				return;
			}

			switch (args.Reason)
			{
				// updated elements can only be removed here, as more complex updates are already handled in the
				// FavouriteManager
				case ListChangedReason.ItemDeleted:
					// Only a deletion is applied in place, by dropping the one icon whose tag
					// matches the removed element's identifier. Additions and changes rebuild the
					// whole strip, because new icon positions have to follow the manager's order.
					// If no icon carries that identifier, the strip is left as is.
					int index = IndexFromTag(args.Element.GetIdentifier());
					if (index >= 0)
					{
						this.RemoveItem(index);
					}

					break;

				case ListChangedReason.ItemAdded:
				case ListChangedReason.ItemChanged:
				case ListChangedReason.PropertyChanged:
					this.UpdateImageList();
					break;
			}
		}

		/// <summary>
		/// Handles the ShowFavouritesInEditorChanged event of the FavoritesManager control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void FavouritesManager_ShowFavouritesInEditorChanged(object sender, EventArgs e)
		{
			if (!m_ToolbarMode && Parent != null)
			{
				var tp = Parent.Parent;
				// The palette is the control's grandparent. Its collapsed state mirrors the
				// inverse of ShowFavouritesInEditor, and this applies only in task-card mode.
				if (tp is Palette && ((Palette)tp).Collapsed != !m_FavouritesManager.ShowFavouritesInEditor)
				{
					((Palette)tp).Collapsed = !m_FavouritesManager.ShowFavouritesInEditor;
				}
			}
		}
	}
}
