/*
 * Maps one transfer area core object to its integer Pip number.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    public interface ICCDXPlusProcessImageHelper
    {
        int GetPipNumberFromTransferArea(ICoreObject transferArea);
    }
}
