/*
 * Validates a switched S1 consistency role and returns a bool.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface ISystemRedundancyConsistencyService
    {
        bool IsValid(ISwitchedS1ConsistencyRole dto);
    }
}
