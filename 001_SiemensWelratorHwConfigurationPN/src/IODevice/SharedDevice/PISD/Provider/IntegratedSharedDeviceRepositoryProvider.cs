/*
 * Hands out four shared device repositories, all built over the one core context given to the
 * constructor. Each getter checks its own cached field and constructs the matching repository type
 * only while that field is still null, so later reads return the same instance for the lifetime of
 * the provider. The constructor is the only place the context is set, and it rejects null, so
 * every repository receives a non-null context.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Provider
{
    // Encapsulates IIntegratedSharedDeviceBaseRepository access, creating each repository on first use.

    internal sealed class IntegratedSharedDeviceRepositoryProvider : IIntegratedSharedDeviceRepositoryProvider
    {
        #region Private fields
        /// <summary>
        /// Set once by the constructor and passed to every repository that is created.
        /// </summary>
        private ICoreContext m_Context;

        #endregion Private fields

        #region Public API

        public IIntegratedSharedDeviceBaseRepository DecentralHeadmoduleRepository
        {
            get
            {
                if (m_DecentralHeadmoduleRepository == null)
                {
                    m_DecentralHeadmoduleRepository = new IntegratedSharedDeviceDecentralHeadmoduleRepository(m_Context);
                }
                return m_DecentralHeadmoduleRepository;
            }
        }

        public IIntegratedSharedDeviceBaseRepository DecentralInterfaceRepository
        {
            get
            {
                if (m_DecentralInterfaceRepository == null)
                {
                    m_DecentralInterfaceRepository = new IntegratedSharedDeviceDecentralInterfaceRepository(m_Context);
                }
                return m_DecentralInterfaceRepository;
            }
        }

        public IIntegratedSharedDeviceBaseRepository IODeviceConnectorRepository
        {
            get
            {
                if (m_IODeviceConnectorRepository == null)
                {
                    m_IODeviceConnectorRepository = new IntegratedSharedDeviceIODeviceConnectorRepository(m_Context);
                }
                return m_IODeviceConnectorRepository;
            }
        }

        /// <summary>
        /// Unlike the other three getters, this one builds the central headmodule repository type.
        /// </summary>
        public IIntegratedSharedDeviceBaseRepository CPUHeadmoduleRepository
        {
            get
            {
                if (m_CPUHeadmoduleRepository == null)
                {
                    m_CPUHeadmoduleRepository = new IntegratedSharedDeviceCentralHeadmoduleRepository(m_Context);
                }
                return m_CPUHeadmoduleRepository;
            }
        }

        #endregion Public API

        #region Private fields

        /// <summary>
        /// Each of these stays null until its getter is first read; nothing else assigns them.
        /// </summary>
        private IIntegratedSharedDeviceBaseRepository m_DecentralHeadmoduleRepository;
        private IIntegratedSharedDeviceBaseRepository m_DecentralInterfaceRepository;
        private IIntegratedSharedDeviceBaseRepository m_IODeviceConnectorRepository;
        private IIntegratedSharedDeviceBaseRepository m_CPUHeadmoduleRepository;

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Throws ArgumentNullException for a null context, so no getter can construct a repository
        /// without one.
        /// </summary>
        public IntegratedSharedDeviceRepositoryProvider(ICoreContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            m_Context = context;
        }

        #endregion Constructors
    }
}
