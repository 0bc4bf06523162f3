/*
 * Forwards window messages to the IMessageTarget given at construction. After default handling,
 * left-button-down and WM_COMMAND release the mouse capture and go to ProcessWMCommand. The
 * registered notify message goes to the target, as an IDaemon, along with the sender's window
 * handle.
 */
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	class AnyWindow : Control
	{
		IMessageTarget messageTarget;
		int WM_AUT_NOTIFY_MESSAGE = 0x3000;

		public AnyWindow(IMessageTarget messageTarget)
		{
		  // RegisterWindowMessage gives the same id for this string in every process, and that id
		  // replaces the initial value.
		  WM_AUT_NOTIFY_MESSAGE = User32.RegisterWindowMessage("AUT_NOTIFY_MESSAGE");
		  this.messageTarget = messageTarget;
		}

      protected override void Dispose(bool disposing)
	  {
		try 
		{
		  if (disposing)
		  {
			messageTarget = null;
		  }
		}
		finally
		{
		  base.Dispose(disposing);
		}
      }

      protected override void WndProc(ref Message m)
      {
		base.WndProc (ref m);

		switch(m.Msg)
		{
		  case (int)WM.LBUTTONDOWN:
		  case (int)WM.COMMAND:
			// Capture nach einem Click entfernen damit Extras wie Dialogbox außerhalb
			// von Simotion nicht vom Focuswechsel getriggert werden.
			User32.ReleaseCapture();	
			if(messageTarget != null)
			{
			  messageTarget.ProcessWMCommand(ref m);
			}
			break;
		}

		if (m.Msg==WM_AUT_NOTIFY_MESSAGE)
		  (messageTarget as IDaemon).Notification(m.HWnd);
	  }
	}
}
