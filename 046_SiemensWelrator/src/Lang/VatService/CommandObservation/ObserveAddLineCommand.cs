/*
 * Observer for the add-row and insert-row commands. After either command runs, it moves the grid
 * cursor in the table's open view to the line the command returned; it does nothing when the
 * command starts.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
   internal sealed class ObserveAddLineCommand : ObserveCommandBase
    {
        public ObserveAddLineCommand(IVatService service) : base(service)
        {
        }

        public override void OnCommandStarted(ICommand command)
        {
        }

        public override void OnCommandExecuted(ICommand command)
        {
            Check(command);
            
            // A return value that is not a VarLine, including null, ends the handling without an
            // error; the cursor moves only when the table has a view open.
            var newLine = command.CommandResult.ReturnValue as VarLine;
            if (newLine == null)
            {
                return;
            }

            if (newLine.Table.VarTableView != null)
            {
                newLine.Table.VarTableView.InvokeGridActionSetCursorToColumnAndRow(newLine);
            }
        }

       /// <summary>
       /// Throws for a null command or for any ID other than the two accepted ones.
       /// </summary>
       private void Check(ICommand command)
       {
           if (command == null)
           {
               throw new ArgumentNullException(nameof(command));
           }
           
           if (!"IECPL.VatService.AddRow".Equals(command.CommandID) && 
               !"IECPL.VatService.InsertRow".Equals(command.CommandID))
           {
               throw new ArgumentException("The command with the command ID " + command.CommandID + " has not the expected command ID " + "IECPL.VatService.AddRow" + "or" + "IECPL.VatService.InsertRow" + ".");
           }
       }
    }
}
