using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Commands;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    /// <summary>
    /// This wraps the common delete command. When the first object is a BrowsableWatchTable, each
    /// entry point replaces it in place with its core object before delegating, so that the common
    /// command sees the object type it handles.
    /// </summary>
    internal class CmdOpennessCommonDelete : CommandBase
    {
        internal CmdCommonDelete CmdCommonDeleteTable
        {
            get
            {
                if (m_CmdCommonDeleteTable == null)
                {
                    m_CmdCommonDeleteTable = new CmdCommonDelete(Service);
                }
                return m_CmdCommonDeleteTable;
            }
        }

        private CmdCommonDelete m_CmdCommonDeleteTable;
        private IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="service">The VatService in the M-Bridge/CAEX-Layer</param>
        /// <param name="opnsUndoDescriptionProvider">The m_OpnsUndoDescriptionProvider for the CmDomainUpdateProperty, is only here because of the Mbridge/CaexLayer</param>
        public CmdOpennessCommonDelete(IVatService service, IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider) : base(service)
        {
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        /// <summary>Checks the input command</summary>
        /// <remarks>Method URS-ID: missing</remarks>
        /// <param name="command">Command which is used.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">Thrown when commands are executed without command objects.</exception>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Only Common.Delete is accepted. The comparison is exact and case-sensitive.
            if ("Common.Delete" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " +
                        command.CommandID +
                        " is not supported.");
            }
            if ((command.CommandObjects == null) || (command.CommandObjects.Count == 0))
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " +
                    command.CommandID +
                    " without command objects is not supported.");
            }
        }

        /// <summary>
        /// Determines if the command should be executed in opns context.
        /// </summary>
        /// <param name="command">The command to check</param>
        /// <returns>returns true when execution should be in opns context else false</returns>
        private bool IsOpnsDeleteTableCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            bool result = false;
            // The type is compared by exact full name, so a subclass of BrowsableWatchTable does
            // not count as a table delete.
            if (command.CommandObjects.Count > 0 && command.CommandObjects[0] != null && command.CommandObjects[0].GetType().ToString() == typeof(BrowsableWatchTable).ToString())
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// This method returns the CoreObject contained in the Arguments of the OpnsCommand
        /// </summary>
        /// <param name="command">The command to check</param>
        /// <returns>the coreobject contained in the CommandObjects or null</returns>
        private ICoreObject GetCoreObjectFromOpnsCommandArguments(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            ICoreObject coreObject = null;
            // The cast throws for anything but a BrowsableWatchTable. Callers reach here only
            // after IsOpnsDeleteTableCommand returned true.
            BrowsableWatchTable opnsObject = (BrowsableWatchTable)command.CommandObjects[0];
            if (opnsObject != null)
            {
                coreObject = opnsObject.CoreObject;
            }
            return coreObject;           
        }

        /// <summary>The execution of Common.Delete.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed by the command processor.</param>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands without command objects is not assumed.</exception>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <returns>
        /// <see cref="T:Siemens.Automation.CommonServices.CommandResult"/>.
        /// </returns>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
                 
            CheckCommand(command);

            CommandResult commandResult = new CommandResult(Automation.CommonServices.CommandReturnCodes.Success);
            // After this replacement the first object is a core object. Later calls with the same
            // command skip the unwrapping because the type check no longer matches.
            if(IsOpnsDeleteTableCommand(command))
            {
                command.CommandObjects[0] = GetCoreObjectFromOpnsCommandArguments(command); 
            }
            // Every delete goes through the common command, whether or not the object was
            // unwrapped.
            commandResult = CmdCommonDeleteTable.Execute(command);
            return commandResult;
        }

        /// <summary>Determines whether the <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Commands.CommandBase"/> is responsible for the given object and <see cref="T:Siemens.Automation.CommonServices.ICommand"/>.
        /// A command is responsible if for a given <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object which could be
        /// queried for a description, which can be used in the undo or redo string.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed by the <see cref="T:Siemens.Automation.CommonServices.CommandProcessor"/></param>
        /// <returns>
        /// <c>True</c> if the <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Commands.CommandBase"/> is responsible for the <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object, 
        /// otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands without command objects is not assumed.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Already checked by CheckCommand.")]
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // VatServiceTestCase_xx
            CheckCommand(command);
            // This check also changes the command, so the common delete command sees the core
            // object whenever it is asked.
            if (IsOpnsDeleteTableCommand(command))
            {
                command.CommandObjects[0] = GetCoreObjectFromOpnsCommandArguments(command);
            }
            return CmdCommonDeleteTable.IsResponsible(command);
        }

        /// <summary>
        /// This method checks if the command is available.
        /// Updates the state of the UI Elements like the command menu.
        /// </summary>
        /// <param name="command">Command to check if its availiable.</param>
        /// <param name="updateUi">Update to ui after updated.</param>
        /// <returns>
        /// True, if the ICommand is responsible for the specified command!
        /// </returns>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands without command objects is not assumed.</exception>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Already checked by CheckCommand.")]
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }

            // VatServiceTestCase_viii
            CheckCommand(command);

            bool result = false;
            // The command is unwrapped before the UI check for the same reason as in Execute.
            if (IsOpnsDeleteTableCommand(command))
            {
                command.CommandObjects[0] = GetCoreObjectFromOpnsCommandArguments(command);
            }
            result = CmdCommonDeleteTable.UpdateCommandUI(command, updateUi);
            return result;
        }

        /// <summary>Description of the Common.Delete command.</summary>
        /// <remarks>Method URS-ID: missing</remarks>
        /// <param name="command">A command for which a description is supposed to be returned.</param>
        /// <param name="simpleDescription">The simple description of Common.Delete command as string which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <param name="detailedDescription">The detailed description of Common.Delete command as string which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <param name="tooltipText">The description of Common.Delete command as string to be used as a tooltip text in ui which can contain
        /// placeholders defined in <see cref="T:Siemens.Automation.Basics.MultilingualTextEditor"/>.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Already checked by CheckCommand.")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "as per design.")]
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);

                      
            // Unlike the other entry points, this method does not unwrap. A watch table object
            // gets its description from the injected provider, and anything else goes to the
            // common delete command.
            if (!IsOpnsDeleteTableCommand(command))
            {
                CmdCommonDeleteTable.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }
            else
            {
                // m_OpnsUndoDescriptionProvider is set here because of the Caex-Layer conception which causes a chicken-and-egg situation
                simpleDescription = detailedDescription = tooltipText =
                    m_OpnsUndoDescriptionProvider.GetDescription(command);
            }
        }

        /// <summary>
        /// Gets the undo behavior.
        /// </summary>
        /// <param name="command">The command for which the description is supposed to be returned.</param>
        /// <returns>
        /// The undo behavior
        /// </returns>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands without command objects is not assumed.</exception>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Already checked by CheckCommand.")]
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);

            // The command is unwrapped first so that the common command decides the undo behavior
            // from the core object.
            if (IsOpnsDeleteTableCommand(command))
            {
                command.CommandObjects[0] = GetCoreObjectFromOpnsCommandArguments(command);
            }
            TargetUndoBehavior result = CmdCommonDeleteTable.GetUndoBehavior(command);
            return result;
        }
    }
}
