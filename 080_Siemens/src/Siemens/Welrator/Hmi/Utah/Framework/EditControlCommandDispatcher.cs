using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	// ----------------------------------
	// -- Edit Command Dispatcher part --
	// ----------------------------------
	internal class EditControlCommandDispatcher : IDisposable, IUpdateUITriggerNotify, IFocusControlService
	{
		// -- communication with Dispatcher - trace categories ---
		private const string Warning = "DispatchNativeEditCommands.AssignHandle.Warning";
		private const string TraceReleaseHandle = "DispatchNativeEditCommands.ReleaseHandle.Trace";
		private const string FocusChanged = "DispatchNativeEditCommands.FocusControlChanged.Trace";
		private const string FocusControlDetails = "DispatchNativeEditCommands.FocusControlDetails.Trace";
		private const string TraceFocusControlStyle = "DispatchNativeEditCommands.ControlStyle.Trace";
		private const string UpdateUIRequested = "DispatchNativeEditCommands.UpdateUIRequested.Trace";
		private const string UpdateUIReceived = "DispatchNativeEditCommands.UpdateUIReceived.Trace";
		private const string HookHandleDisposed = "DispatchNativeEditCommands.HandleDisposed.Hook";
		private const string HookGotFocus = "DispatchNativeEditCommands.GotFocus.Hook";
		private const string HookLostFocus = "DispatchNativeEditCommands.LostFocus.Hook";
		private const string HookKeyboardAction = "DispatchNativeEditCommands.KeyboardAction.Hook";
		private const string HookMouseAction = "DispatchNativeEditCommands.MouseAction.Hook";

		/// <summary>
		/// Creates the dispatcher and starts polling the current focus control.
		/// </summary>
		public EditControlCommandDispatcher()
		{
			// Maps hooked window handles to their UpdateUITrigger.
			this.hookedHandleTable = new Hashtable(100);
			this.checkFocusControlTimer = new Timer();
			// A Windows Forms timer, so the handler runs on the UI thread and may touch controls.
			this.checkFocusControlTimer.Interval = 50;
			this.checkFocusControlTimer.Tick += new EventHandler(this.CheckFocusControlTimer_Handler);
			this.checkFocusControlTimer.Enabled = true;
		}

		#region IDisposeable
		~EditControlCommandDispatcher()
		{
			this.Dispose(false);
		}

		public event EventHandler UpdateUIRequired;
		public event EventHandler FocusControlChanged;


		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool bIsDisposing)
		{
			// Only the disposing path releases the timer; the finalizer path touches no managed
			// objects.
			if (bIsDisposing)
			{
				if (this.checkFocusControlTimer != null)
				{
					this.checkFocusControlTimer.Enabled = false;
					this.checkFocusControlTimer.Tick -= new EventHandler(this.CheckFocusControlTimer_Handler);
					this.checkFocusControlTimer.Dispose();
					this.checkFocusControlTimer = null;
				}
				UpdateUITrigger[] triggers = new UpdateUITrigger[this.hookedHandleTable.Count];
				this.hookedHandleTable.Values.CopyTo(triggers, 0);
				foreach (UpdateUITrigger trigger in triggers)
				{
					try
					{
						trigger.ReleaseHandle();
					}
					catch (Exception ex)
					{
						CheckRethrowGlobalExceptions(this, ex);
					}
				}
				this.hookedHandleTable.Clear();
			}
		}
		#endregion


		#region active focus control dependant methods
		// switch between hooked and managed edit commands processing
		// native edit commands handling is used if control is not derived from TextBoxBase

		// START hooking and editing region

		private bool bRequireUpdateUI = false;
		private ISaveCommandListener commandListener = null;
		private Hashtable hookedHandleTable = null;
		private Control managedFocusControl = null;
		private Timer checkFocusControlTimer = null;
		private bool bUpdateUIPending = false;

		/// <summary>
		/// Dispatch the DispatchNativeEditCommands Commands.
		/// </summary>
		/// <param name="sender">The Sender to dispatch.</param>
		/// <param name="commandArgs">The command to dispatch.</param>
		/// <param name="focusControlHandle">Handle to current focus control.</param>
		/// <param name="ifResource">The resource.</param>
		/// <returns>True if the Command is dispatched.</returns>
		internal bool DispatchEditCommand(object sender, CommandArgs commandArgs, ref IntPtr focusControlHandle, IResource ifResource)
		{
			bool bIsConsumed = false;

			switch (commandArgs.CommandID)
			{
				case "Edit.Cut":
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;
				case "Edit.Copy":
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;
				case "Edit.Paste":
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;
				case "Edit.Delete":
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);					
					break;

				case "Edit.Cut.UpdateCommandUI":
					// A status query resets the flag that OnUpdateUIRequired uses to suppress
					// re-entrant raises.
					bUpdateUIPending = false;
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;
				case "Edit.Copy.UpdateCommandUI":
					bUpdateUIPending = false;
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;
				case "Edit.Paste.UpdateCommandUI":
					bUpdateUIPending = false;
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;
				case "Edit.Delete.UpdateCommandUI":
					bUpdateUIPending = false;
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;

				case "Edit.GotoObject.UpdateCommandUI":
				case "Edit.GotoObject":
					bUpdateUIPending = false;
					bIsConsumed = DispatchEditCommandToManagedOrNative(sender, commandArgs, out focusControlHandle, ifResource);
					break;

				default:
					// Every other command is reported to the listener found for the focused
					// control, except undo and redo, and is never consumed.
					if (this.commandListener != null && commandArgs.IsCommand
						&& commandArgs.CommandID != "Edit.Undo" && commandArgs.CommandID != "Edit.Redo")
					{
						this.commandListener.NotifyCommandCalled(commandArgs);
					}
					break;
			}

			return bIsConsumed;
		}
		private bool DispatchEditCommandToManagedOrNative(object sender, CommandArgs commandArgs, out IntPtr focusControlHandle, IResource ifResource)
		{
			// The focus is read again at dispatch time rather than relying on the last timer tick.
			// The handle is handed back to the caller.
			this.FocusControl = User32.FocusedControlHandle;
			focusControlHandle = this.FocusControl;
			bool bIsConsumed = false;

			try
			{
				// ManagedManualFormat and Unspecified are not handled here and yield false.
				switch (this.FocusControlStyle)
				{
					case FocusControlStyle.ManagedCommandTarget:
						bIsConsumed = DispatchEditCommandToICommandTargetControl(sender, commandArgs, this.ManagedFocusControl);
						break;
					case FocusControlStyle.ManagedEdit:
						bIsConsumed = DispatchEditCommandToManagedEditControl(commandArgs, this.ManagedFocusControl, ifResource);
						break;
					case FocusControlStyle.NativeEdit:
						bIsConsumed = DispatchEditCommandToNativeEditControl(commandArgs, this.FocusControl, ifResource);
						break;
				}
			}
			catch(Exception ex)
			{
				CheckRethrowGlobalExceptions(this, ex);
			}
			return bIsConsumed;
		}
		#endregion


		#region FocusControlStyle evaluation and handling of currently focused control

		/// <summary>
		/// Handler to store the recently focused control. This handler is also used to
		/// determine which style ('native' or 'managed') the focus control belongs to.
		/// </summary>
		public FocusControlStyle FocusControlStyle
		{
			get
			{
				// The style is evaluated once per focus change, because the FocusControl setter
				// resets it to NotInitialized. The first time an edit-like handle is seen, it is
				// subclassed.
				if (this.focusControlStyle == FocusControlStyle.NotInitialized)
				{
					IntPtr handle = this.FocusControl;
					this.focusControlStyle = this.EvaluateControlStyle(handle);
					if (IntPtr.Zero != handle)
					{
						if ((FocusControlStyle.ManagedEdit == this.focusControlStyle)
							|| (FocusControlStyle.ManagedCommandTarget == this.focusControlStyle)
							|| (FocusControlStyle.NativeEdit == this.focusControlStyle))
						{
							// One trigger per handle; the table is also how the timer tells hooked
							// handles from unhooked ones.
							if (!hookedHandleTable.ContainsKey(handle))
							{
								UpdateUITrigger subEisCtrl = new UpdateUITrigger(this);
								try
								{
									// If AssignHandle throws, the handle is not stored, and
									// hooking is retried on the next evaluation.
									subEisCtrl.AssignHandle(handle);
									// hold this handle to release when edit control handle is going to destroy
									hookedHandleTable[handle] = subEisCtrl;
								}
								catch (Exception ex)
								{
									CheckRethrowGlobalExceptions(this, ex);
								}
							}
						}
					}
				}

				return this.focusControlStyle;
			}
			set
			{
				this.focusControlStyle = value;
			}
		}

		/// <summary>
		/// Evaluates for the given focus control which control style can be responsible for.
		/// Additional it will be store the founded command listener.
		/// </summary>
		/// <param name="focusControlHandle">Handle to current focus control.</param>
		/// <returns>Reponsability of focus control.</returns>
		public FocusControlStyle EvaluateControlStyle(IntPtr focusControlHandle)
		{
			// Cleared on every evaluation, so a listener of a previously focused control never
			// receives commands.
			this.commandListener = null;
			FocusControlStyle result = FocusControlStyle.Unspecified;
			if (IntPtr.Zero != focusControlHandle)
			{
				Control focusControl = Control.FromHandle(focusControlHandle);
				if (focusControl != null)
				{
					this.commandListener = focusControl as ISaveCommandListener;
					if (this.commandListener == null)
					{
						// The nearest ancestor implementing ISaveCommandListener is used.
						for (Control parent = focusControl.Parent; parent != null; parent = parent.Parent)
						{
							this.commandListener = parent as ISaveCommandListener;
							if (this.commandListener != null)
							{
								break;
							}
						}
					}
					// Any managed control that is not a TextBoxBase is ManagedManualFormat, even
					// if it implements ICommandTarget. A TextBoxBase that implements
					// ICommandTarget takes precedence over plain ManagedEdit.
					result = FocusControlStyle.ManagedManualFormat;
					TextBoxBase editControl = focusControl as TextBoxBase;
					if (editControl != null)
					{
						ICommandTarget commandTarget = focusControl as ICommandTarget;
						if (commandTarget != null)
						{
							result = FocusControlStyle.ManagedCommandTarget;
						}
						else
						{
							result = FocusControlStyle.ManagedEdit;
						}
					}
				}
				else
				{
					// The handle has no managed Control, so only the window's own kind decides;
					// anything else stays Unspecified.
					if (User32.IsHandleNativeEditOrSimilar(focusControlHandle))
					{
						result = FocusControlStyle.NativeEdit;
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Tries to executes edit commands on type <see cref="ICommandTarget"/>.
		/// </summary>
		/// <param name="sender">Reference to object which issued the command</param>
		/// <param name="commandArgs">Command which should be handled.</param>
		/// <param name="managedFocusControl">Managed Focus Control.</param>
		/// <returns>True if the <paramref name="commandArgs"/> is a dispatchable edit command.</returns>
		private bool DispatchEditCommandToICommandTargetControl(object sender, CommandArgs commandArgs, Control managedFocusControl)
		{
			if (managedFocusControl != null)
			{
				ICommandTarget commandTarget = managedFocusControl as ICommandTarget;
				if (commandTarget != null)
				{
					return CommandRouter.HandleCommand(commandTarget, sender, commandArgs);
				}
			}
			return false;
		}



		/// <summary>
		/// Tries to execute clipboard related edit commands on a NET (derived from <see cref="TextBoxBase"/>).
		/// </summary>
		/// <param name="commandArgs">Command which should be handled.</param>
		/// <param name="ifResource">The resource.</param>
		/// <param name="managedFocusControl">Focus control</param>
		/// <returns>True if the <paramref name="commandArgs"/> is a dispatchable edit command.</returns>
		private bool DispatchEditCommandToManagedEditControl(CommandArgs commandArgs, Control managedFocusControl, IResource ifResource)
		{
			// avoid implicit integration of 'ICommandTarget, see above
			TextBoxBase textEditControl = managedFocusControl as TextBoxBase;
			// RichTextBox reads the selection through SelectionLength; other text boxes are
			// queried with EM_GETSEL below.
			bool bFocusControlIsRichtTextbox = textEditControl is RichTextBox;

			bool bRet = false;
			if (textEditControl != null)
			{
				bRet = true;
				switch (commandArgs.CommandID)
				{
					// -- Managed EditControl --
					case "Edit.Cut":
						if (textEditControl.Enabled && !(textEditControl.ReadOnly))
						{
							textEditControl.Cut();
						}
						break;
					case "Edit.Copy":
						if (textEditControl.Enabled)
						{
							textEditControl.Copy();
						}
						break;
					case "Edit.Paste":
						if (textEditControl.Enabled && !(textEditControl.ReadOnly))
						{
							textEditControl.Paste();
						}
						break;
					case "Edit.Delete":
						if (textEditControl.Enabled && !(textEditControl.ReadOnly))
						{
							if (bFocusControlIsRichtTextbox)
							{
								// RichTextBox gets a simulated Delete key, so its own key handling
								// performs the deletion.
								User32.SendMessage(textEditControl.Handle, WindowsMessages.KEYDOWN, (IntPtr)Keys.Delete, (IntPtr)0x00000000);
							}
							else
							{
								// With nothing selected, one character is selected so CLEAR
								// removes the character after the caret.
								if (1 > textEditControl.SelectionLength)
								{
									// delete the next character
									textEditControl.SelectionLength = 1;
								}
								User32.SendMessage(textEditControl.Handle, WindowsMessages.CLEAR, IntPtr.Zero, IntPtr.Zero);
								textEditControl.SelectionLength = 0;						// and clear selection
								textEditControl.Modified = true;							// is not set using SendMessage() call _without_ any data provided
							}
						}
						break;

					// -- Managed EditControl UpdateCommandUI --
					case "Edit.Cut.UpdateCommandUI":
						if (ifResource != null)
						{
							if (textEditControl.Enabled && !textEditControl.ReadOnly)
							{
								if (bFocusControlIsRichtTextbox)
								{
									ifResource.Enabled = (textEditControl.SelectionLength > 0);
								}
								else
								{
									ifResource.Enabled = NativeEditFieldHasTextSelected(textEditControl.Handle);
								}
							}
							else
							{
								ifResource.Enabled = false;
							}
						}
						break;
					case "Edit.Copy.UpdateCommandUI":
						if (ifResource != null)
						{
							if (bFocusControlIsRichtTextbox)
							{
								if (textEditControl.Enabled)
								{
									ifResource.Enabled = (textEditControl.SelectionLength > 0);
								}
								else
								{
									ifResource.Enabled = false;
								}
							}
							else
							{
								ifResource.Enabled = NativeEditFieldHasTextSelected(textEditControl.Handle);
							}
						}
						break;
					case "Edit.Paste.UpdateCommandUI":
						if (ifResource != null)
						{
							if (textEditControl.Enabled && !textEditControl.ReadOnly)
							{
								// Paste is offered for any enabled, writable text box, regardless
								// of clipboard content.
								ifResource.Enabled = true;
							}
							else
							{
								ifResource.Enabled = false;
							}
						}
						break;
					case "Edit.Delete.UpdateCommandUI":
						if (ifResource != null)
						{
							if (textEditControl.Enabled && !textEditControl.ReadOnly)
							{
								ifResource.Enabled = true;
							}
							else
							{
								ifResource.Enabled = false;
							}
						}
						break;
					default:
						bRet = false;
						break;
				}
			}
			return bRet;
		}



		/// <summary>
		/// Tries to execute (clipboard related) edit commands on a native Win32 'EDIT' additional '0xffff'.
		/// </summary>
		/// <param name="commandArgs">Command which should be handled.</param>
		/// <param name="ifResource">The resource.</param>
		/// <param name="focusControlHandle">Handle to current focus control.</param>
		/// <returns>True if the <paramref name="commandArgs"/> is a dispatchable edit command.</returns>
		private bool DispatchEditCommandToNativeEditControl(CommandArgs commandArgs, IntPtr focusControlHandle, IResource ifResource)
		{
			bool bRet = false;
			if (IntPtr.Zero != focusControlHandle)
			{
				// Commands listed below report consumed only when a resource is passed; unknown
				// commands always return false.
				bRet = (ifResource != null);
				switch (commandArgs.CommandID)
				{
					// -- Native EditControls --
					case "Edit.Undo":
					case "Edit.Redo":
						// currently no support for native Undo/Redo in native edit controls!
						break;
					case "Edit.Cut":
						User32.SendMessage(focusControlHandle, WindowsMessages.CUT, IntPtr.Zero, IntPtr.Zero);
						break;
					case "Edit.Copy":
						User32.SendMessage(focusControlHandle, WindowsMessages.COPY, IntPtr.Zero, IntPtr.Zero);
						break;
					case "Edit.Paste":
						User32.SendMessage(focusControlHandle, WindowsMessages.PASTE, IntPtr.Zero, IntPtr.Zero);
						break;
					case "Edit.Delete":
						// With an empty selection CLEAR would remove nothing, so one character is
						// selected first. CLEAR does not touch the clipboard.
						this.EnsureNativeTextSelectedForDelete(focusControlHandle);
						User32.SendMessage(focusControlHandle, WindowsMessages.CLEAR, IntPtr.Zero, IntPtr.Zero);
						break;

					// -- Native EditControls UpdateCommandUI --
					case "Edit.Cut.UpdateCommandUI":
						if (ifResource != null)
						{
							ifResource.Enabled = NativeEditFieldHasTextSelected(focusControlHandle);
						}
						break;
					case "Edit.Copy.UpdateCommandUI":
						if (ifResource != null)
						{
							ifResource.Enabled = NativeEditFieldHasTextSelected(focusControlHandle);
						}
						break;
					case "Edit.Paste.UpdateCommandUI":
						if (ifResource != null)
						{							
							// Paste is enabled only when the clipboard offers text; the managed
							// path below does not check the clipboard.
							IDataObject dataObj = Clipboard.GetDataObject();	// what can the OLE cliboard offer?
							if (dataObj != null)
							{
								ifResource.Enabled = dataObj.GetDataPresent(DataFormats.Text);
							}
							else
							{
								ifResource.Enabled = false;
							}							
						}
						break;
					case "Edit.Delete.UpdateCommandUI":
						if (ifResource != null)
						{
							ifResource.Enabled = true;
						}
						break;
					case "Edit.Undo.UpdateCommandUI":
						// currently no support for native Undo/Redo in native edit controls !
						if (ifResource != null)
						{
							ifResource.Enabled = false;
						}
						break;
					case "Edit.Redo.UpdateCommandUI":
						// no support for native Undo/Redo in native edit controls !
						if (ifResource != null)
						{
							ifResource.Enabled = false;
						}
						break;
					default:
						bRet = false;
						break;
				}
			}
			return bRet;
		}

		/// <summary>
		/// Ensures that in native edit controls a len-1 character is selected for delete operation.
		/// </summary>
		/// <param name="focusControlHandle">Handle of edit control.</param>
		private void EnsureNativeTextSelectedForDelete(IntPtr focusControlHandle)
		{
			// take care, get selection information with text box style method, but only EM_... messages to set selection !
			User32.TextBoxSelectionInfo tbSelectionInfo = User32.TextBoxSelection(focusControlHandle);
			int iSelectionLen = tbSelectionInfo.SelectionLength;
			if (0 == iSelectionLen)
			{
				// no _text_ selected, select one char and do _not_ use cut to clipboard.
				User32.SetTextBoxSelection(focusControlHandle, tbSelectionInfo.SelectionStart, tbSelectionInfo.SelectionStart + 1);
			}
		}

		/// <summary>
		/// Checks whether for a given native Win32 'EDIT' field was text selected.
		/// </summary>
		/// <param name="editHandle">Handle to a native Win32 'EDIT' field.</param>
		/// <returns>The return value is 'true' if the selection starts and ends on different values. Otherwise 'false'.</returns>
		private bool NativeEditFieldHasTextSelected(IntPtr editHandle)
		{
			// At the moment there is no method to check whether a textbox embedded in
			// some editing controls (for example ComboBox1.Editbox) contains some
			// _selected_ characters.
			// ComboBoxEdit.SelectionLength is available only if embedded control has focus !
			// and this approach does not operate with some editing controls !
			int iResult = User32.SendMessage(editHandle, WindowsMessages.GETSEL, IntPtr.Zero, IntPtr.Zero);
			if (0 < iResult)
			{
				// returns selection as two 16 bit fields, sequence: selEnd:selStart
				int selStart = iResult & 0xffff;
				int selEnd = (iResult >> 16) & 0xffff;
				return selStart != selEnd;
			}
			return false;
		}
		#endregion



		#region editCommandDispatcherPart.Timer request
		/// <summary>
		/// Polls the focus every 50 ms on the UI thread. For edit-like styles it raises
		/// UpdateUIRequired once after a hook or focus change sets the flag. For a focused handle
		/// that has no hook, it raises on every tick, because no messages from that window are
		/// observed.
		/// </summary>
		private void CheckFocusControlTimer_Handler(object sender, System.EventArgs e)
		{
			// A tick already queued can still arrive after Dispose has cleared the timer.
			if (this.checkFocusControlTimer != null)
			{
				// Assigning the handle is what detects a focus change: the setter resets the style
				// and sets bRequireUpdateUI.
				this.FocusControl = User32.FocusedControlHandle;
				if((this.FocusControlStyle == FocusControlStyle.ManagedEdit)
					|| (this.FocusControlStyle == FocusControlStyle.NativeEdit)
					|| (this.FocusControlStyle == FocusControlStyle.ManagedCommandTarget))
				{
					// there was a request to update UI
					if (this.bRequireUpdateUI)
					{
						this.bRequireUpdateUI = false;
						this.OnUpdateUIRequired();
					}
					else
					{
						if (IntPtr.Zero != this.focusControl)
						{
							if (!this.hookedHandleTable.ContainsKey(this.focusControl))
							{
								// not a managed(hooked) subclassed control, must call UpdateCommandUI
								this.OnUpdateUIRequired();
							}
						}
					}
				}
			}
		}
		#endregion


		#region event(handler) invoke methods incl. exception trapping
		/// <summary>
		/// For notification about FocusControlChanged event.
		/// </summary>
		protected virtual void OnFocusControlChanged()
		{
			if(this.FocusControlChanged != null)
			{
				this.FocusControlChanged(this, new EventArgs());
			}
			// Makes the next tick refresh the UI, also for hooked controls.
			this.bRequireUpdateUI = true;
		}
		
		
		private void OnUpdateUIRequired()
		{
			// bUpdateUIPending blocks re-entrant raises while a handler runs. Handler exceptions
			// are logged and not propagated; the flag is always reset.
			if ((this.UpdateUIRequired != null) && !this.bUpdateUIPending)
			{
				this.bUpdateUIPending = true;
				try
				{
					this.UpdateUIRequired(this, new EventArgs());
				}
				catch(Exception ex)
				{
					CheckRethrowGlobalExceptions(this, ex);
				}
				finally
				{
					this.bUpdateUIPending = false;
				}
			}
		}

		internal static void CheckRethrowGlobalExceptions(object sender, Exception ex)
		{
			// Only out-of-memory and stack overflow propagate; every other exception is logged and
			// swallowed.
			if (ex is OutOfMemoryException)
			{
                throw ex;
			}
			if (ex is StackOverflowException)
			{
                throw ex;
			}
            ErrorService.AddMessageToLogFile(sender, ex);
		}

		#endregion


		/// <summary>
		/// handler called on change of focus control
		/// </summary>
		public IntPtr FocusControl
		{
			get
			{
				return this.focusControl;
			}
			set
			{
				// Only a real change resets the cached style and managed control, raises
				// FocusControlChanged and requests a UI update.
				if (this.focusControl != value)
				{
					this.focusControl = value;
					this.focusControlStyle = FocusControlStyle.NotInitialized;
					this.managedFocusControl = null;
					this.OnFocusControlChanged();

					this.TraceControlDetails(this.focusControl);
				}
			}
		}

		/// <summary>
		/// handler called on change of managed(hooked) focus control
		/// </summary>
		public Control ManagedFocusControl
		{
			get
			{
				if (this.managedFocusControl == null)
				{
					if (FocusControlStyle.ManagedCommandTarget == this.FocusControlStyle
						|| FocusControlStyle.ManagedEdit == this.FocusControlStyle
						|| FocusControlStyle.ManagedManualFormat == this.FocusControlStyle)
					{
						// Null for native styles; ManagedManualFormat also yields the managed
						// control.
						this.managedFocusControl = Control.FromHandle(this.FocusControl);
					}
				}
				return this.managedFocusControl;
			}
		}

		// Control focus
		private IntPtr focusControl = IntPtr.Zero;
		/// <summary>
		/// Stays Unspecified until the first focus change sets NotInitialized.
		/// </summary>
		private FocusControlStyle focusControlStyle = FocusControlStyle.Unspecified;

		private void TraceControlDetails(IntPtr ctrlHandle)
		{}

		#region IUpdateUITriggerNotify implementations
		void IUpdateUITriggerNotify.HandleDisposed(IntPtr oldHandle)
		{
			try
			{
				// Called by a trigger whose window was destroyed, with the handle it held before.
				if (this.hookedHandleTable.ContainsKey(oldHandle))
				{
					this.hookedHandleTable.Remove(oldHandle);
				}
			}
			catch(Exception ex)
			{
				CheckRethrowGlobalExceptions(this, ex);
			}
		}

		void IUpdateUITriggerNotify.GotFocus()
		{
			this.bRequireUpdateUI = true;
		}

		void IUpdateUITriggerNotify.LostFocus()
		{
			this.bRequireUpdateUI = true;
		}

		void IUpdateUITriggerNotify.KeyboardAction()
		{
			this.bRequireUpdateUI = true;
		}

		void IUpdateUITriggerNotify.MouseAction(IntPtr senderHandle)
		{
			// Mouse activity counts only on the focused window.
			if(this.focusControl == senderHandle)
			{
				this.bRequireUpdateUI = true;
			}
		}
		#endregion
	}
}
