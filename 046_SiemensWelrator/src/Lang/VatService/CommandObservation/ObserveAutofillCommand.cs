/*
 * Observer for the grid's autofill-end command that brackets it with the table's
 * AutofillPreventsFlushing flag, setting the flag when the command starts and clearing it after
 * execution. After execution it first tells the service's autofill component that the fill is
 * complete and only then clears the flag. The affected table is found from the command's context
 * object.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// The class should intercept the DomainGrid.AutoFillEnd command to receive the completion feedback
    /// </summary>
    internal sealed class ObserveAutofillCommand : ObserveCommandBase
    {

        public ObserveAutofillCommand(IVatService service) : base(service)
        {
        }
        
        public override void OnCommandStarted(ICommand command)
        {
            Check(command, "DomainGrid.AutoFillEnd");

            var varTable = GetVarTableChangedByCommand(command);
            if (varTable == null)
            {
                return;
            }

            varTable.AutofillPreventsFlushing = true;
        }
        
        public override void OnCommandExecuted(ICommand command)
        {
            Check(command, "DomainGrid.AutoFillEnd");
            
            // Service is cast to the concrete VatService class, and the cast throws
            // InvalidCastException for any other IVatService implementation; the completion call
            // runs even when no opened table is found.
            var vatServiceAutoFill = ((Siemens.Welrator.PlcLanguages.VatService.VatService) Service).VatServiceAutoFill;
            vatServiceAutoFill.OnAutofillCompleted();
            
            var varTable = GetVarTableChangedByCommand(command);
            if (varTable == null)
            {
                return;
            }

            varTable.AutofillPreventsFlushing = false;
        }

        /// <summary>
        /// Returns null unless the context object is an ICoreObject of the VarTableData type;
        /// otherwise it returns the opened table that the service holds for that object, cast to
        /// IVarTableInternal.
        /// </summary>
        private IVarTableInternal GetVarTableChangedByCommand(ICommand command)
        {
            if (!(command.ContextObject is ICoreObject iCoreObject))
            {
                return null;
            }

            if (!iCoreObject.IsTypeOf(VarTableData.FullName))
            {
                return null;
            }

            var theVarTable =(IVarTableInternal) ((Siemens.Welrator.PlcLanguages.VatService.VatService) Service).GetOpenedVarTable(iCoreObject);
            return theVarTable;
        }   
    
    
    }
}
