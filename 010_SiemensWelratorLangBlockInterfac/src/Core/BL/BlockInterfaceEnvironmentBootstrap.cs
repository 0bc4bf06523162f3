using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.IO.Data.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    /// <summary>
    /// Creates the services of a block interface environment session: the receiver the data collector hands the
    /// entities' interface data to, and the factory session whose block interface factory holds that data until the
    /// session is closed.
    /// </summary>
    internal static class BlockInterfaceEnvironmentBootstrap
    {
        public static (IBlockInterfaceDataReceiver, IBlockInterfaceFactorySession) CreateBlockInterfaceServices()
        {
            var factory = new EnvironmentBlockInterfaceFactory();
            return (factory, new FactorySession(factory));
        }

        /// <summary>The block interface factory of an environment: the interface data of each entity, by its type name.</summary>
        private sealed class EnvironmentBlockInterfaceFactory : IBlockInterfaceFactory, IBlockInterfaceDataReceiver
        {
            private readonly Dictionary<string, EntityData> m_Entities = new Dictionary<string, EntityData>();

            public bool ContainsEntity(string typeName)
            {
                return m_Entities.ContainsKey(typeName);
            }

            public void AddData(string typeName, EntityData entityData)
            {
                if (typeName == null)
                {
                    throw new ArgumentNullException(nameof(typeName));
                }
                m_Entities[typeName] = entityData;
            }

            public void Clear()
            {
                m_Entities.Clear();
            }
        }

        private sealed class FactorySession : IBlockInterfaceFactorySession
        {
            private EnvironmentBlockInterfaceFactory m_Factory;

            public FactorySession(EnvironmentBlockInterfaceFactory factory)
            {
                m_Factory = factory;
            }

            public IBlockInterfaceFactory BlockInterfaceFactory
            {
                get
                {
                    if (m_Factory == null)
                    {
                        throw new InvalidOperationException("session already closed");
                    }
                    return m_Factory;
                }
            }

            /// <summary>Releases the data the factory holds.</summary>
            public void Close()
            {
                m_Factory?.Clear();
                m_Factory = null;
            }
        }
    }
}
