/*
 * Per-channel info that exposes its parameter entries as a list of IChannelParameterInfo.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces
{
    internal interface IChannelInfo
    {
        IList<IChannelParameterInfo> ChannelParamtersInfos { get; }
    }
}
