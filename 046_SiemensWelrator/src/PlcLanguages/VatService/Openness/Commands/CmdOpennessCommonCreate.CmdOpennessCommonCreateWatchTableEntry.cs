using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Commands;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Resources;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    /// <summary>
    /// The command for adding a row to an <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Businesslogic.WatchTable"/>.
    /// </summary>
    internal class CmdOpennessCommonCreateWatchTableEntry : CmdAddRow
    {
        //commands for the ExecuteChanges stage
        protected IEngineeringStateOpns m_EngineeringState;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="service">The VatService in the M-Bridge/CAEX-Layer</param>
        /// <param name="engineeringState">The m_EngineeringState which holds the information in which state the project is in</param>
        public CmdOpennessCommonCreateWatchTableEntry(IVatService service, IEngineeringStateOpns engineeringState) : base(service)
        {
            // The value is stored without a null check. It is the engineering state that
            // CmdOpennessCommonCreate supplies.
            m_EngineeringState = engineeringState;
        }

        /// <summary>Determines whether the <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Commands.CommandBase"/> is responsible for the given object and <see cref="T:Siemens.Automation.CommonServices.ICommand"/>.
        /// A command is responsible if for a given <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object which could be
        /// queried for a description, which can be used in the undo or redo string.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed by the <see cref="T:Siemens.Automation.CommonServices.CommandProcessor"/></param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="T:System.VatServiceInvalidOperationException">The execution of commands with the commandId is not assumed.</exception>
        /// <returns>
        /// <c>True</c> if the <see cref="T:Siemens.Automation.CommonServices.CommandBase"/> is responsible for the <see cref="T:Siemens.Automation.CommonServices.ICommand"/> and object, 
        /// otherwise <c>false</c>.
        /// </returns>
        [Localizable(false)]
        public override bool IsResponsible(ICommand command)
        {
            // Any command with the right ID is claimed. The command objects are checked later in
            // CheckCommand.
            if (command == null)
                throw new ArgumentNullException("command");

            // VatServiceTestCase_vi
            if ("Common.Create" != command.CommandID)
            {
                throw new
                    VatServiceInvalidOperationException("The execution of commands with the CommandId " +
                        command.CommandID +
                        " is not supported.");
            }

            return true;
        }

        internal override void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("Common.Create" != command.CommandID)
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
        protected override IVarTableInternal GetTableFromCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A null list gives no table. An empty list still throws at index 0.
            if (command.CommandObjects == null)
            {
                return null;
            }

            // Remark: We can directly get the content of the variable table because commands are never called
            //         at the same time in different threads.
            BrowsableWatchTable browsableWT = (BrowsableWatchTable)(command.CommandObjects[0]);
            // The first command object must be a BrowsableWatchTable. The cast throws
            // InvalidCastException otherwise.
            return browsableWT.Table;
        }


        /// <summary>The execution of the AddTableLine.</summary>
        /// <remarks>Method URS-ID: assigned</remarks>
        /// <param name="command">Command to be executed.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <returns>
        /// <see cref="T:Siemens.Automation.CommonServices.CommandResult"/>.
        /// </returns>
        public override CommandResult ExecuteChanges(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The base class adds the row, and its ReturnValue must be a VarLine.
            CommandResult result = base.ExecuteChanges(command);

            BrowsableWatchTable browsableWT = (BrowsableWatchTable)command.CommandObjects[0];
            VarLine varLine = (VarLine)result.ReturnValue;
            // Without a Type argument, the new row is wrapped as a WatchTableEntry.
            string type = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry";

            if (command.Arguments != null)
            {
                if (command.Arguments["Type"] != null)
                {
                    type = command.Arguments["Type"].ToString();
                }
            }
            // Only the exact comment type name produces a comment line. Every other value produces
            // a normal watch table entry.
            if (type == "Siemens.Simatic.PlcLanguages.VatService.Openness.TableCommentEntry")
            {
                varLine.IsCommentLine = true;

                TableCommentEntry opnsBrowsable = new TableCommentEntry(varLine, browsableWT);
                result.ReturnValue = opnsBrowsable;
            }
            else
            {
                WatchTableEntry opnsBrowsable = new WatchTableEntry(varLine, browsableWT);
                result.ReturnValue = opnsBrowsable;
            }
            return result;
        }
    }
}
