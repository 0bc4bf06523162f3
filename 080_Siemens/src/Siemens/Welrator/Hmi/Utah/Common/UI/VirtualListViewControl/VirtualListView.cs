using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl
{
	/// <summary>
	/// Class derived from listview control, providing functionality for messaging
	/// friendly with owner drawing
	/// </summary>
	public class VirtualListView : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView
	{
		InstanceControl instanceControl;
		private NMHDR structHDR;
		private int posScrollH;
		private bool bSetInfoTip = true;
		public VirtualListView()
		{
		}

		/// <summary>
		/// The message goes straight to DefWndProc, so this class's WndProc override does not see
		/// it. The instance control must already be set, because MaxItems is written back to it.
		/// </summary>
		public void SetItemCount(int nCount, int lParam)
		{
			// ListView_SetItemCount not currently in .NET, we send a message to the contained
			// listview contol diectly telling it how many items it has:
			Message msgSetMaxItems = Message.Create(
				this.Handle,
				(int)ListViewMessages.LVM_SETITEMCOUNT,
				new IntPtr(nCount),
				new IntPtr(lParam)
			);
			DefWndProc(ref msgSetMaxItems);

			instanceControl.MaxItems = nCount;

			if (bSetInfoTip)
			{
				bSetInfoTip = false;
			}
		}

		/// <summary>
		/// Sends LVM_SETITEMCOUNT with lParam 1. It does not update MaxItems.
		/// </summary>
		public void StopRepaintOfControl(int nCount)
		{
			User32.SendMessage(
				this.Handle,
				(WindowsMessages)ListViewMessages.LVM_SETITEMCOUNT,
				nCount,
				1);
		}

		#region SetExtendedLvStyle message stuff

		/// <summary>
		/// Reads the current extended styles and ORs the new flags in. Existing flags are kept, and
		/// this never clears any.
		/// </summary>
		public void SetExtendedStyle(int iStyle)
		{
			//first, get the extended listview styles
			Message styleMessage = Message.Create(this.Handle,
				(int)ListViewMessages.LVM_GETEXTENDEDLISTVIEWSTYLE,
				IntPtr.Zero, IntPtr.Zero);
			DefWndProc(ref styleMessage);
			int iResult = styleMessage.Result.ToInt32();

			iResult |= iStyle;//there are some certain flags we need to add
			//now send back the message
			styleMessage = Message.Create(this.Handle,
				(int)ListViewMessages.LVM_SETEXTENDEDLISTVIEWSTYLE,
				IntPtr.Zero, new IntPtr(iResult));
			DefWndProc(ref styleMessage);
		}
		#endregion

		/// <summary>
		/// get the sum of the columnwidths of all columns 
		/// </summary>
		public int GetColunmsWidth
		{
			get
			{
				int nColumnswidth = 0;
				int i = 0;
				foreach (ColumnHeader header in Columns)
				{
					++i;
					nColumnswidth += header.Width;
					if (i == Columns.Count)
						break;
				}
				return nColumnswidth;
			}
		}

		/// <summary>
		/// An index of -1 applies the state to every item. The LVITEM is marshalled into unmanaged
		/// memory for the message and freed right after.
		/// </summary>
		public void SetItemState(int nIndex, int state, int stateMask)
		{
			LVITEM item;
			item = new LVITEM();
			item.state = state;
			item.stateMask = stateMask;
			item.pszText = "i";
			item.puColumns = new uint[4];
			lParam = Marshal.AllocHGlobal(Marshal.SizeOf(item.GetType()));
			Marshal.StructureToPtr(item, lParam, false);
			Message styleMessage = Message.Create(
				this.Handle,
				(int)ListViewMessages.LVM_SETITEMSTATE,
				new IntPtr(nIndex),
				lParam);

			DefWndProc(ref styleMessage);
			Marshal.FreeHGlobal(lParam);
		}

		static IntPtr lParam = IntPtr.Zero;
		// necessary to avoid background painting (which creates flicker)
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

        /// <summary>
        /// Get the creation parameters
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                // to display the header but no gridlines,
                // we need to use owner drawing (CommCtrl.LVS_OWNERDRAWFIXED)
                // since setting LVS_EX_GRIDLINES is behaving strange ugly (drawing no lines at all) 
                // when in virtual mode,
                // even if we use own code to paint lines, we have to set this flag in the creation params:
                createParams.Style |= (int)ListViewStyles.LVS_OWNERDATA | (int)ListViewStyles.LVS_OWNERDRAWFIXED;

                return createParams;
            }
        }

		/// <summary>
		///  here we have to un-select all items 
		///  otherwise the control will have a selected item and draw it in normal
		///  color when it gets destructed
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
            SetItemState(-1, 0, (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl.ListViewItemStates.LVIS_SELECTED);
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Only widens the last column to fill the client area. It never shrinks it. Example:
		/// columns summing 300 in a client width of 350 widen the last column by 50.
		/// </summary>
		public void ChangeLastColumnWidth()
		{
			int columnwidth = GetColunmsWidth;

			int colLast = Columns.Count - 1;
			if (colLast > -1)
			{
				if (columnwidth < ClientSize.Width)
				{
					Columns[colLast].Width = Columns[colLast].Width
						+ ClientSize.Width - columnwidth;
					PosScrollH = 0;
				}
			}
		}

		public event System.EventHandler HScrollMove;
		protected override void WndProc(ref Message m)
		{
			WindowsMessages msg = (WindowsMessages)m.Msg;
			switch (msg)
			{
				// After a header resize, the scroll position is clamped to the new maximum scroll.
				// The field is set directly, so HScrollMove is not raised.
				case WindowsMessages.WM_NOTIFY:
					structHDR = (NMHDR)m.GetLParam(typeof(NMHDR));
					if (structHDR.codeNotify == MessageConstants.HDN_ITEMCHANGEDW)
					{
						int sumHeaderWidth = this.GetColunmsWidth;

						if ((sumHeaderWidth - this.ClientSize.Width) < posScrollH)
						{
							if ((sumHeaderWidth - this.ClientSize.Width) > 0)
							{
								posScrollH = (sumHeaderWidth - this.ClientSize.Width);
							}
						}
					}
					break;
				// Scrolling or any key release hides the edit box without raising
				// OnAfterEditLabel, because its LostFocus handler sees it already hidden.
				case WindowsMessages.WM_VSCROLL:
					instanceControl.SendTextBoxToBack();
					break;
				case WindowsMessages.WM_KEYUP:
					instanceControl.SendTextBoxToBack();
					break;
				case WindowsMessages.WM_HSCROLL:
					instanceControl.SendTextBoxToBack();
					break;
				case WindowsMessages.WM_PAINT:
					// Runs on every paint, so the last column keeps filling the view after a
					// resize.
					ChangeLastColumnWidth();
					break;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Setting this always raises HScrollMove, even when the value does not change.
		/// </summary>
		public int PosScrollH
		{
			set
			{
				posScrollH = value;
				EventArgs e = new EventArgs();
				if (HScrollMove != null)
					HScrollMove(this, e);
			}
			get
			{
				return posScrollH;
			}
		}

		public void SetInstanceControl(InstanceControl instanceControl)
		{
			this.instanceControl = instanceControl;
		}
	}
}
