/*
 * A role counts as invalid only when it reports SwitchedS1 while its SupportedConfigs lack the
 * SwitchedS1 flag; a null role or any other level is valid.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1
{
    internal class SystemRedundancyConsistencyService : ISystemRedundancyConsistencyService
    {
        public bool IsValid(ISwitchedS1ConsistencyRole dto)
        {
            bool result = true;
            if (dto != null && dto.RedundancyLevel == Siemens.Welrator.HwConfiguration.PNFunctions.RedundancyLevel.SwitchedS1)
            {
                SupportedRedundancy supportedRedundancies = (SupportedRedundancy)dto.SupportedConfigs;
                result = supportedRedundancies.HasFlag(SupportedRedundancy.SwitchedS1);
            }
            return result;
        }
    }
}
