/*
 * Records a link change on an IIECPLObject for subscribers by pairing the changed object with an
 * IecplLinkChangeDescription. The destination object is stored as added or removed according to
 * the description's change type. Later additions and removals are also reported to that shared
 * description and overwrite the stored object, so only the latest added and latest removed objects
 * remain.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class IecplLinkDestinationChange : IObjectLinkChange, ILinkDestinationChange<IIECPLObject>
	{
		private readonly IIECPLObject m_ChangedObject;
		private readonly IecplLinkChangeDescription m_ChangedLink;
		private ICoreObject m_AddedLinkObject;
		private ICoreObject m_RemovedLinkObject;


		internal IecplLinkChangeDescription ChangedLinkExt { get { return m_ChangedLink; } }
		public IIECPLObject ChangedObject { get { return m_ChangedObject; } }
		public ILinkChangeDescription ChangedLink { get { return m_ChangedLink; } }
		public ICoreObject AddedLinkObject { get { return m_AddedLinkObject; } }
		public ICoreObject RemovedLinkObject { get { return m_RemovedLinkObject; } }


		public IecplLinkDestinationChange(IIECPLObject iecplObject, IecplLinkChangeDescription linkChangeDescription, ICoreObject destination)
		{
			m_ChangedObject = iecplObject;
			m_ChangedLink = linkChangeDescription;

			// Other is kept as an addition, so AddedLinkObject holds the destination for both
			// Attaching and Other; any unlisted change type leaves both destinations null.
			switch (linkChangeDescription.LinkChangeType)
			{
				case LinkChangeTypes.Attaching:
					m_AddedLinkObject = destination;
					break;

				case LinkChangeTypes.Detaching:
					m_RemovedLinkObject = destination;
					break;

				case LinkChangeTypes.Other:
					m_AddedLinkObject = destination;
					break;
			}
		}


		public void AddLinkAddition(ICoreObject addedLink)
		{
			m_ChangedLink.AddLinkAddition();
			m_AddedLinkObject = addedLink;
		}


		public void AddLinkRemoval(ICoreObject removedLink)
		{
			m_ChangedLink.AddLinkRemoval();
			m_RemovedLinkObject = removedLink;
		}
	}
}
