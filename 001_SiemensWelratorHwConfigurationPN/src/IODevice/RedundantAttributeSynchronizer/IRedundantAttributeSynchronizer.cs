/*
 * Sync propagates a named attribute from a source object, and SyncSecondHStationConnector does so
 * to one explicit destination; both return a boolean.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
    internal interface IRedundantAttributeSynchronizer
    {
        bool Sync(IConfigObject source, string attributeName);
        bool SyncSecondHStationConnector(IConfigObject destination, string attributeName, IConfigObject source);
    }
}
