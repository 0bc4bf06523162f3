/*
 * Relays an incoming command to a sub-command with a different command ID. The payload becomes the
 * only command object, and the command processor loaded from the working context's DLC manager
 * runs and updates that sub-command. Both the processor and the sub-command are built on first use
 * and reused afterwards, so later calls only replace the sub-command's arguments.
 */
using System;
using System.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// Command handler that will relay an incoming command to a new command.
	/// </summary>
	public class RelayCommand : UICommandHandler
	{
		private readonly string m_NewCommandID;
		private ICommandProcessor m_CommandProcessor;
		private ICommand m_SubCommand;

		#region Properties
		public IList CommandObjects { get; set; }
		public NameObjectCollection AdditionalArguments { get; set; }
		public ICommandTarget Target { get; set; }
		#endregion
		
		#region Constructors

		public RelayCommand(string commandID, object payload, string newCommandID) : base(commandID)
		{
			m_NewCommandID = newCommandID;
			// The payload is wrapped in a one-element array. Changes to CommandObjects only matter
			// before the sub-command is first built.
			CommandObjects = new[] {payload};
		}

		#endregion

		#region ICommandTarget Members

		public override CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// The result reported is the sub-command's CommandResult after the processor has run
			// it.
			return GetCommandProcessor(command).Execute(GetSubCommand(command)).CommandResult;
		}

		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			GetCommandProcessor(command).UpdateUI(updateUI, GetSubCommand(command));
			return true;
		}

		#endregion

		#region Private

		private ICommand GetSubCommand(ICommand command)
		{
			var arguments = command.Arguments;

			if (AdditionalArguments != null)
			{
				if (arguments == null)
				{
					// When the incoming command has no arguments, the additional collection itself
					// becomes the argument set.
					arguments = AdditionalArguments;
				}
				else
				{
					for (var i = 0; i < AdditionalArguments.Count; i++)
					{
						var entry = AdditionalArguments[i];
						arguments.Add((string)entry.Key, entry.Value);
					}
				}
			}
			
			// A cached sub-command keeps the command objects, target, ContextObject and
			// WorkingContext from its first build. Only its arguments are refreshed here.
			if (m_SubCommand != null)
			{
				m_SubCommand.Arguments = arguments;
				return m_SubCommand;
			}

			var returnValue = GetCommandProcessor(command).CreateCommand(m_NewCommandID, CommandObjects, arguments, Target);
			returnValue.ContextObject = command.ContextObject;
			returnValue.WorkingContext = command.WorkingContext;
			m_SubCommand = returnValue;
			return m_SubCommand;
		}

		private ICommandProcessor GetCommandProcessor(ICommand command)
		{
			// The processor is loaded from the first command's working context and then cached for
			// every later call.
			return m_CommandProcessor ?? (m_CommandProcessor = (ICommandProcessor)
			                                                   command.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor"));
		}

		#endregion
	}
}
