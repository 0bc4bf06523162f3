using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.DAC;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.Lang.SwTarget.Core.DI;

namespace Siemens.Welrator.Lang.Infrastructure.DI.SwTarget
{
    /// <summary>
    /// DiContainer of the software target repository's data level: the core target mapper and the data
    /// access mapper built on it, each created once and shared.
    /// </summary>
    internal class SwTargetRepository_Data_DiContainer :
        ISwTargetRepository_Data_DiContainer, CoreTargetMapper.IServices, CoreTargetDataAccessMapper.IServices
    {
        /// <summary>
        /// The services container - Di means that this class is not responsible to resolve them
        /// </summary>
        public interface IServices
        {
            ICoreContext ProjectContext { get; }
            bool IsIecplDisabledForTarget(ICoreObject controllerTarget);
        }

        public static ISwTargetRepository_Data_DiContainer Create(IServices services)
        {
            return new SwTargetRepository_Data_DiContainer(services);
        }

        protected SwTargetRepository_Data_DiContainer(IServices services)
        {
            if (services == null)
                throw new ArgumentNullException("services");
            m_Services = services;
        }

        public ICoreContext ProjectContext
        {
            get { return m_Services.ProjectContext; }
        }

        public bool IsIecplDisabledForTarget(ICoreObject controllerTarget)
        {
            return m_Services.IsIecplDisabledForTarget(controllerTarget);
        }

        public ICoreTargetMapper CoreTargetMapper
        {
            // The mapper gets this container as its IServices, so it reads the project context
            // through it.
            get { return m_CoreTargetMapper ?? (m_CoreTargetMapper = new CoreTargetMapper(this)); }
        }

        public ITargetDataAccessMapper TargetDataAccessMapper
        {
            get { return m_TargetDataAccessMapper ?? (m_TargetDataAccessMapper = new CoreTargetDataAccessMapper(this)); }
        }

        public ITargetDataAccess Create_CoreTargetDao(ICoreObject coreTarget)
        {
            return new CoreTargetDao(coreTarget);
        }

        private readonly IServices m_Services;
        private ICoreTargetMapper m_CoreTargetMapper;
        private ITargetDataAccessMapper m_TargetDataAccessMapper;
    }
}
