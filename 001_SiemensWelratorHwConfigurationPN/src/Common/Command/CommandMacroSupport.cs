/*
 * Generates macro source text for a command by writing C# statements to one StreamWriter.
 * CreateMacro finds the command's interface by reflection and turns its name into a local variable
 * name. It can then write a declaration that obtains the command from a factory, followed by a
 * Reset call, the lines each item writes and a guarded Execute call. WriteCommandHeader and
 * WriteCommandFooter are separate calls that bracket one command's output with marker comment
 * lines, so the caller decides the order in which the body is wrapped.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    internal class CommandMacroSupport : ICommandMacroSupport
    {
        internal CommandMacroSupport(StreamWriter streamWriter)
        {
            // Every write in this class goes to this writer, so it must be non-null from the
            // start.
            this.MacroStreamWriter = streamWriter ?? throw new ArgumentNullException("streamWriter");
        }

        public StreamWriter MacroStreamWriter { get; }

        public virtual string CreateMacro(ICommand command, IBaseCommand baseCommand)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (baseCommand == null)
            {
                throw new ArgumentNullException("baseCommand");
            }

            // Picks the first interface of the concrete command type that is not IPNBaseCommand
            // and itself inherits an interface with IBaseCommand's simple name; GetInterface
            // matches by name, not by type identity.
            var type = baseCommand.GetType().GetInterfaces()
                                  .FirstOrDefault(t => t != typeof(IPNBaseCommand) && (t.GetInterface(typeof(IBaseCommand).Name) != null));
            if (type == null)
            {
                throw new ArgumentException("baseCommand must be IBaseCommand derived type!");
            }

            var commandInterfaceName = type.Name;
            if (string.IsNullOrEmpty(commandInterfaceName) || (!char.IsLetter(commandInterfaceName[0])) || char.IsLower(commandInterfaceName[0]))
            {
                throw new ArgumentException(baseCommand.GetType().Name + " type does not fit the naming convention");
            }

            var commandVariableName = CreateCommandVariableName(commandInterfaceName);

            // Only a command whose id matches this command object writes anything; on a mismatch
            // or a missing common parameter the call returns without output.
            if (baseCommand is IPNBaseCommand pnBaseCommand)
            {
                if ((command.CommandID == baseCommand.CommandId) && (pnBaseCommand.CommonCommandParameter != null))
                {
                    this.InitMacroIfNecessary(pnBaseCommand.CommonCommandParameter, commandInterfaceName, commandVariableName);
                    this.WriteMacroBody(baseCommand, commandVariableName);
                }
            }
            else
            {
                throw new ArgumentException("baseCommand must be IPNBaseCommand!");
            }

            // The result is always an empty string; the macro text goes only to the stream.
            return string.Empty;
        }

        public void WriteCommandHeader(string commandId)
        {
            if (commandId == null)
            {
                throw new ArgumentNullException("commandId");
            }

            this.MacroStreamWriter.WriteLine("// >>>> Start of command {0}", commandId);
        }

        public void WriteCommandFooter(string commandId)
        {
            if (commandId == null)
            {
                throw new ArgumentNullException("commandId");
            }

            this.MacroStreamWriter.WriteLine("// <<<< End of command {0}", commandId);
            // The blank line separates consecutive commands in the macro.
            this.MacroStreamWriter.WriteLine();
        }

        private void InitMacroIfNecessary(ICommonCommandParameter commandPar, string commandInterfaceName, string commandVariableName)
        {
            if (commandPar == null)
            {
                throw new ArgumentNullException("commandPar");
            }

            // When the parameter reports that no initialization is needed for this support type,
            // no declaration is written and the body refers to the variable by name alone.
            if (commandPar.IsInitMacroNecessary(this.GetType()))
            {
                this.MacroStreamWriter.WriteLine("{0} {1} = m_CommonCommandFactory.CreateCommand<{0}>();",
                    commandInterfaceName,
                    commandVariableName);
            }
        }

        private void WriteMacroBody(IBaseCommand baseCommand, string commandVariableName)
        {
            this.MacroStreamWriter.WriteLine("{0}.Reset();", commandVariableName);

            var itemIndex = 0;
            // Items receive a zero-based position in the order of the Items collection, for
            // example 0, 1 and 2 for three items.
            foreach (var item in baseCommand.Items)
            {
                item.CreateMacro(itemIndex++, this.MacroStreamWriter);
            }

            // The braces are doubled so the format call emits a literal opening brace.
            this.MacroStreamWriter.WriteLine("if({0}.CanExecute()) {{", commandVariableName);
            this.MacroStreamWriter.WriteLine("\t{0}.Execute();", commandVariableName);
            this.MacroStreamWriter.WriteLine("}");
        }

        private string CreateCommandVariableName(string interfaceName)
        {
            string commandVariableName = interfaceName;
            if (interfaceName.StartsWith("I") && interfaceName.Length > 1)
            {
                commandVariableName = interfaceName.Substring(1);
            }

            return commandVariableName.Substring(0, 1).ToLowerInvariant() + commandVariableName.Substring(1);
        }
    }
}
