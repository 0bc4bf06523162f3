using System;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;

namespace Siemens.Welrator.Lang.SwTarget.Core.DOL
{
    /// <summary>
    /// Looks up software targets by id through the data access mapper; an id that does not resolve
    /// gives null.
    /// </summary>
    internal class SwTargetRepository : ISwTargetRepository
    {
        /// <summary>
        /// The services the repository needs, injected by its DI container.
        /// </summary>
        internal interface IServices
        {
            ITargetDataAccessMapper TargetDataAccessMapper { get; }

            ISwTargetPrivate Create_SwTarget(byte[] id, ITargetDataAccess targetDataAccess);
        }

        private readonly IServices m_Services;

        internal SwTargetRepository(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public ISwTargetPrivate TryGet(byte[] id)
        {
            if (id == null)
                return null;

            ITargetDataAccess targetDataAccess = m_Services.TargetDataAccessMapper.TryGetDataAccess(id);
            return targetDataAccess == null ? null : m_Services.Create_SwTarget(id, targetDataAccess);
        }
    }
}
