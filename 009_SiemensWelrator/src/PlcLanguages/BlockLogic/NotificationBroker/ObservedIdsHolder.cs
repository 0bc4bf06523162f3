using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
	/// <summary>
	/// This class helps holding the increasing collections of observed ids
	/// and supplies lazy initialization for the collections.
	/// The initialization is also used to get a basic initial size usefull
	/// for the collections.
	/// </summary>
	internal class ObservedIdsHolder
	{
		/// <summary>
		/// This read only field holds a value personalized for the
		/// owning subscription, when the collections are initialized.
		/// </summary>
		private readonly int m_InitialSize;
		/// <summary>
		/// Holds the collection of the various object ids observed by a subscription 
		/// persistent via the links to core objects.
		/// The field should not be accessed directly, since the collection is
		/// lazy initialized.
		/// </summary>
		private HashSet<ObjectId> m_ObjectIds;
		/// <summary>
		/// Holds the collection of the various type ids observed by a subscription
		/// persistent via the links to core objects.
		/// The field should not be accessed directly, since the collection is
		/// lazy initialized.
		/// </summary>
		private HashSet<TypeId> m_TypeIds;

		/// <summary>
		/// Holds the collection of the various object ids observed by a subscription 
		/// persistent via the links to core objects.
		/// If the field is not initialized yet, it is initialized with the
		/// previously given initial size.
		/// </summary>
		internal HashSet<ObjectId> ObjectIds
		{
			get
			{
				// The first access allocates the set with the stored capacity; there is no
				// locking, so concurrent first access may create two sets.
				return m_ObjectIds ?? (m_ObjectIds = new HashSet<ObjectId>(m_InitialSize));
			}
		}

		/// <summary>
		/// Holds the collection of the various type ids observed by a subscription 
		/// persistent via the links to core objects.
		/// If the field is not initialized yet, it is initialized with the
		/// previously given initial size.
		/// </summary>
		internal HashSet<TypeId> TypeIds
		{
			get
			{
				return m_TypeIds ?? (m_TypeIds = new HashSet<TypeId>(m_InitialSize));
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="initialSize">The initial size of the collections hold by this instance.</param>
		public ObservedIdsHolder(int initialSize)
		{
			// Used only as the starting capacity of each set; the sets still grow past it as
			// needed.
			m_InitialSize = initialSize;
		}
	}
}
