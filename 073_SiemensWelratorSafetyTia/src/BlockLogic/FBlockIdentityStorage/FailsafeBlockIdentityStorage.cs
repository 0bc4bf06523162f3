/*
 * DLC entry point for identity storage and the block-creation hook. Every storage member forwards
 * to the storage logic taken from FBlockIdentityStorageFactory in OnPostAttach. OnCreateBlock
 * forwards to the same factory's creation handler. OnPostAttach must run before any storage member
 * is called, because the forwarded field is null until then.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    internal class FailsafeBlockIdentityStorage : AbstractDlc, IFailsafeBlockIdentityStorage, IFBlockCreationHandler
    {
        private IFailsafeBlockIdentityStorage m_FailsafeBlockIdentityStorageBl;

        private FailsafeBlockIdentityStorage()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IFBlockIdentityStorageFactory, FBlockIdentityStorageFactory>();

            // The storage logic is fetched eagerly here, while the creation handler is only built
            // when the first block is created.
            m_FailsafeBlockIdentityStorageBl = Resolve<IFBlockIdentityStorageFactory>().BlockIdentityStorageBl;
        }

        public FBlockIdentity DeserializeIdentity(byte[] persistentIdentity)
        {
            return m_FailsafeBlockIdentityStorageBl.DeserializeIdentity(persistentIdentity);
        }

        public FBlockIdentity GetIdentity(IFBlock block)
        {
            return m_FailsafeBlockIdentityStorageBl.GetIdentity(block);
        }

        public FBlockIdentity GetIdentity(ICoreObject coreObject)
        {
            return m_FailsafeBlockIdentityStorageBl.GetIdentity(coreObject);
        }

        public Option<FBlockIdentity> TryGetIdentity(IFBlock block)
        {
            return m_FailsafeBlockIdentityStorageBl.TryGetIdentity(block);
        }

        public byte[] SerializeIdentity(FBlockIdentity identity)
        {
            return m_FailsafeBlockIdentityStorageBl.SerializeIdentity(identity);
        }

        public void SetIdentity(ICoreObject block, FBlockIdentity identity)
        {
            m_FailsafeBlockIdentityStorageBl.SetIdentity(block, identity);
        }

        public void SetIdentity(IFBlock block, FBlockIdentity identity)
        {
            m_FailsafeBlockIdentityStorageBl.SetIdentity(block, identity);
        }


        /// <summary>
        /// Argument checks happen in FBlockCreationHandlerBl; a null block throws
        /// ArgumentNullException there.
        /// </summary>
        public void OnCreateBlock(ICoreObject block)
        {
            BlockCreationHandlerBl.OnCreateBlock(block);
        }

        /// <summary>
        /// Resolved on every call. The factory caches the handler after the first successful build,
        /// and that build needs the working context's DLC manager.
        /// </summary>
        private IFBlockCreationHandler BlockCreationHandlerBl => Resolve<IFBlockIdentityStorageFactory>().BlockCreationHandlerBl;
    }
}
