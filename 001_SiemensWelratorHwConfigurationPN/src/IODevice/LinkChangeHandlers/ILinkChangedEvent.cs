/*
 * Wraps config-object link events behind one interface so link handlers can read the relation, the
 * undo origin, the engineering state and the owning config object in the same way. The abstract
 * base supplies everything but Relation from the shared ConfigObjectEventArgs. The created and
 * deleted subclasses check the concrete argument type and take Relation from it.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal interface ILinkChangedEvent
    {
        IRelationInfo Relation { get; }

        /// <summary>
        /// True when the link comes from an undo; the handlers use it to skip synchronisation or
        /// the capability notification.
        /// </summary>
        bool CreatedDuringUndo { get; }

        EngineeringSystemStates EngineeringSystemState { get; }

        IConfigBase ConfigObject { get; }
    }

    internal abstract class LinkChangedEventAbstract : ILinkChangedEvent
    {
        private readonly ConfigObjectEventArgs m_EventArgs;

        public abstract IRelationInfo Relation { get; }

        protected LinkChangedEventAbstract(ConfigObjectEventArgs eventArgs)
        {
            m_EventArgs = eventArgs ?? throw new System.ArgumentNullException(nameof(eventArgs));
        }

        public bool CreatedDuringUndo => m_EventArgs.CreatedDuringUndo;

        /// <summary>
        /// Read live from the config object's facade on each access rather than captured when the
        /// event is built.
        /// </summary>
        public EngineeringSystemStates EngineeringSystemState => m_EventArgs.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;

        public IConfigBase ConfigObject => m_EventArgs.ConfigObject;
    }

    internal class LinkCreatedEvent : LinkChangedEventAbstract
    {
        private readonly LinkCreatedEventArgs m_LinkCreatedEventArgs;

        public LinkCreatedEvent(ConfigObjectEventArgs eventArgs) : base(eventArgs)
        {
            // An argument of the wrong type throws ArgumentException; a null argument is already
            // rejected by the base constructor, which runs first.
            if (!(eventArgs is LinkCreatedEventArgs linkCreatedEventArgs))
            {
                throw new System.ArgumentException("eventArgs is not a LinkCreatedEventArgs");
            }

            m_LinkCreatedEventArgs = linkCreatedEventArgs;
        }

        public override IRelationInfo Relation => m_LinkCreatedEventArgs.Relation;
    }

    internal class LinkDeletedEvent : LinkChangedEventAbstract
    {
        private readonly LinkDeletedEventArgs m_LinkDeletedEventArgs;

        public LinkDeletedEvent(ConfigObjectEventArgs eventArgs) : base(eventArgs)
        {
            // Same type check as LinkCreatedEvent, here requiring LinkDeletedEventArgs.
            if (!(eventArgs is LinkDeletedEventArgs linkDeletedEventArgs))
            {
                throw new System.ArgumentException("eventArgs is not a LinkDeletedEventArgs");
            }

            m_LinkDeletedEventArgs = linkDeletedEventArgs;
        }

        public override IRelationInfo Relation => m_LinkDeletedEventArgs.Relation;
    }
}
