/*
 * Describes one attach or detach on a relation as a SimpleLinkChangeDescription that also carries
 * the IIECPLObject whose link changed, fixed at construction.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class IecplLinkChangeDescription : SimpleLinkChangeDescription
	{
		private readonly IIECPLObject m_ChangedObject;
		public IIECPLObject ChangedObject { get { return m_ChangedObject; } }


		public IecplLinkChangeDescription(int relationId, LinkChangeTypes changeType, IIECPLObject changedObject)
			: base(relationId, changeType)
		{
			m_ChangedObject = changedObject;
		}
	}
}
