/*
 * Provides the persistent make model for software targets, set up when the DLC is attached. Attach
 * builds a JSON reader/writer factory backed by expando data, then a persistent make model factory
 * from it and a store from that factory. GetModel delegates to the store, and IsModelInitialized
 * opens a short-lived reader from the same factory. Both fields are set only in Attach, so it must
 * run before either query.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Metadata;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DAC.TIA;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Automation.ObjectFrame.CoreObjects;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.Build.DI.TIA
{
    internal sealed class PersistentMakeModelStoreDlc : DlcBase,
                                                        IPersistentMakeModelStore,
        IPersistentMakeModelInfoProvider

    {
        private IMakeModelReaderWriterFactory m_MakeModelReaderWriterFactory;
        private IPersistentMakeModelStore m_MakeModelStore;


        /// <summary>
        /// Lets the reader/writer factory turn a software target id into the core object it reads
        /// from and writes to.
        /// </summary>
        private class MakeModelStoreProviderServices : ExpandoBasedMakeModelJsonReaderWriterFactory.IServices
        {
            private readonly IWorkingContext m_WorkingContext;

            public MakeModelStoreProviderServices(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            }

            /// <summary>
            /// Resolves both services from the working context on every call, converts the target
            /// to ISplSwTarget and looks up the core target by its entity id data.
            /// </summary>
            public ICoreObject GetTarget(ISwTargetId targetId)
            {
                ISwTargetService sswTargetService = m_WorkingContext.DlcResolver.Get<ISwTargetService>();
                ISwTarget sswTarget = sswTargetService.TryGetTarget(targetId);
                ISwTargetCoreObjectSupport swTargetCoreObjectSupport = m_WorkingContext.DlcResolver.Get<ISwTargetCoreObjectSupport>();
                return swTargetCoreObjectSupport.TryGetCoreTarget(((ISplSwTarget)sswTarget).EntityId.GetData());
            }
        }

        #region Implementation of IPersistentMakeModelStore

        protected override void Attach()
        {
            base.Attach();
            // The factory is created first because both the model factory and IsModelInitialized
            // rely on it; two separate bootstrap instances build the model factory and the store.
            m_MakeModelReaderWriterFactory = new ExpandoBasedMakeModelJsonReaderWriterFactory(new MakeModelStoreProviderServices(WorkingContext));
            IPersistentMakeModelFactory info =
                new PersistentMakeModelFactoryBootstrap().CreatePersistentMakeModelFactory(
                    m_MakeModelReaderWriterFactory);
            m_MakeModelStore = new PersistentMakeModelFactoryBootstrap().CreateStore(info);
        }

        public IPersistentMakeModel GetModel(ISwTargetId target)
        {
            return m_MakeModelStore.GetModel(target);
        }

        public bool IsModelInitialized(ISwTargetId target)
        {
            // A new reader is made per call and disposed by the using block right after its
            // IsInitialized flag is read.
            using (IMakeModelReader reader = m_MakeModelReaderWriterFactory.CreateReader(target))
                return reader.IsInitialized;
        }
        #endregion
    }
}
