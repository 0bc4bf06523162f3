/*
 * Supplies the channel list of a failsafe module and a remembered count of its input channels. The
 * list sits in an FObjectEnumerableCache and is built by GetChannels when the cache is filled.
 * GetChannels resolves the CPU from the model's CpuCore. If the CPU's TypeInformation reports
 * IsPlus, the extension factory builds the channels from the model. Otherwise one channel is
 * created per index up to the module data structure's ChannelCount. A model update clears the
 * cache and the count, and any cache invalidation also clears the count, so the two are rebuilt
 * together.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache;
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;

    internal class FModuleChannels : IFModuleChannels
    {
        private readonly IFModuleModel m_FModuleModel;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFChannelExtensionFactory m_FChannelExtensionFactory;
        private readonly IFObjectEnumerableCache<IFChannel> m_Channels;

        /// <summary>
        /// Null means the input count has not been computed since the last reset.
        /// </summary>
        private uint? m_InputChannelCount;

        public FModuleChannels(IFModuleModel fModuleModel, IFailsafeObjectFactory failsafeObjectFactory,
            IFChannelExtensionFactory fChannelExtensionFactory)
        {
            m_FModuleModel = fModuleModel ?? throw new ArgumentNullException(nameof(fModuleModel));
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            m_FChannelExtensionFactory = fChannelExtensionFactory ?? throw new ArgumentNullException(nameof(fChannelExtensionFactory));
            
            m_FModuleModel.OnModelUpdated += FModuleModelUpdated;
            m_Channels = new FObjectEnumerableCache<IFChannel>(GetChannels);
            // Keeps the remembered count in step with the list when the cache is invalidated by a
            // route other than FModuleModelUpdated.
            m_Channels.CacheInvalidated += (s, e) => ResetCount();
        }

        public IEnumerable<IFChannel> FChannels => m_Channels;

        /// <summary>
        /// Computed on first read by enumerating FChannels, which may fill the cache, then reused
        /// until ResetCount. The assignment expression yields the stored uint?, and
        /// GetValueOrDefault unwraps it.
        /// </summary>
        public uint InputChannelCount => m_InputChannelCount ?? (m_InputChannelCount = Convert.ToUInt32(FChannels.Count(t => t.IsInput))).GetValueOrDefault();

        private IEnumerable<IFChannel> GetChannels()
        {
            var cpu = m_FailsafeObjectFactory.Create<IFCpu>(m_FModuleModel.CpuCore);

            IEnumerable<IFChannel> fChannels;
            if (cpu.TypeInformation.IsPlus)
            {
                fChannels = GetFChannelsWithCores();
            }
            else
            {
                fChannels = GetFChannelsWithoutCore();
            }
            return fChannels;
        }

        private IEnumerable<IFChannel> GetFChannelsWithoutCore()
        {
            var fModule = m_FailsafeObjectFactory.Create<IFModule>(m_FModuleModel.ModuleCore);
            var fChannels = new List<IFChannel>();
            // The loop condition is checked on every pass, so ChannelCount is read each time; a
            // count of 3 creates channels for indices 0, 1 and 2, and a count of 0 gives an empty
            // list.
            for (uint i = 0; i < fModule.DataStructure.ChannelCount; i++)
            {
                var fChannel = m_FChannelExtensionFactory.CreateChannelWithoutCore(i, m_FModuleModel);
                fChannels.Add(fChannel);
            }
            return fChannels;
        }

        private IEnumerable<IFChannel> GetFChannelsWithCores()
        {
            return m_FChannelExtensionFactory.CreateChannelsWithCore(m_FModuleModel);
        }

        private void FModuleModelUpdated(object sender, EventArgs e)
        {
            // Both the list and the count are dropped so the next read rebuilds them from the
            // updated model.
            m_Channels.ClearCache();
            ResetCount();
        }

        private void ResetCount()
        {
            m_InputChannelCount = null;
        }
    }
}
