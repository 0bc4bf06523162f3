/*
 * Adapts a WinForms Control to IHostSite by forwarding its DragOver, DragDrop and DragLeave
 * events, its disposed state and tooltip display. Each public event subscribes to the control's
 * matching event only when its first handler is added, and unsubscribes when the last one is
 * removed. While nobody listens, the control therefore holds no reference back to the wrapper.
 * Forwarded events are raised with the wrapper, not the control, as the sender.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	internal class HostSiteWrapper : IHostSite
	{
		public event DragEventHandler DragOver
		{
			add
			{
				// Only the first subscriber hooks the control; later adds just extend the private
				// delegate, so the control never gets the forwarder twice.
				if (DragOverInternal == null)
				{
					m_Control.DragOver += Control_DragOver;
				}

				DragOverInternal += value;
			}
			remove
			{
				DragOverInternal -= value;

				// Unhook once the last handler is gone so the control stops calling into this
				// wrapper.
				if (DragOverInternal == null)
				{
					m_Control.DragOver -= Control_DragOver;
				}
			}
		}
		private event DragEventHandler DragOverInternal;

		private void Control_DragOver(object sender, DragEventArgs e)
		{
			// The sender is swapped for the wrapper so listeners see the IHostSite they subscribed
			// to.
			DragOverInternal?.Invoke(this, e);
		}

		public event DragEventHandler DragDrop
		{
			add
			{
				if (DragDropInternal == null)
				{
					m_Control.DragDrop += Control_DragDrop;
				}
				DragDropInternal += value;
			}
			remove
			{
				DragDropInternal -= value;
				if (DragDropInternal == null)
				{
					m_Control.DragDrop -= Control_DragDrop;
				}
			}
		}
		private event DragEventHandler DragDropInternal;

		private void Control_DragDrop(object sender, DragEventArgs e)
		{
			DragDropInternal?.Invoke(this, e);
		}

		public event EventHandler DragLeave
		{
			add
			{
				if (DragLeaveInternal == null)
				{
					m_Control.DragLeave += Control_DragLeave;
				}
				DragLeaveInternal += value;
			}
			remove
			{
				DragLeaveInternal -= value;
				if (DragLeaveInternal == null)
				{
					m_Control.DragLeave -= Control_DragLeave;
				}
			}
		}
		private event EventHandler DragLeaveInternal;

		private void Control_DragLeave(object sender, EventArgs e)
		{
			DragLeaveInternal?.Invoke(this, e);
		}

		public bool IsDisposed
		{
			get { return m_Control.IsDisposed; }
		}

		public HostSiteWrapper(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			m_Control = control;
		}

		public void ShowToolTip(ToolTipInfo toolTipInfo)
		{
			toolTipInfo.ShowToolTip(m_Control);
		}

		private readonly Control m_Control;
	}
}
