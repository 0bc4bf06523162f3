namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.FrameApplication.ControlCommandRouting;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// A command dispatcher which dispatches ICommands to the active ControlCommandMediator/ corresponding command target
    /// that listens for commands issued by the <see cref="Control"/> that was specified in the constructor.
    /// </summary>
    public class ControlCommandDispatcher : ICommandTarget, IDisposable, ICommandTargetServiceProvider, IServiceProvider
    {
        #region fields

        private readonly ICommandTarget m_CommandTarget;
        private readonly ControlCommandMediatorInternal m_ControlComandMediator;
        private readonly Control m_Control;

        #endregion fields
        #region construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlCommandDispatcher"/> class.
        /// </summary>
        /// <param name="control">Control monitored by this command dispatcher.</param>
        /// <param name="workingContext">Working context query service.</param>
        /// <param name="commandTarget">Parent command target to use. Cannot be null.</param>
        public ControlCommandDispatcher(Control control, IWorkingContext workingContext, ICommandTarget commandTarget)
        {
            // All arguments are checked before any field is set, so no mediator is created for a
            // rejected call.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (commandTarget == null)
            {
                throw new ArgumentNullException("commandTarget");
            }

            m_Control = control;
            m_CommandTarget = commandTarget;
            // The mediator gets the same parent target. This dispatcher owns the mediator and
            // disposes it; the control and the parent target are not disposed here.
            m_ControlComandMediator = new ControlCommandMediatorInternal(control, workingContext, m_CommandTarget);
        }

        #endregion construction and destruction

        #region ICommandTarget

        string ICommandTarget.CreateMacro(ICommand command)
        {
            var commandTarget = GetCommandTarget(command);
            return commandTarget.CreateMacro(command);
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            var commandTarget = GetCommandTarget(command);
            return commandTarget.Execute(command);
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            var commandTarget = GetCommandTarget(command);
            commandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            var commandTarget = GetCommandTarget(command);
            return commandTarget.GetUndoBehavior(command);
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            var commandTarget = GetCommandTarget(command);
            return commandTarget.IsResponsible(command);
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            var commandTarget = GetCommandTarget(command);
            return commandTarget.UpdateCommandUI(command, updateUI);
        }

        private ICommandTarget GetCommandTarget(ICommand command)
        {
            // Commands go through the mediator unless the focused control asks otherwise. This
            // also covers the case where m_Control does not contain the focus, so the dispatch
            // behavior is never queried then.
            ControlCommandDispatchBehavior dispatchBehavior = ControlCommandDispatchBehavior.Translate;
            if (m_Control.ContainsFocus == true)
            {
                Control active = m_Control;

                // The loop walks down nested ContainerControls by ActiveControl until it reaches a
                // non-container. If some container has no active control, active becomes null, the
                // loop stops and no provider is found.
                for (ContainerControl childContainer = active as ContainerControl; childContainer != null; childContainer = active as ContainerControl)
                {
                    active = childContainer.ActiveControl;
                }

                // Only the innermost focused control is asked for a dispatch behavior. Containers
                // above it that implement the provider are skipped.
                IControlCommandDispatchBehaviorProvider provider = active as IControlCommandDispatchBehaviorProvider;

                if (provider != null)
                {
                    dispatchBehavior = provider.GetDispatchBehavior(command);
                }
            }

            // Translate uses the mediator and Direct goes straight to the parent target. Every
            // other behavior ends at NullCommandTarget, which answers without running anything.
            switch (dispatchBehavior)
            {
                case ControlCommandDispatchBehavior.Translate:
                    return m_ControlComandMediator;
                case ControlCommandDispatchBehavior.Direct:
                    return m_CommandTarget;
                default:
                    return NullCommandTarget.Instance;
            }
        }

        #endregion ICommandTarget
        #region IDisposable

        /// <summary>
        /// Releases all resources used by this <see cref="ControlCommandDispatcher"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the mediator is released. No finalizer is declared, so the false path has
            // nothing to do.
            if (disposing == true)
            {
                m_ControlComandMediator.Dispose();
            }
        }

        #endregion IDisposable

        #region ICommandTargetServiceProvider
        /// <summary> Gets the command target service.</summary>
        /// <typeparam name="T"> Type of the service to get.</typeparam>
        /// <param name="command">Command typically used to determine the command target.</param>
        /// <returns>The service instance.</returns>
        public T GetService<T>(ICommand command = null) where T : class
        {
            // The target is chosen by the same focus rule as command execution, so a service
            // request made while focus is elsewhere resolves through the mediator. The command may
            // be null here and is passed on as is.
            ICommandTarget target = GetCommandTarget(command);

            // if the curent active command target is supporting ICommandTargetServiceProvider use that service provider
            if (target is ICommandTargetServiceProvider twoLayerServiceProvider)
            {
                return twoLayerServiceProvider.GetService<T>(command);
            }

            // if curent active command target is not supporting ICommandTargetServiceProvider use inner command target service provider
            return target?.GetService<T>();
        }

        /// <summary>
        /// Returns this instance when the ICommandTargetServiceProvider service is requested, which gives access
        /// to the services of the command target of the current control.
        /// This method is typically used when the currently active command target cannot be reliably
        /// determined, e.g. because of the current availability of the control where this control
        /// command dispatcher is attached to.
        /// </summary>
        /// <param name="serviceType"> Type of the service to get.</param>
        /// <returns> The service instance or null if that service is not available.</returns>
        public object GetService(Type serviceType)
        {
            // Only ICommandTargetServiceProvider is answered, with this instance. Every other
            // service type gives null.
            if (serviceType == typeof(ICommandTargetServiceProvider))
            {
                return this;
            }

            return null;
        }

        #endregion
        #region class NullCommandTarget

        /// <summary>
        /// This is a stateless singleton used when a command must be swallowed. It is never
        /// responsible, it disables the command UI, and it reports success for Execute.
        /// </summary>
        private class NullCommandTarget : ICommandTarget
        {
            private static readonly NullCommandTarget s_Instance = new NullCommandTarget();

            private NullCommandTarget()
            {
                // Hide constructor for creating or deriving from this class
            }

            public static NullCommandTarget Instance
            {
                get
                {
                    return s_Instance;
                }
            }

            string ICommandTarget.CreateMacro(ICommand command)
            {
                // Null pattern
                return String.Empty;
            }

            /// <summary>
            /// The command is not run, yet the caller sees CommandOk.
            /// </summary>
            CommandResult ICommandTarget.Execute(ICommand command)
            {
                // Null pattern
                return new CommandResult(CommandReturnCodes.CommandOk);
            }

            void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                // Null pattern
                MultiLanguageString nullString = null;
                // All three descriptions are null, so callers must handle missing text.
                tooltipText = null;
                simpleDescription = detailedDescription = nullString;
            }

            /// <summary>
            /// NotRecordable keeps swallowed commands out of undo handling.
            /// </summary>
            TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
            {
                // Null pattern
                return TargetUndoBehavior.NotRecordable;
            }

            bool ICommandTarget.IsResponsible(ICommand command)
            {
                // Null pattern
                return false;
            }

            /// <summary>
            /// A null updateUI is accepted; otherwise the command UI is disabled.
            /// </summary>
            bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
            {
                // Null pattern
                if (updateUI != null)
                {
                    updateUI.Enabled = false;
                }
                return false;
            }
        }

        #endregion class NullCommandTarget
    }
}
