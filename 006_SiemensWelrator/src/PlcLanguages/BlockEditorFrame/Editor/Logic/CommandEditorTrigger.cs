using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Used to trigger an automatically generated command-handler that delegates commands from the FrameApp-menues. Carries a coreobject and an optional list of <see cref="ICoreObject"/>
    /// </summary>
    public sealed class CommandEditorTrigger : IEditorTrigger
    {
        /// <summary>
        /// Constructor for <see cref="CommandEditorTrigger"/>
        /// </summary>
        /// <param name="commandID">id of the command</param>
        /// <param name="commandObjects">commandobjects</param>
        /// <param name="commandArguments">commandArguments of the command</param>
        public CommandEditorTrigger(string commandID, IList commandObjects, IDictionary<string, string> commandArguments = null)
        {
            // None of the three values is checked here, so CommandId, CommandObjects and
            // CommandArguments may all be null when this overload is used directly.
            CommandId = commandID;
            CommandObjects = commandObjects;
            // Stays null when no arguments are passed, so readers must check for null before using
            // the dictionary.
            CommandArguments = commandArguments;
        }

        /// <summary>
        /// Constructor for <see cref="CommandEditorTrigger"/>
        /// </summary>
        /// <param name="coreObject">core object</param>
        /// <param name="commandID">id of the command</param>
        /// <param name="commandArguments">commandArguments of the command</param>
        /// <exception cref="System.ArgumentNullException">coreObject</exception>
        /// <remarks>
        /// Default CoomandID is set as 'Application.EditObject'. 
        /// </remarks>
        public CommandEditorTrigger(ICoreObject coreObject, string commandID= "Application.EditObject", IDictionary<string, string> commandArguments = null)
            : this(commandID, new List<object>() { coreObject }, commandArguments)
        {
            // The check runs only after the chained constructor has already built the one-item
            // list. A null object therefore still throws, but only once the trigger has been
            // partly built.
            if (coreObject == null)
                    throw new System.ArgumentNullException("coreObject");
        }
        /// <summary>
        /// Identifies the command to execute.
        /// </summary>
        /// <value>The command id.</value>
        public string CommandId { get; }
        /// <summary>
        /// Carries a commandobject that can be accessed in the frameApp-Application 'Application.EditObject' (f.e. when a breakpoint is clicked)
        /// </summary>
        /// <value>commandobjects</value>
        public IList CommandObjects { get; set; }

        /// <summary>
        /// Carries additional arguments that will be provided to handle the command.
        /// <list type="bullet">
        ///     <item>Key: The name of the command argument.</item>
        ///     <item>Value: The value for the command argument.</item>
        /// </list>
        /// </summary>
        /// <value>command arguments</value>
        public IDictionary<string, string> CommandArguments { get; }
    }

}
