/*
 * Builds the channels overview row containers and their cells. The container factory creates a
 * ChannelsOverviewPropertyContainer for one group of MDD property adapters and hands it a new
 * adapter factory. That adapter factory wraps each MDD adapter in a
 * ChannelsOverviewPropertyAdapter. Both factories pass the hardware core object and style provider
 * given at construction into every object they create.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer
{
    /// <summary>
    /// Implmentation of property adapter factory
    /// </summary>
    internal class ChannelsOverviewPropertyAdapterFactory : IChannelsOverviewPropertyAdapterFactory
    {
        /// <summary>
        /// Hardware CO
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Style provider
        /// </summary>
        private readonly IChannelOverviewCommonCommandStyleProvider m_ChannelOverviewCommonCommandStyleProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hardwareObject">HW CO</param>
        /// <param name="commonCommandStyleProvider">Style provider</param>
        internal ChannelsOverviewPropertyAdapterFactory(ICoreObject hardwareObject, IChannelOverviewCommonCommandStyleProvider commonCommandStyleProvider)
        {
            // Stored once and passed unchanged to every adapter this factory creates.
            m_CoreObject = hardwareObject;
            m_ChannelOverviewCommonCommandStyleProvider = commonCommandStyleProvider;
        }

        /// <summary>
        /// Explicit interface implementation, so it can only be called through
        /// IChannelsOverviewPropertyAdapterFactory.
        /// </summary>
        IHwcnCommonCommandPropertyAdapter IChannelsOverviewPropertyAdapterFactory.CreatePropertyAdapter(IHwcnCommonCommandPropertyContainer owner, IPropertyAdapter mddPropertyAdapter)
        {
            // The new adapter takes the MDD adapter's PropertyName as its own name, and the style
            // provider later uses that same name to look up the style.
            return new ChannelsOverviewPropertyAdapter(owner, mddPropertyAdapter.PropertyName, m_CoreObject, mddPropertyAdapter, m_ChannelOverviewCommonCommandStyleProvider);
        }
    }
    /// <summary>
    /// Property container factory creating <see cref="ChannelsOverviewPropertyContainer"/> instances
    /// </summary>
    internal class ChannelsOverviewPropertyContainerFactory : IChannelsOverviewPropertyContainerFactory
    {
        /// <summary>
        /// Configuration CO
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Style provider
        /// </summary>
        private readonly IChannelOverviewCommonCommandStyleProvider m_ChannelOverviewCommonCommandStyleProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hardwareObject">Hardware Config CO</param>
        /// <param name="styleProvider">Style provider</param>
        internal ChannelsOverviewPropertyContainerFactory(ICoreObject hardwareObject, IChannelOverviewCommonCommandStyleProvider styleProvider)
        {
            // These are the same two values that each adapter factory created below receives.
            m_CoreObject = hardwareObject;
            m_ChannelOverviewCommonCommandStyleProvider = styleProvider;
        }
        IHwcnCommonCommandPropertyContainer IChannelsOverviewPropertyContainerFactory.CreatePropertyContainer(System.Collections.Generic.IEnumerable<IPropertyAdapter> propertyAdapters)
        {
            // Each container gets its own adapter factory instance, while all containers share the
            // same core object and style provider.
            return new ChannelsOverviewPropertyContainer(m_CoreObject, new ChannelsOverviewPropertyAdapterFactory(m_CoreObject, m_ChannelOverviewCommonCommandStyleProvider), propertyAdapters);
        }
    }
}
