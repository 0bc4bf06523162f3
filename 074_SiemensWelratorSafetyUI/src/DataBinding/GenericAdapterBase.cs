namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Generic adapter base implementation that represents an adapter for a specific property
    /// of the <see cref="IFCpu"/>.
    /// </summary>
    /// <typeparam name="T">Type of the adapters property.</typeparam>
    internal abstract class GenericAdapterBase<T> : BaseAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericAdapterBase{T}"/> class.
        /// </summary>
        /// <param name="fCpu">f-CPU object that represents the corresponding CPU.</param>
        /// <param name="commandProcessor">Command processor.</param>
        protected GenericAdapterBase(IFCpu fCpu, ICommandProcessor commandProcessor)
        {
            // Both dependencies are required up front, so every later use of FCpu and
            // CommandProcessor can skip null checks.
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            FCpu = fCpu;
            CommandProcessor = commandProcessor;
        }

        /// <summary>
        /// Gets the f-CPU representation object.
        /// </summary>
        protected IFCpu FCpu { get; }

        /// <summary>
        /// Gets the command processor.
        /// </summary>
        protected ICommandProcessor CommandProcessor { get; }

        /// <summary>
        /// Gets the type supported for the <see cref="PropertyValue"/>.
        /// </summary>
        protected sealed override Type PropertyType => typeof(T);

        /// <inheritdoc/>
        protected override bool ReadOnly => false;

        /// <summary>
        /// Sets the property value with a command with the given parameters.
        /// </summary>
        /// <param name="commandId">Command ID.</param>
        /// <param name="value">New value for the property.</param>
        /// <returns>Executed command.</returns>
        protected ICommand SetPropertyValueByCommand(string commandId, object value)
        {
            // Unsubscribe events while setting the property value
            UnsubscribeBaseAdapterEvent(PropertyName, FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());

            ICommand command;
            try
            {
                // The command is built fresh for each set, so no argument list carries over from an
                // earlier call.
                command = CommandProcessor.CreateCommand(commandId);
                command.Arguments.Add("ControllerTarget", FCpu.ExtractEncapsulatedCoreObject());
                // The cast to T throws an InvalidCastException before anything runs when the bound
                // value has the wrong type, for example an int reaching a toggle adapter.
                command.Arguments.Add("Value", (T)value);
                // The value is passed with input validation switched off for this command.
                command.Arguments.Add("RequiresInputValidation", false);
                // Execute returns the command that is used from here on, and that returned instance is
                // the one checked for a UI update.
                command = CommandProcessor.Execute(command);
            }
            finally
            {
                // Subscribe events again
                SubscribeBaseAdapterEvent(PropertyName, FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
            }

            // Check if the command needs a ui update.
            if (IsUIUpdateNeeded(command))
            {
                // The notification is raised only after resubscribing, and only when the command
                // asks for it.
                FirePropertyChanged();
            }

            return command;
        }

        /// <inheritdoc/>
        protected sealed override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally, so the base adapter is still disposed when the adapter
            // specific dispose or the unsubscribe throws.
            try
            {
                if (disposing)
                {
                    AdapterSpecificDispose();

                    // FProgramSettings is only touched when it exists; otherwise the unsubscribe
                    // step is skipped.
                    if (FCpu.HasFProgramSettings)
                    {
                        UnsubscribeBaseAdapterEvent(PropertyName, FCpu.FProgramSettings.ExtractEncapsulatedCoreObject());
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The adapter specific dispose.
        /// </summary>
        protected virtual void AdapterSpecificDispose()
        {
            // nothing to do for these adapters
        }
    }
}
