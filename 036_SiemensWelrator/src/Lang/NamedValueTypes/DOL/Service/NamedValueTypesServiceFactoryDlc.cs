using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOL.Service
{
    /// <summary>
    /// The named value types service factory: a cookie per call for a software target. The cookies registered on one
    /// target share its service (one per target, by the target's id), made at the first registration and released when
    /// the last registration ends.
    /// </summary>
    internal class NamedValueTypesServiceFactoryDlc : DlcBase, INamedValueTypesServiceFactory
    {
        private readonly Dictionary<ISwTargetId, TargetService> m_Services = new Dictionary<ISwTargetId, TargetService>();

        public INamedValueTypesServiceCookie CreateCookie(ISwTarget swTarget)
        {
            if (swTarget == null)
            {
                throw new ArgumentNullException(nameof(swTarget));
            }
            return new Cookie(this, swTarget.Id);
        }

        protected override void Detach()
        {
            lock (m_Services)
            {
                m_Services.Clear();
            }
        }

        private INamedValueTypesService Register(ISwTargetId targetId)
        {
            lock (m_Services)
            {
                if (!m_Services.TryGetValue(targetId, out TargetService service))
                {
                    m_Services[targetId] = service = new TargetService();
                }
                service.Registrations++;
                return service;
            }
        }

        private void Unregister(ISwTargetId targetId)
        {
            lock (m_Services)
            {
                if (m_Services.TryGetValue(targetId, out TargetService service) && --service.Registrations == 0)
                {
                    m_Services.Remove(targetId);
                }
            }
        }

        /// <summary>
        /// A registration on the service of one target: registered once until it is unregistered.
        /// </summary>
        private class Cookie : INamedValueTypesServiceCookie
        {
            private readonly NamedValueTypesServiceFactoryDlc m_Factory;
            private readonly ISwTargetId m_TargetId;
            private INamedValueTypesService m_Service;

            public Cookie(NamedValueTypesServiceFactoryDlc factory, ISwTargetId targetId)
            {
                m_Factory = factory;
                m_TargetId = targetId;
            }

            public INamedValueTypesService Register()
            {
                return m_Service ?? (m_Service = m_Factory.Register(m_TargetId));
            }

            public void Unregister()
            {
                if (m_Service != null)
                {
                    m_Service = null;
                    m_Factory.Unregister(m_TargetId);
                }
            }
        }

        /// <summary>
        /// The named value types service of one target, with the event of its changes.
        /// </summary>
        private class TargetService : INamedValueTypesService, INamedValueTypesEventing
        {
            public int Registrations { get; set; }

            public INamedValueTypesEventing NamedValueTypesEventing => this;

            public event EventHandler<ChangedNamedValueTypesEventArgs> ChangeEvent;
        }
    }
}
