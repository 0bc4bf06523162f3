/*
 * Turns a software-target id into an ITargetDataAccess. The id is resolved to a core object
 * through the injected ICoreTargetMapper, and only when that gives an object is the services
 * factory asked to wrap it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;

namespace Siemens.Welrator.Lang.SwTarget.Core.DAC
{
    internal class CoreTargetDataAccessMapper : ITargetDataAccessMapper
    {
        private readonly IServices m_Services;

        public CoreTargetDataAccessMapper(IServices services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            m_Services = services;
        }

        /// <summary>
        /// A null id throws; an id the mapper rejects gives null rather than an exception.
        /// </summary>
        public ITargetDataAccess TryGetDataAccess(byte[] swTargetId)
        {
            if (swTargetId == null)
                throw new ArgumentNullException(nameof(swTargetId));

            var coreTarget = m_Services.CoreTargetMapper.TryGetCoreTarget(swTargetId);
            if (coreTarget != null)
            {
                var dao = m_Services.Create_CoreTargetDao(coreTarget);
                return dao;
            }

            return null;
        }

        /// <summary>
        /// Supplies the mapper and the factory for data-access objects, so both can be replaced in
        /// tests.
        /// </summary>
        internal interface IServices
        {
            ICoreTargetMapper CoreTargetMapper { get; }
            ITargetDataAccess Create_CoreTargetDao(ICoreObject coreTarget);
        }
    }
}
