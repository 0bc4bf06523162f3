/*
 * Ties a UDT in periphery to one IFModule and its used channels, each with a byte offset and
 * isAnaInChannel flag; ICoverCache.TryGetUdtPeripheryInformationFor returns it through an out
 * parameter.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IUdtPeripheryInformation
    {
        IFModule FModule { get; }
        IEnumerable<(uint byteOffset, FOM.Supplements.DriverConcepts.F_COVER.ICoverChannel channel, bool isAnaInChannel)> UsedFChannels { get; }
    }
}
