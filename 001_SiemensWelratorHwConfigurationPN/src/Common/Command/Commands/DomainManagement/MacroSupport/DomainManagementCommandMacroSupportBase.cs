using System;
using System.IO;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport
{
    /// <summary>
    /// Base class for the command macro support of domain management commands.
    /// </summary>
    internal abstract class DomainManagementCommandMacroSupportBase : CommandMacroSupport
    {
        /// <summary>
        /// The stream writer is handed to the base, which exposes it as MacroStreamWriter for all
        /// macro output.
        /// </summary>
        protected DomainManagementCommandMacroSupportBase(StreamWriter streamWriter)
            : base(streamWriter)
        { }

        /// <summary>
        /// The text to create a macro
        /// </summary>
        protected abstract string CreateMacroText { get; }

        /// <summary>
        /// The text to initialize the command in a macro
        /// </summary>
        protected abstract string InitCommandText { get; }

        #region IPNCommandMacroSupport Members

        /// <summary>
        /// Creates the macro.
        /// </summary>
        /// <param name="command">The command for which the macro should be created</param>
        /// <param name="baseCommand">basecommand</param>
        /// <returns>A macro string</returns>
        /// <exception cref="ArgumentNullException">Thrown when command is null.</exception>
        public override string CreateMacro(Automation.CommonServices.ICommand command, IBaseCommand baseCommand)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (baseCommand == null) throw new ArgumentNullException(nameof(baseCommand));

            // A baseCommand that is not IPNBaseCommand throws. A mismatched id or a missing
            // parameter produces no output and no error.
            if (baseCommand is IPNBaseCommand pnCommand)
            {
                // the command that calls the macro creation must be the same that's given.
                // don't check the given baseCommand in macro creation
                if (command.CommandID == baseCommand.CommandId)
                {
                    if (pnCommand.CommonCommandParameter != null)
                    {
                        // initialize common commands if necessary
                        InitMacroIfNecessary(pnCommand.CommonCommandParameter);

                        // Items are numbered from 0 in insertion order, giving variable names such
                        // as GetRingsCommandItem0 and GetRingsCommandItem1.
                        var itemIndex = 0;
                        foreach (var item in baseCommand.Items)
                        {
                            item.CreateMacro(itemIndex++, MacroStreamWriter);
                        }
                        // The CanExecute/Execute block comes last, so every item is added before
                        // execution in the replayed script.
                        MacroStreamWriter.WriteLine(CreateMacroText);
                    }
                }
            }
            else
            {
                throw new System.ArgumentException("baseCommand must be IPNBaseCommand!");
            }

            // Output is written to the stream; the returned string is always empty.
            return string.Empty;
        }

        private void InitMacroIfNecessary(CommonInterface.Commands.ICommonCommandParameter commandPar)
        {
            if (commandPar.IsInitMacroNecessary(GetType()))
            {
                // get initialization string
                MacroStreamWriter.WriteLine(InitCommandText);
            }
        }
        #endregion
    }
}
