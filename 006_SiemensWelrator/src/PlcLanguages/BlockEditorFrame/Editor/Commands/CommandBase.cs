namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

    /// <summary>
    /// The base class for concrete editor specific command implementation.
    /// </summary>
    public abstract class CommandBase : ICommandTarget, IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logic">The editor logic which handles the commands.</param>
        protected CommandBase(IBlockEditorLogic logic)
        {
            // The logic is stored exactly as passed; every derived command reaches the editor
            // through this property.
            this.BlockEditorLogicBase = logic;
        }

        /// <summary>
        /// Gets the block editor logic
        /// </summary>
        protected internal IBlockEditorLogic BlockEditorLogicBase
        {
            get;
            // Private setter: only the constructor assigns the logic, and derived commands can
            // read it but never replace it.
            private set;
        }

        /// <summary>
        /// Implements the command specific logic in derived classes.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>The result of the command execution.</returns>
        public abstract CommandResult Execute(ICommand command);

        /// <summary>
        /// Indicates whether this base target is responsible for the given command.
        /// </summary>
        /// <param name="command">The command to check</param>
        /// <returns>True if the command target does handle the dynamic command</returns>
        public abstract bool IsResponsible(ICommand command);

        /// <summary>
        /// This method is called by the command manager if a command should update its UI (menu, context menu, or toolbar)
        /// from the specific command source.
        /// </summary>
        /// <param name="command">The command to update its state.</param>
        /// <param name="updateUI">An interface to the command manager</param>
        /// <returns>True if the the command can be executed, otherwise false.</returns>
        public abstract bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI);

        /// <summary>
        /// Get the undo behavior for this specific undo target.
        /// </summary>
        /// <param name="command">Command info</param>
        /// <returns>May return <c>TargetUndoBehavior</c>.
        /// This method is called after the execution of the command within the Do() (!!) or the Undo() 
        /// method of the command manager if the command could be executed by the command source.</returns>
        public abstract TargetUndoBehavior GetUndoBehavior(ICommand command);

        /// <summary>
        /// Returns a string describing the command as CTRL+ALT+SHIFT+ +++ for example.
        /// </summary>
        /// <param name="command">Command info</param>
        /// <returns>
        /// The macro in string representation.
        /// </returns>
        public virtual string CreateMacro(ICommand command)
        {
            // Null means no macro string unless a derived class overrides this method.
            return null;
        }

        /// <summary>
        /// Gets the description the command
        /// </summary>
        /// <param name="command">Command info</param>
        /// <param name="simpleDescription">The simple description</param>
        /// <param name="detailedDescription">The detailed description</param>
        /// <param name="tooltipText">The tooltip text</param>
        public virtual void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // C# requires every out parameter to be assigned before returning; null for all three
            // means this command supplies no description text unless a derived class overrides
            // this method.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Implementation of the dispose pattern
        /// </summary>
        public void Dispose()
        {
            // Passes true so overrides of Dispose(bool) release managed resources as well; the
            // base override is empty, so only derived classes do any work here.
            this.Dispose(true);
            // Suppresses finalization after an explicit Dispose, so a derived class that adds a
            // finalizer will not release its resources a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implementation of the dispose pattern
        /// </summary>
        /// <param name="disposing">True if managed resources are released</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
