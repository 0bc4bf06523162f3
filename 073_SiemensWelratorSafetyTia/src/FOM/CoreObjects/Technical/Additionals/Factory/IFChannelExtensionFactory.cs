/*
 * Declares a factory that builds channel objects for a module model: extensions (addressing,
 * sub-channels, type) for an existing IFChannel, or new channels either with a backing core or
 * from a channel number alone.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory
{
    internal interface IFChannelExtensionFactory
    {
        IFChannelAddressing CreateChannelAddressing(IFChannel fChannel);
        IFSubChannels CreateSubChannels(IFChannel fChannel);
        IFChannelType CreateChannelType(IFChannel fChannel);
        IFChannel CreateChannelWithoutCore(uint channelNumber, IFModuleModel fModuleModel);
        IEnumerable<IFChannel> CreateChannelsWithCore(IFModuleModel moduleModel);
    }
}
