/*
 * Declares one operation: building a transfer area's DTO, with its partners, from the area's core
 * object.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICcdxTransferAreaDtoBuilder
    {
        ICcdxTransferAreaDTO CreateDtoWithPartners(ICoreObject transferArea);
    }
}
