/*
 * Shows a Win32 edit-control balloon tip next to the parent control, using the text, title and
 * icon held by BalloonTooltipCore. Show fills an EDITBALLOONTIP structure and copies it to
 * unmanaged memory. It then sends EM_SHOWBALLOONTIP to the parent's handle and frees the copy.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	public class EditBalloonTooltip : BalloonTooltipCore
	{		
		public EditBalloonTooltip()
		{
			//Add initial values to balloon.
			base.Text = "Balloon Tooltip Control Display Message";
			base.Title = "Balloon Tooltip Message";
			base.TooltipIcon = TooltipIcon.Info;
		}

		public EditBalloonTooltip( Control parent ) : base( parent )
		{
			//Add initial values to balloon.
			base.Text = "Edit Balloon Tooltip Control Display Message";
			base.Title = "Edit Balloon Tooltip Message";
			base.TooltipIcon = TooltipIcon.Info;
		}

		/// <summary>
		/// Display's an edit balloon next to the control.
		/// </summary>
		public void Show()
		{
			EDITBALLOONTIP tipToShow = new EDITBALLOONTIP();
			// cbStruct must hold the structure's marshaled size, as the message requires.
			tipToShow.cbStruct = Marshal.SizeOf(tipToShow);

			tipToShow.pszText = base.Text;
			tipToShow.pszTitle = base.Title;
			tipToShow.ttiIcon = (int)base.TooltipIcon;

			IntPtr ptrStruct = Marshal.AllocHGlobal( Marshal.SizeOf( tipToShow ) );
			Marshal.StructureToPtr( tipToShow, ptrStruct, false );

			// SendMessage is synchronous, so the unmanaged copy can be freed as soon as it
			// returns.
			User32.SendMessage( base.ParentControl.Handle, WindowsMessages.EM_SHOWBALLOONTIP, 0, ptrStruct);
			// DestroyStructure releases the marshaled strings before FreeHGlobal releases the
			// block itself.
			Marshal.DestroyStructure( ptrStruct, typeof( EDITBALLOONTIP ) );
			Marshal.FreeHGlobal( ptrStruct );
		}
	}
}
