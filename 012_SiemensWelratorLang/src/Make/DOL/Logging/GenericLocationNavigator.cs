namespace Siemens.Welrator.Lang.Make.DOL.Logging
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    using System;

    /// <summary>
    /// Class for a location navigator that can execute an arbitrary command.
    /// </summary>
    internal class GenericLocationNavigator : ILocationNavigator, IComparable
    {
        #region public methods
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericLocationNavigator"/> class.
        /// </summary>
        /// <param name="commandId">The command id of the command that is executed during navigation.</param>
        /// <param name="commandTarget">The command target (may be an empty target deriving from <see cref="NavigationServiceTarget"/>) or null for general commands.</param>
        /// <param name="locationText">The location text with a clickable link.</param>
        public GenericLocationNavigator(string commandId, object commandTarget = null, MultiLanguageString locationText = null, NameObjectCollection commandArgs = null)
        {
            // An empty command id is rejected as well, although the exception names only a null
            // argument.
            if (string.IsNullOrEmpty(commandId))
            {
                throw new ArgumentNullException("commandId");
            }

            this.CommandTarget = commandTarget;
            this.CommandId = commandId;
            this.CommandArgs = commandArgs;
            this.LocationText = locationText;
        }
        #endregion

        #region protected members

        /// <summary>
        /// The command target.
        /// </summary>
        protected object CommandTarget { get; }

        /// <summary>
        /// The command id. 
        /// </summary>
        protected string CommandId { get; }

        /// <summary>
        /// The command arguments.
        /// </summary>
        protected NameObjectCollection CommandArgs { get; }


        /// <summary>
        /// Gets the location text.
        /// </summary>
        protected MultiLanguageString LocationText { get; }
        #endregion

        #region ILocationNavigator Members

        /// <summary>
        /// Indicates if the location is ready for navigation.
        /// </summary>
        /// <returns>true, if the location is available for navigation.</returns>
        bool ILocationNavigator.CanGoto(IWorkingContext viewWorkingContext)
        {
            // Only a core object target can go stale; any other target, including null, is always
            // navigable.
            return !(this.CommandTarget is ICoreObject coreObject) || !coreObject.IsDeleted;
        }

        /// <summary>
        /// Navigates to the corresponding location.
        /// </summary>
        void ILocationNavigator.Goto(IWorkingContext viewWorkingContext, IMessageCell info)
        {
            this.Goto(viewWorkingContext, info);
        }

        /// <summary>
        /// Derived classes implement the process of navigation to the location here.
        /// </summary>
        protected virtual void Goto(IWorkingContext viewWorkingContext, IMessageCell info)
        {
            ICommandProcessor cmdProcessor = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(viewWorkingContext);
            var command = this.CreateGotoCommand(cmdProcessor);
            // Unlike the block navigator there is no null check, so an override of
            // CreateGotoCommand must return a command.
            cmdProcessor.Execute(command);
        }

        /// <summary>
        /// Creates the command that handles the navigation.
        /// </summary>
        /// <param name="cmdProcessor"></param>
        /// <returns>The command</returns>
        protected virtual ICommand CreateGotoCommand(ICommandProcessor cmdProcessor)
        {
            // The target is always passed as a one-element array, even when it is null.
            return cmdProcessor.CreateCommand(this.CommandId, new[] { this.CommandTarget }, this.CommandArgs);
        }

        /// <summary>
        /// Will never raised. Empty EventHandler
        /// </summary>
        public event EventHandler Changed { add { } remove { } }

        /// <summary>
        /// Gets the clickable text
        /// </summary>
        MultiLanguageString ILocationNavigator.LocationText
        {
            // No default text is built here; a null text given to the constructor is returned as
            // is.
            get { return this.LocationText; }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// All navigators compare as equal, so ordering never distinguishes them.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // Each instance always is considered as the same
            return 0;
        }
        #endregion
    }
}
