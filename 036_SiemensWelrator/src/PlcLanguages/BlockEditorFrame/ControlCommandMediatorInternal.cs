namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.FrameApplication.ControlCommandRouting;


    /// <summary>
    /// A command mediator which mediates ICommands to the desired command target
    /// that listens for commands issued by the <see cref="Control"/> that was specified in the constructor.
    /// </summary>
    public class ControlCommandMediatorInternal : ICommandTargetServiceProvider, ICommandTarget, IDisposable
    {
        #region fields
        /// <summary>
        /// Every ICommandTarget call is forwarded to the framework mediator. The parent target is
        /// consulted directly only for service lookup.
        /// </summary>
        private readonly ControlCommandMediator m_Mediator;
        private readonly ICommandTarget m_CommandTarget;
        #endregion fields

        #region Contruct/Destruct

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlCommandMediatorInternal"/> class.
        /// </summary>
        /// <param name="control">Control monitored by this command mediator.</param>
        /// <param name="workingContext">Working context query service for commands.</param>
        /// <param name="commandTarget">Parent command target to use. Cannot be null.</param>
        public ControlCommandMediatorInternal(Control control, IWorkingContext workingContext, ICommandTarget commandTarget)
        {
            // There is no null check here; ControlCommandDispatcher validates the arguments before
            // constructing this. The mediator receives the same control, context and parent
            // target.
            m_Mediator = new ControlCommandMediator(control, workingContext, commandTarget);
            m_CommandTarget = commandTarget;
        }
        #endregion Contruct/Destruct

        #region ICommandTargetServiceProvider

        /// <summary>
        /// Get the service either from the underlying command target or from the m_mediator
        /// </summary>
        /// <typeparam name="T">Type of the service.</typeparam>
        /// <param name="command">Command.</param>
        /// <returns>Service or null.</returns>
        T ICommandTargetServiceProvider.GetService<T>(ICommand command)
        {
            // The parent target wins. The mediator is asked only when the parent does not
            // implement ICommandTargetServiceProvider or returns null for T.
            T service = (m_CommandTarget as ICommandTargetServiceProvider)?.GetService<T>(command);
            if (service == null)
            {
                // If the mediator does not implement the interface either, the result is null.
                // Callers must expect null.
                service = (m_Mediator as ICommandTargetServiceProvider)?.GetService<T>(command);
            }

            return service;
        }
        #endregion

        #region ICommandTarget

        /// <summary> Determines if the command target is responsible for the command.</summary>
        /// <param name="command">Command.</param>
        /// <returns>True if responsible.</returns>
        public bool IsResponsible(ICommand command)
        {
            // The parent target is reached only through the mediator here, not called directly.
            return m_Mediator.IsResponsible(command);
        }

        /// <summary> Change the command UI. </summary>
        /// <param name="command">Command.</param>
        /// <param name="updateUi">Interface for the command UI.</param>
        /// <returns>True if processed.</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return m_Mediator.UpdateCommandUI(command, updateUi);
        }

        /// <summary> Execute the command. </summary>
        /// <param name="command">Command.</param>
        /// <returns>The command result.</returns>
        public CommandResult Execute(ICommand command)
        {
            return m_Mediator.Execute(command);
        }

        /// <summary> Determine how the command affects the undo process. </summary>
        /// <param name="command">Command.</param>
        /// <returns>The undo behavior.</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return m_Mediator.GetUndoBehavior(command);
        }

        /// <summary> Create a macro which consists of the command. </summary>
        /// <param name="command">Command.</param>
        /// <returns>Macro.</returns>
        public string CreateMacro(ICommand command)
        {
            return m_Mediator.CreateMacro(command);
        }

        /// <summary>
        /// Supply a description for the command text in different formats.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <param name="simpleDescription">Brief description.</param>
        /// <param name="detailedDescription">Long description.</param>
        /// <param name="tooltipText">Message for tooltip.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            m_Mediator.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Releases all resources used by this <see cref="ControlCommandMediatorInternal"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ControlCommandMediatorInternal"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Mediator.Dispose();
            }
        }
        #endregion
    }
}
