using System;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.DI;
using Siemens.Welrator.Lang.SwTarget.Core.DOL;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;

namespace Siemens.Welrator.Lang.Infrastructure.DI.SwTarget
{
    /// <summary>
    /// DiContainer of the software target repository: hands out the repository, built once on first
    /// use over the data access mapper of the data level's container.
    /// </summary>
    internal class SwTargetRepository_DiContainer : ISwTargetRepository_DiContainer, SwTargetRepository.IServices
    {
        /// <summary>
        /// The services container - Di means that this class is not responsible to resolve them
        /// </summary>
        public interface IServices
        {
            ITargetDataAccessMapper TargetDataAccessMapper { get; }
        }

        public static ISwTargetRepository_DiContainer Create(IServices services)
        {
            return new SwTargetRepository_DiContainer(services);
        }

        protected SwTargetRepository_DiContainer(IServices services)
        {
            if (services == null)
                throw new ArgumentNullException("services");
            m_Services = services;
        }

        public ISwTargetRepository SwTargetRepository
        {
            get { return m_SwTargetRepository ?? (m_SwTargetRepository = new SwTargetRepository(this)); }
        }

        public ITargetDataAccessMapper TargetDataAccessMapper
        {
            get { return m_Services.TargetDataAccessMapper; }
        }

        public ISwTargetPrivate Create_SwTarget(byte[] id, ITargetDataAccess targetDataAccess)
        {
            return new global::Siemens.Welrator.Lang.SwTarget.Core.DOL.SwTarget(id, targetDataAccess);
        }

        private readonly IServices m_Services;
        private ISwTargetRepository m_SwTargetRepository;
    }
}
