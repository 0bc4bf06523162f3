/*
 * Carries the target object of a source import and whether the notification marks its start or its
 * end; Finished is simply the negation of Started.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;



namespace Siemens.Welrator.PlcLanguages.Compiler
{
	public sealed class SourceImportNotificationEventArgs : EventArgs
	{
		public ICoreObject Target
		{
			get;
			private set;
		}

		public bool Started
		{
			get;
			private set;
		}

		public bool Finished
		{
			get
			{
				return !this.Started;
			}
		}

		public SourceImportNotificationEventArgs(ICoreObject target, bool started)
		{
			this.Target = target;
			this.Started = started;
		}
	}
}
