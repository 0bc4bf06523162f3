namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Creates the browsable IO channels of device items (the DLC the tag window loads by name).
    /// </summary>
    public interface IIoChannelsFactory
    {
        /// <summary>The strategy that gives the properties (name, type, address, icon) of each channel.</summary>
        object CreateIoChannelPropertiesStrategy();

        /// <summary>
        /// The channels of the device items, each as an <see cref="IIoChannel"/> browsable; <paramref name="filter"/>
        /// (null: none) selects channels, <paramref name="withTags"/> looks up the tags on each channel too.
        /// </summary>
        IBrowsableCollection CreateIoChannelCollection(IList<ICoreObject> deviceItems, object filter, object propertiesStrategy, bool withTags);
    }
}
