/*
 * Describes one offline organization-block event. The constructor checks that the core object is
 * an OrganizationBlockEventData, takes its name from the transform's EventNameService and its rid
 * from a global rid service obtained from a new RidServiceFactory. Unlike OfflineBlock, the Id
 * setter stores the new value, and equality compares event names rather than rids.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal class OfflineEvent : IObjectDescription
    {
        private string m_Name;
        private OnlineID m_Rid;
        private ICoreObject m_CoreObject;

        public ICoreObject ICoreObject { get { return m_CoreObject; } }

        private OfflineEvent()
        {
            m_Name = "";
            m_Rid = new OnlineRid(0);
            m_CoreObject = null;
        }

        /// <summary>
        /// Null input raises ArgumentNullException and a non-event core object ArgumentException,
        /// both before the name or rid is looked up.
        /// </summary>
        public OfflineEvent(ICoreObject eventObject)
        {
            if (eventObject == null)
            {
                throw new ArgumentNullException("eventObject");
            }

            if (!eventObject.IsTypeOf(typeof (OrganizationBlockEventData)))
            {
                throw new ArgumentException("ICoreObject is no SW event.");
            }

            m_Name = Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.EventNameService.GetEventName(eventObject);
            m_Rid = new RidService.RidServiceFactory().GetGlobalRidService().GetEventRid(eventObject);
            m_CoreObject = eventObject;
        }

        string IObjectDescription.Name { get { return m_Name; } }

        OnlineID IObjectDescription.Id
        {
            get
            {
                return m_Rid;
            }
            set
            {
                m_Rid = value;
            }
        }

        /// <summary>
        /// A null argument raises ArgumentNullException; otherwise two events with the same name
        /// are equal whatever their rids.
        /// </summary>
        bool IEquatable<IObjectDescription>.Equals(IObjectDescription other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return m_Name == other.Name;
        }
    }
}
