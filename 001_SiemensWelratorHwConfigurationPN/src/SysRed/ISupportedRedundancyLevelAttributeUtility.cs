/*
 * Reads redundancy support from attributes: the supported levels of a CPU as an int, and whether a
 * decentral device supports S2.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    #region SupportedRedundancyLevelAttributeUtility
    public interface ISupportedRedundancyLevelAttributeUtility
    {
        int GetSupportedRedundancyLevelsOfCPU(ICoreObject ifSubmodule);
        bool IsS2SupportedByDecentralDevice(ICoreObject iodeviceIFSubmodule);
    }
    #endregion
}
