namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    using System.Collections.Generic;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// An IO channel of a device item as the tag tables browse it.
    /// </summary>
    public interface IIoChannel
    {
        /// <summary>The device item (module or submodule) the channel belongs to.</summary>
        ICoreObject DeviceItem { get; }

        /// <summary>Where the channel lies in its device item's address and what kind of signal it carries.</summary>
        IoChannelId IoChannelIdProperty { get; }

        /// <summary>The tags whose address lies on the channel; null while none was looked up.</summary>
        IEnumerable<IBLTag> BLTagsCollection { get; }

        /// <summary>Those of <see cref="BLTagsCollection"/> whose address and width match the channel exactly.</summary>
        IEnumerable<IBLTag> ExactMatchBLTagCollection { get; }
    }
}
