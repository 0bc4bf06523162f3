using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Commands;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Resources;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    /// <summary>
    /// The command for adding a row to an <see cref="T:Siemens.Simatic.PlcLanguages.VatService.Businesslogic.ForceTable"/>.
    /// </summary>
    internal class CmdOpennessCommonCreateForceTableEntry : CmdAddRow
    {
        //commands for the ExecuteChanges stage

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="service">The VatService in the M-Bridge/CAEX-Layer</param>
        public CmdOpennessCommonCreateForceTableEntry(IVatService service) : base(service)
        {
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
            // Any command with the right ID is claimed. The command objects are not checked here.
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

            // A null list gives no table. An empty list still fails at index 0 below.
            if (command.CommandObjects == null)
            {
                return null;
            }

            // Remark: We can directly get the content of the variable table because commands are never called
            //         at the same time in different threads.
            BrowsableForceTable browsableFT = (BrowsableForceTable)(command.CommandObjects[0]);
            // The cast requires the force table's Table to be a concrete VarTable. Any other
            // implementation throws InvalidCastException.
            VarTable varTable = (VarTable)browsableFT.Table;
            return varTable;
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

            // The base class adds the row first. Its ReturnValue must be a VarLine for the
            // wrapping below.
            CommandResult result = base.ExecuteChanges(command);

            BrowsableForceTable browsable = (BrowsableForceTable)command.CommandObjects[0];
            VarLine varLine = (VarLine)result.ReturnValue;
            // This is the default wrapper type when the Type argument is missing or null.
            string type = "Siemens.Simatic.PlcLanguages.VatService.Openness.ForceTableEntry";

            if (command.Arguments != null)
            {
                if (command.Arguments["Type"] != null)
                {
                    type = command.Arguments["Type"].ToString();
                }
            }
            // The requested type is matched by exact full name. Any other value, even a misspelled
            // comment type, produces a normal ForceTableEntry.
            if(type == "Siemens.Simatic.PlcLanguages.VatService.Openness.TableCommentEntry")
            {
                // The flag is set before the wrapper is built, so the TableCommentEntry sees a
                // line that is already a comment.
                varLine.IsCommentLine = true;

                TableCommentEntry opnsBrowsable = new TableCommentEntry(varLine, browsable);
                result.ReturnValue = opnsBrowsable;
            }
            else
            {
                ForceTableEntry opnsBrowsable = new ForceTableEntry(varLine, browsable);
                result.ReturnValue = opnsBrowsable;
            }
            return result;
        }
    }
}
