/*
 * Builds a new CommandResult for each outcome code. The value passed in rides along as the
 * result's return value, and only the rollback variant can also carry a recoverable exception.
 */
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	public static class CommandResults
	{
		#region Result creation

		public static CommandResult NotHandled()
		{
			return new CommandResult(CommandReturnCodes.NotHandled);
		}

		/// <summary>
		/// Each call creates a new instance. CommandTargetBase calls these factories once and keeps
		/// the results in shared static fields.
		/// </summary>
		public static CommandResult Handled(object returnValue = null)
		{
			return new CommandResult(CommandReturnCodes.Handled, returnValue);
		}

		/// <summary>
		/// Error occurred: rollback command.
		/// </summary>
		public static CommandResult ErrorRollback(object returnValue = null, Automation.Basics.RecoverableException exception = null)
		{
			// The exception is assigned after construction, so the default null argument leaves
			// the result without an exception.
			return new CommandResult(CommandReturnCodes.ErrorRollback, returnValue)
			       {
				       Exception = exception
			       };
		}

		/// <summary>
		/// Error occurred: abort command.
		/// </summary>
		public static CommandResult ErrorAbort(object returnValue = null)
		{
			return new CommandResult(CommandReturnCodes.ErrorAbort, returnValue);
		}

		/// <summary>
		/// Error occurred.
		/// </summary>
		public static CommandResult Error(object returnValue = null)
		{
			return new CommandResult(CommandReturnCodes.Error, returnValue);
		}
		#endregion
	}
}
