using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>A receiver of the window commands (WM_COMMAND) the workbench sends to the snap-in's windows.</summary>
	public interface IMessageTarget
	{
		/// <summary>Handles the command; false where it is not meant for the receiver.</summary>
		bool ProcessWMCommand(ref Message m);
	}
}
