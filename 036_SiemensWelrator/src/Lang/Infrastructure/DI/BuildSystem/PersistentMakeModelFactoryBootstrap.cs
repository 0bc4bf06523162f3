/*
 * Hands out one persistent make model per software target, each reading and writing through the
 * reader/writer factory given to the bootstrap. The store creates a model through the factory the
 * first time a target is asked for and gives back that same object afterwards. A model keeps no
 * data itself: every Read and Write opens a fresh reader or writer for its target and disposes it
 * before returning.
 */
namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Build.DACPrivate;
    using Siemens.Welrator.Lang.Build.DACPrivate.Data;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// Puts together the persistent make model store of the build system: a factory that makes each target's model
    /// read and write through the given reader/writer factory, and a store that keeps one model a target.
    /// </summary>
    public class PersistentMakeModelFactoryBootstrap
    {
        public IPersistentMakeModelFactory CreatePersistentMakeModelFactory(IMakeModelReaderWriterFactory readerWriterFactory)
        {
            return new PersistentMakeModelFactory(readerWriterFactory ?? throw new ArgumentNullException(nameof(readerWriterFactory)));
        }

        public IPersistentMakeModelStore CreateStore(IPersistentMakeModelFactory factory)
        {
            return new PersistentMakeModelStore(factory ?? throw new ArgumentNullException(nameof(factory)));
        }

        private sealed class PersistentMakeModelFactory : IPersistentMakeModelFactory
        {
            private readonly IMakeModelReaderWriterFactory m_ReaderWriterFactory;

            public PersistentMakeModelFactory(IMakeModelReaderWriterFactory readerWriterFactory)
            {
                m_ReaderWriterFactory = readerWriterFactory;
            }

            public IPersistentMakeModel CreateModel(ISwTargetId target)
            {
                return new PersistentMakeModel(target, m_ReaderWriterFactory);
            }
        }

        /// <summary>The make model of a target as it is stored: read and written through the target's reader and writer.</summary>
        private sealed class PersistentMakeModel : IPersistentMakeModel
        {
            private readonly ISwTargetId m_Target;
            private readonly IMakeModelReaderWriterFactory m_ReaderWriterFactory;

            public PersistentMakeModel(ISwTargetId target, IMakeModelReaderWriterFactory readerWriterFactory)
            {
                m_Target = target;
                m_ReaderWriterFactory = readerWriterFactory;
            }

            public MakeModel Read()
            {
                // The reader lives only for this call, and a target with nothing stored gives null
                // without Read being called on the reader.
                using (IMakeModelReader reader = m_ReaderWriterFactory.CreateReader(m_Target))
                    return reader.IsInitialized ? reader.Read() : null;
            }

            public Guid Write(MakeModel data)
            {
                // The id the writer gives for the written data is passed on unchanged, and the
                // writer is disposed as the method returns.
                using (IMakeModelWriter writer = m_ReaderWriterFactory.CreateWriter(m_Target))
                    return writer.Write(data);
            }
        }

        private sealed class PersistentMakeModelStore : IPersistentMakeModelStore
        {
            private readonly IPersistentMakeModelFactory m_Factory;
            /// <summary>
            /// Keyed by the target id's own equality; every access locks on this dictionary, so
            /// concurrent callers asking for one target get the same model.
            /// </summary>
            private readonly Dictionary<ISwTargetId, IPersistentMakeModel> m_Models = new Dictionary<ISwTargetId, IPersistentMakeModel>();

            public PersistentMakeModelStore(IPersistentMakeModelFactory factory)
            {
                m_Factory = factory;
            }

            public IPersistentMakeModel GetModel(ISwTargetId target)
            {
                if (target == null)
                    throw new ArgumentNullException(nameof(target));
                lock (m_Models)
                {
                    IPersistentMakeModel model;
                    if (!m_Models.TryGetValue(target, out model))
                    {
                        // Creation happens inside the lock, so the factory is called at most once
                        // per target in this store.
                        model = m_Factory.CreateModel(target);
                        m_Models.Add(target, model);
                    }
                    return model;
                }
            }

            public bool IsModelInitialized(ISwTargetId target)
            {
                IPersistentMakeModel model;
                // True only once GetModel has been called for the target in this store; no stored
                // data is read, and a null target gives false instead of an exception.
                lock (m_Models)
                    return target != null && m_Models.TryGetValue(target, out model);
            }
        }
    }
}
