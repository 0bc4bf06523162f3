/*
 * Gives a decentral interface's redundancy level, its info calculator and typed info data.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IDecentralInterfaceSystemRedundancy
    {
        RedundancyLevel RedundancyLevel();

        ISysRedInfoCalculator SysRedInfoCalculator { get; }

        /// <summary>
        /// T must be a reference type; stationNumber may be left out and then is null.
        /// </summary>
        T GetSRInfoData<T>(int? stationNumber = null) where T : class;
    }
}
