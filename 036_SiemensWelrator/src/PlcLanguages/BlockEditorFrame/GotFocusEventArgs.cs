/*
 * Event data pairing the tab-key direction by which focus arrived with the original event
 * arguments, both fixed at construction.
 */
using System;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	public class GotFocusEventArgs : EventArgs
	{
		public TabKeyDirection TabNavigation { get; }
		public EventArgs EventArgs { get; }
		
		public GotFocusEventArgs(TabKeyDirection navigation, EventArgs eventArgs)
		{
			this.EventArgs = eventArgs;
			this.TabNavigation = navigation;
		}
	}
}
