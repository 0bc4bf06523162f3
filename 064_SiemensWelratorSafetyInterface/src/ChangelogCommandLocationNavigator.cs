using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Utilities;
using System;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Navigates to a message location by running a command on a core object; only the ID is
    /// serialized.
    /// </summary>
    [Serializable]
    public class ChangelogCommandLocationNavigator : ILocationNavigator, IComparable
    {
        /// <summary>
        /// The object is resolved again by CanGoto after deserialization.
        /// </summary>
        [NonSerialized]
        private ICoreObject m_CoreObject;

        private readonly string m_CommandId;

        private ObjectId CoreObjectId { get; }

        public ChangelogCommandLocationNavigator(string commandId, ObjectId coreObjectId)
        {
            m_CommandId = commandId;
            CoreObjectId = coreObjectId;
        }

        /// <summary>
        /// Implementation of IComparable. Currently only dummy implementation.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>Zero in any case.</returns>
        public int CompareTo(object obj)
        {
            // Dummy implementation
            return 0;
        }

        /// <summary>
        /// Contains the description text of the referred message.
        /// </summary>
        public MultiLanguageString LocationText => "";

        /// <summary>
        /// Executes a navigation.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="message">The Message Cell.</param>
        public void Goto(IWorkingContext workingContext, IMessageCell message)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Goto relies on CanGoto having run first; otherwise the command gets a null object.
            var commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load(Dlcs.CommandProcessor);
            ICommand command =
                commandProcessor.CreateCommand(m_CommandId, new[]
                                               {
                                                   m_CoreObject
                                               });

            commandProcessor.Execute(command);
        }

        /// <summary>
        /// Indicates whether a goto is possible.
        /// </summary>
        public bool CanGoto(IWorkingContext workingContext)
        {
            // CanGoto caches the looked-up object that Goto later uses.
            m_CoreObject = LookupInstance(workingContext, CoreObjectId);
            return null != m_CoreObject;
        }

        /// <summary>
        /// Adding or removing handlers does nothing, so no handler is ever called.
        /// </summary>
        public event EventHandler Changed
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Return the core object for the given object id.
        /// </summary>
        /// <param name="workingContext">Current working context.</param>
        /// <param name="objectId">Object id with which to look-up the core object.</param>
        /// <returns>Returns the object instance.</returns>
        private ICoreObject LookupInstance(IWorkingContext workingContext, ObjectId objectId)
        {
            // Returns null when there is no project working context.
            ICoreObject temp = null;

            if (workingContext != null && WorkingContextFinder.TryGetProjectWorkingContextAndPersistenceAsFallback(workingContext, out var WorkingContext) && WorkingContext != null)
            {
                temp = ModelUtilities.GetCorePersistence(WorkingContext.DlcResolver.Get<IPrimaryProjectManager>()).ProjectContext.LookupInstance(objectId);
            }

            return temp;
        }
    }
}
