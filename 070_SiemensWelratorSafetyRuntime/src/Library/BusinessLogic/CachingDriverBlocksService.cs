/*
 * Wraps the driver-block service of a failsafe library service and remembers its results. Each of
 * the three GetDriverBlock overloads keeps its own dictionary keyed by its block-information type.
 * All three go through one generic get-or-create helper, which asks the wrapped service only on a
 * cache miss. Cache hits therefore depend on how each key type defines equality and hashing.
 * Nothing in this class removes entries, so each instance grows with the distinct keys it has
 * seen.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    /// <summary>
    /// Caches a created DriverSchema per BlockInformation to avoid unnecessary object creation.
    /// Must not be used if the content of the driver block is different for same BlockInformation.
    /// </summary>
    internal class CachingDriverBlocksService : IDriverBlocksService
    {
        private readonly IDriverBlocksService m_DriverBlocksService;
        private readonly IDictionary<NamedBlockInformationBase, IDriverSchema> m_CachedModuleDriverBlocks;
        private readonly IDictionary<ChannelDriverBlockInformation, IDriverSchema> m_CachedChannelDriverBlocks;
        private readonly IDictionary<QAnalogConvertBlockInformation, IDriverSchema> m_CachedQAnalogConvertBlocks;

        public CachingDriverBlocksService(IFailsafeLibraryService libraryService)
        {
            // The wrapped service is read once here, so a later change to
            // libraryService.DriverBlocks does not reach this instance.
            m_DriverBlocksService = libraryService.DriverBlocks;
            m_CachedModuleDriverBlocks = new Dictionary<NamedBlockInformationBase, IDriverSchema>();
            m_CachedChannelDriverBlocks = new Dictionary<ChannelDriverBlockInformation, IDriverSchema>();
            m_CachedQAnalogConvertBlocks = new Dictionary<QAnalogConvertBlockInformation, IDriverSchema>();
        }

        public IDriverSchema GetDriverBlock(NamedBlockInformationBase blockInformation)
        {
            return GetOrCreateDriverSchema(m_CachedModuleDriverBlocks, m_DriverBlocksService.GetDriverBlock, blockInformation);
        }

        public IDriverSchema GetDriverBlock(ChannelDriverBlockInformation blockInformation)
        {
            return GetOrCreateDriverSchema(m_CachedChannelDriverBlocks, m_DriverBlocksService.GetDriverBlock, blockInformation);
        }

        public IDriverSchema GetDriverBlock(QAnalogConvertBlockInformation blockInformation)
        {
            return GetOrCreateDriverSchema(m_CachedQAnalogConvertBlocks, m_DriverBlocksService.GetDriverBlock, blockInformation);
        }

        private static IDriverSchema GetOrCreateDriverSchema<T>(
            IDictionary<T, IDriverSchema> lookupDictionary,
            Func<T, IDriverSchema> resolverFunc,
            T blockInformation)
        {
            // On a miss the resolver's result is stored even when it is null, so a null is cached
            // and returned on later calls without asking again.
            if (!lookupDictionary.TryGetValue(blockInformation, out IDriverSchema driverSchema))
            {
                // If the resolver throws, nothing is added and the exception propagates, so the
                // next call for the same key tries again.
                driverSchema = resolverFunc.Invoke(blockInformation);
                lookupDictionary.Add(blockInformation, driverSchema);
            }

            return driverSchema;
        }
    }
}
