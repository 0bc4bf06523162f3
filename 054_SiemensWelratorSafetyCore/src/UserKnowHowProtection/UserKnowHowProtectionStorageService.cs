/*
 * Connects user know-how protection storage to the DLC framework by forwarding every
 * IUserKnowHowProtectionStorageService member to an inner implementation object. OnPostAttach
 * builds that object from the registered signature service, a block change listener, the developer
 * setting and a factory for consistency caches, so no member can be used before attachment. The
 * listener is either a BlockChangeListener fed by the core context's notification service or, for
 * read-only persistence, a DisabledBlockChangeListener. OnDetach disposes it when it supports
 * IDisposable.
 */
namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    internal class UserKnowHowProtectionStorageService
        : AbstractDlc, IUserKnowHowProtectionStorageService
    {
        /// <summary>
        /// Null until OnPostAttach runs; every forwarding member below dereferences it.
        /// </summary>
        private IUserKnowHowProtectionStorageService m_Implementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserKnowHowProtectionStorageService"/> class.
        /// </summary>
        private UserKnowHowProtectionStorageService()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            // The Resolve calls below and in CreateBlockChangeListener ask for exactly the
            // interfaces registered here, so these registrations come first.
            Register<IPlainFunctionalSignatureService>(Dlcs.FailsafeSignatureService);
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<ICorePersistence>(Dlcs.CorePersistence);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);

            // Resolve runs inside the lambda, so each cache the factory makes looks up the
            // signature service when that call happens, and every call yields a new cache with an
            // empty state dictionary.
            System.Func<IPlainCodedConsistencyCache> factory = () => new PlainCodedConsistencyCache(Resolve<IPlainFunctionalSignatureService>());

            m_Implementation = new UserKnowHowProtectionStorageServiceImplementation(
                Resolve<IPlainFunctionalSignatureService>(),
                CreateBlockChangeListener(),
                Resolve<IFailsafeDevSetting>(),
                factory);
        }

        protected override void OnDetach()
        {
            // For the BlockChangeListener type, Dispose unregisters every block, while
            // DisabledBlockChangeListener is not IDisposable, so the null-conditional call skips
            // it.
            base.OnDetach();

            (BlockChangeListener as System.IDisposable)?.Dispose();
        }

        /// <summary>
        /// Gets the block change listener.
        /// </summary>
        /// <value>
        /// The block change listener.
        /// </value>
        public IBlockChangeListener BlockChangeListener => m_Implementation.BlockChangeListener;

        /// <summary>
        /// Stores and finish know how protection information plain and coded.
        /// </summary>
        /// <param name="plainSourceBlock">The plain source block.</param>
        /// <param name="codedSystemBlock">The coded system block.</param>
        /// <param name="plainTrees">The plain trees.</param>
        public void StoreAndFinishKnowHowProtectionInformationPlainAndCoded(
            IFPlainSourceBlock plainSourceBlock,
            IFCodedSystemBlock codedSystemBlock,
            ITreeEnumeration plainTrees)
        {
            // Like every public operation in this class, this passes its arguments unchanged to
            // m_Implementation and adds no checks of its own.
            m_Implementation.StoreAndFinishKnowHowProtectionInformationPlainAndCoded(
                plainSourceBlock,
                codedSystemBlock,
                plainTrees);
        }

        public void RemoveKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock)
        {
            m_Implementation.RemoveKnowHowProtectionInformationOfPlain(plainSourceBlock);
        }

        public void StoreKnowHowProtectionInformationOfPlains(
            IEnumerable<IFPlainSourceBlock> plainSourceBlocks,
            ITreeEnumeration trees)
        {
            m_Implementation.StoreKnowHowProtectionInformationOfPlains(plainSourceBlocks, trees);
        }

        public IPlainCodedConsistencyCache CreatePlainCodedConsistencyCache()
        {
            return m_Implementation.CreatePlainCodedConsistencyCache();
        }

        public void RemoveKnowHowProtectionInformationOfCoded(IFCodedSystemBlock codedSystemBlock)
        {
            m_Implementation.RemoveKnowHowProtectionInformationOfCoded(codedSystemBlock);
        }

        public void RemoveKnowHowProtectionInformationPlainAndCoded(IFPlainSourceBlock plainSourceBlock)
        {
            m_Implementation.RemoveKnowHowProtectionInformationPlainAndCoded(plainSourceBlock);
        }

        public void RemoveKnowHowProtectionLookuptableFromPlain(IFPlainSourceBlock plainSourceBlock)
        {
            m_Implementation.RemoveKnowHowProtectionLookuptableFromPlain(plainSourceBlock);
        }

        public void StoreKnowHowProtectionInformationOfCoded(
            IFCodedSystemBlock codedSystemBlock,
            IPlainCodedConsistencyCache plainCodedConsistencyCache)
        {
            m_Implementation.StoreKnowHowProtectionInformationOfCoded(codedSystemBlock, plainCodedConsistencyCache);
        }

        public void StoreKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock, ITreeEnumeration plainTrees)
        {
            m_Implementation.StoreKnowHowProtectionInformationOfPlain(plainSourceBlock, plainTrees);
        }

        public void FinishStoreKnowHowProtectionInformationOfPlain(
            IFPlainSourceBlock plainSourceBlock,
            IPlainCodedConsistencyCache plainCodedConsistencyCache)
        {
            m_Implementation.FinishStoreKnowHowProtectionInformationOfPlain(plainSourceBlock, plainCodedConsistencyCache);
        }

        private IBlockChangeListener CreateBlockChangeListener()
        {
            // Read-only persistence gets the no-op listener, so no notifications are subscribed;
            // otherwise the core context is cast to IServiceProvider to fetch the notification
            // service, and a null result from GetService makes the BlockChangeListener constructor
            // throw ArgumentNullException.
            if (Resolve<ICorePersistence>().IsReadOnly) return new DisabledBlockChangeListener();
            return new BlockChangeListener(
                (INotificationService)((System.IServiceProvider)Resolve<ICoreContext>()).GetService(
                    typeof(INotificationService)));
        }
    }
}
