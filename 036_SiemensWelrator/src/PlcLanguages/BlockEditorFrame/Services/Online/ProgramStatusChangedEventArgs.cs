/*
 * Event data carrying a program status change together with its reason, both set once in the
 * constructor and read-only afterwards.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
	public class ProgramStatusChangedEventArgs : EventArgs
	{
		public ProgramStatusChangedEventArgs(ProgramStatusChange change, ProgramStatusChangedReason reason)
		{
			this.Change = change;
			this.Reason = reason;
		}

		public ProgramStatusChange Change { get; }
        
        public ProgramStatusChangedReason Reason { get; }
	}
}
