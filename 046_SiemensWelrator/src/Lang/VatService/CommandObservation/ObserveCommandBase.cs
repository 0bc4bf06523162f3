/*
 * Base class for command observers. It stores the required service and provides Check, which
 * derived observers call first to reject a null command or one whose ID differs from the expected
 * one.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.CommandObservation
{
    /// <summary>
    /// Common functionality of command observer
    /// </summary>
    internal abstract class ObserveCommandBase : IObserveCommand
    {
        public abstract void OnCommandStarted(ICommand command);

        public abstract void OnCommandExecuted(ICommand command);

        protected IVatService Service { get; }

        /// <summary>
        /// A null service is rejected here, so derived classes can use Service without checking it.
        /// </summary>
        protected ObserveCommandBase(IVatService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            Service = service;
        }

        protected void Check(ICommand command, string forExpectedCommandId)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (string.IsNullOrEmpty(forExpectedCommandId))
            {
                throw new ArgumentNullException(nameof(forExpectedCommandId));
            }
            
            // The comparison is ordinal and case-sensitive; for example, "domaingrid.autofillend"
            // does not match "DomainGrid.AutoFillEnd".
            if (!String.Equals(forExpectedCommandId, command.CommandID))
            {
                throw new ArgumentException("The command with the command ID " + command.CommandID + " has not the expected command ID " + forExpectedCommandId + ".");
            }
        }        
    }
}
