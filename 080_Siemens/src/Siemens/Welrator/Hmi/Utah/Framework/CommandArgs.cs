using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A command routed to its targets: its id and arguments.
	/// </summary>
	public class CommandArgs : EventArgs
	{
		public CommandArgs(string commandID, object arguments)
		{
			this.CommandID = commandID;
			this.Arguments = arguments;
		}

		public string CommandID { get; }
		public object Arguments { get; set; }
	}
}
