using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket
{
    /// <summary>
    /// This class represents a single logical entry in a software-bracket item collection.
    /// Software bracket entries cannot be instantiated the usual way. They must be created by calling
    /// one of the <see cref="ISWBracket.Items"/>.
    /// </summary>
    internal sealed class SWBracketEntry : ISWBracketItem, IServiceProvider
    {
        /// <summary>
        /// The entry's identity is the id of the wrapped target object, so two entries over the
        /// same target report the same id.
        /// </summary>
        ObjectId ISWBracketItem.EntryObjectID { get { return m_BracketTargetCoreObject.Id; } }
        ISWBracket ISWBracketItem.Bracket { get { return m_HostingBracket; } }

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="SWBracketEntry"/> class.
        /// </summary>
        /// <param name="hostingBracket">The hosting bracket.</param>
        /// <param name="targetBracketObject">The target bracket object.</param>
        internal SWBracketEntry(ISWBracketImplementation hostingBracket, ICoreObject targetBracketObject)
        {
            // Both references are required because every member dereferences them without further
            // checks.
            if (hostingBracket == null)
                throw new ArgumentNullException("hostingBracket", "The parameter must not be null!");

            if (targetBracketObject == null)
                throw new ArgumentNullException("targetBracketObject", "The parameter must not be null!");

            m_BracketTargetCoreObject = targetBracketObject;
            m_HostingBracket = hostingBracket;
        }

        #endregion

        #region IServiceProvider Member

        /// <summary>
        /// ISWBracketItem is answered by the entry itself; every other service is delegated to the
        /// target object, and null is returned when the target is not a service provider.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ISWBracketItem))
                return this;

            var serviceProvider = m_BracketTargetCoreObject as IServiceProvider;

            if (serviceProvider == null)
                return null;

            return serviceProvider.GetService(serviceType);
        }

        #endregion

        #region Fields

        private ICoreObject m_BracketTargetCoreObject;
        private ISWBracketImplementation m_HostingBracket;

        #endregion
    }
}
