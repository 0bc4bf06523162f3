using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes the functionality that is needed for some kind of change accumulator.
    /// </summary>
    interface IChangeBucket
    {
        /// <summary>
        /// The type of notification the change can accumulate.
        /// Intended only for checking...
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        /// Adds a changedObject with its attributeChanges.
        /// </summary>
        /// <param name="changedObject"></param>
        /// <param name="attributeChange"></param>
        void Add(ICoreObject changedObject, ISafeAttributeChange attributeChange);

        /// <summary>
        /// Adds a linkChange on the given changedObject.
        /// </summary>
        /// <param name="changedObject"></param>
        /// <param name="linkChange"></param>
        void Add(ICoreObject changedObject, ILinkChange linkChange);

        /// <summary>
        /// Adds creation of the createdObject.
        /// </summary>
        /// <param name="createdObject"></param>
        void AddCreation(ICoreObject createdObject);

        /// <summary>
        /// Adds deletion of the deletedObject.
        /// </summary>
        /// <param name="deletedObject"></param>
        void AddDeletion(ICoreObject deletedObject);
    }

    /// <summary>
    /// This is implementation of the "Null object" design pattern that is
    /// also known under other names such as: Stub or Active Nothing.
    /// 
    /// When you have an C# interface that defines collaboration between 2 types,
    /// you have also got the option to use this object where you don't know
    /// whether to collaborate with the real thing or not. Then just supply
    /// either an instance of this NullBucket for an instance of the collaborator
    /// (i.e. which implements the same interface).
    /// </summary>
    /// <seealso cref="http://sourcemaking.com/design_patterns/null_object"/>
    class NullBucket : IChangeBucket
    {
        readonly NotificationType m_NotificationType;

        public NullBucket(NotificationType notificationType)
        {
            m_NotificationType = notificationType;
        }

        public NotificationType NotificationType
        {
            get { return m_NotificationType; }
        }

        public void Add(ICoreObject changedObject, ISafeAttributeChange attributeChange)
        {
        }

        public void Add(ICoreObject changedObject, ILinkChange linkChange)
        {
        }

        public void AddCreation(ICoreObject createdObject)
        {
        }

        public void AddDeletion(ICoreObject deletedObject)
        {
        }
    }
}
