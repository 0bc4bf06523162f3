using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A command routed to its targets: its id and arguments; or, with UpdateUI (or UpdateToolTip)
	/// set, the question to the targets whether the command's menu entry or button is enabled
	/// (StateIfNotAvailable and StateIfNotHandled answer it when the service named by Type2Load is
	/// not there or nobody handles it). ForceLoad starts the service named by Type2Load first.
	/// </summary>
	public class CommandArgs : EventArgs
	{
		public CommandArgs(string commandID, params object[] arguments)
			: this(commandID, null, null, false, false, false, false, arguments)
		{
		}

		public CommandArgs(string commandID, string type2Load, bool forceLoad, params object[] arguments)
			: this(commandID, null, type2Load, forceLoad, false, false, false, arguments)
		{
		}

		public CommandArgs(string commandID, string commandExt, string type2Load, bool forceLoad, bool updateUI,
			bool stateIfNotHandled, bool stateIfNotAvailable, object[] arguments)
		{
			this.CommandID = commandID;
			this.CommandExt = commandExt;
			this.Type2Load = type2Load;
			this.ForceLoad = forceLoad;
			this.UpdateUI = updateUI;
			this.StateIfNotHandled = stateIfNotHandled;
			this.StateIfNotAvailable = stateIfNotAvailable;
			this.Arguments = arguments;
		}

		public string CommandID { get; }
		public string CommandExt { get; }
		public string Type2Load { get; }
		public bool ForceLoad { get; }
		public bool UpdateUI { get; }
		public bool UpdateToolTip { get; set; }
		public bool StateIfNotHandled { get; }
		public bool StateIfNotAvailable { get; }

		/// <summary>True for a command to execute (not an enablement or tool tip query).</summary>
		public bool IsCommand
		{
			get { return !this.UpdateUI && !this.UpdateToolTip; }
		}

		public object[] Arguments { get; set; }
	}
}
