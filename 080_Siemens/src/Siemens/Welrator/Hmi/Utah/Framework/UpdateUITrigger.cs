/*
 * Watches one window handle for focus, mouse and keyboard messages and reports each to an
 * IUpdateUITriggerNotify target, which can then mark the edit commands' UI as needing an update.
 * Exceptions the target throws go to EditControlCommandDispatcher.CheckRethrowGlobalExceptions, so
 * the window's own message handling continues. When the handle is released, the previously stored
 * handle is reported so the target can drop it from its table.
 */
using System;

using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Catch selected window messages to track the owners state.
	/// </summary>
	internal class UpdateUITrigger : NativeWindow
	{
		/// <summary>
		/// Upper bound of the mouse range, which starts at MOUSEMOVE.
		/// </summary>
		private const int WM_MOUSELEAVE = 0x02A3;
		private const int WM_UNICHAR = 0x0109;

		private UpdateUITrigger()
		{}

		internal UpdateUITrigger(IUpdateUITriggerNotify notifyTarget)
		{
			this.notifyTarget = notifyTarget;
		}

		/// <summary>
		/// Every message still reaches base.WndProc after notification, so the control behaves as
		/// before.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			if (msg.Msg == (uint)WindowsMessages.KILLFOCUS)
			{
				this.WM_KillFocusHandler(ref msg);
			}
			else if (msg.Msg == (uint)WindowsMessages.SETFOCUS)
			{
				this.WM_SetFocusHandler(ref msg);
			}
			else if (msg.Msg >= (uint)WindowsMessages.MOUSEMOVE && msg.Msg <= WM_MOUSELEAVE)
			{
				this.WM_MouseMessageHandler(ref msg);
			}
			else if (msg.Msg >= (uint)WindowsMessages.KEYFIRST && msg.Msg <= WM_UNICHAR)
			{
				this.WM_KeyboardMessageHandler(ref msg);
			}
			base.WndProc(ref msg);
		}

		protected override void OnHandleChange()
		{
			// Handle is already zero at this point, so storedHandle supplies the old value;
			// clearing notifyTarget stops any further notifications.
			if (IntPtr.Zero == this.Handle)
			{
				// window handle is removed
				if (this.notifyTarget != null)
				{
					this.notifyTarget.HandleDisposed(this.storedHandle);
				}
				this.notifyTarget = null;
			}
			this.storedHandle = this.Handle;
		}

		private void WM_SetFocusHandler(ref Message msg)
		{
			if (this.notifyTarget != null)
			{
				try
				{
					this.notifyTarget.GotFocus();
				}
				catch (Exception ex)
				{
					EditControlCommandDispatcher.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		private void WM_KillFocusHandler(ref Message msg)
		{
			if (this.notifyTarget != null)
			{
				try
				{
					this.notifyTarget.LostFocus();
				}
				catch (Exception ex)
				{
					EditControlCommandDispatcher.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		private void WM_MouseMessageHandler(ref Message msg)
		{
			if (this.notifyTarget != null)
			{
				try
				{
					// Passes its own handle so the target can ignore mouse activity on windows
					// that are not focused.
					this.notifyTarget.MouseAction(Handle);
				}
				catch (Exception ex)
				{
					EditControlCommandDispatcher.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		private void WM_KeyboardMessageHandler(ref Message msg)
		{
			if (this.notifyTarget != null)
			{
				try
				{
					this.notifyTarget.KeyboardAction();
				}
				catch (Exception ex)
				{
					EditControlCommandDispatcher.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		// message hook to control enabled states of native edit controls
		private IUpdateUITriggerNotify notifyTarget;
		private IntPtr storedHandle = IntPtr.Zero;
	}
}
