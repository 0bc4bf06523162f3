using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Base class for command handling.
    /// </summary>
    internal abstract class CommandBase : ICommandTarget
    {
        /// <summary>
        /// Non-null for the lifetime of the command, enforced by the constructor.
        /// </summary>
        internal IVatService Service { get; }

        protected CommandBase(IVatService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            Service = service;
        }

        /// <summary>
        /// A null table, view or grid handler is skipped silently, so this can be called before a
        /// view exists.
        /// </summary>
        internal void InvokeGridActionBeginUpdate(IVarTableInternal table)
        {
            if (table == null)
            {
                return;
            }

            // Must be paired with InvokeGridActionEndUpdate on the same table so the grid resumes
            // updating.
            table.VarTableView?.GridActionHandler?.InvokeGridActionBeginUpdate();
        }

        /// <summary>
        /// The counterpart of InvokeGridActionBeginUpdate, with the same null tolerance.
        /// </summary>
        internal void InvokeGridActionEndUpdate(IVarTableInternal table)
        {
            if (table == null)
            {
                return;
            }

            table.VarTableView?.GridActionHandler?.InvokeGridActionEndUpdate();
        }

        /// <summary>
        /// Executes the operation and returns the result of command execution.
        /// </summary>
        /// <param name="command">An <see cref="Siemens.Automation.CommonServices.ICommand"/> instance that is identified for execution.</param>
        /// <returns>The result of the command execution.</returns>
        public abstract CommandResult Execute(ICommand command);

        /// <summary>
        /// Queries the descriptions of a command implemented in the <c>ICommandTarget</c> interface.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="simpleDescription">Simple description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="detailedDescription">Detailed description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="tooltipText">Tooltip text string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        public abstract void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText);

        /// <summary>
        /// Gets the undo behavior of the command target regarding a specific command as <see cref="T:Siemens.Automation.CommonServices.TargetUndoBehavior"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The command.</returns>
        public abstract TargetUndoBehavior GetUndoBehavior(ICommand command);

        /// <summary>
        /// Determines whether the object implementing the <c>ICommandTarget</c> interface is responsible for
        /// an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> command.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <returns>
        /// <c>true</c>, if the command target is responsible for the command; otherwise,<c>false</c>.
        /// </returns>
        public abstract bool IsResponsible(ICommand command);

        /// <summary>
        /// Updates the UI of the menu item using the interface <c>ICommandUIUpdate</c> to communicate.
        /// </summary>
        /// <param name="command">The command to query its description, as an
        /// <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="updateUi">The UI of the command as the <see cref="T:Siemens.Automation.CommonServices.ICommandUIUpdate"/> interface.</param>
        /// <returns>
        /// <c>true</c> if UI is updated; otherwise,<c>false</c>.
        /// </returns>
        public abstract bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi);

        /// <summary>
        /// Creates the macro representation, as a string, of the command target regarding a specific command.
        /// The UndoBehavior of the command target must not be TargetUndoBehavior.NonUndoable.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The macro to create.</returns>
        public virtual string CreateMacro(ICommand command)
        {
            //VAT has no macro commands
            return string.Empty;
        }
    }
}
