/*
 * Runs a second-level check of a float update time for a decentral interface and returns an
 * UpdateTimeError code.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal interface IUpdateTimeValidatorBL
    {
        UpdateTimeError SecondLevelValidationUpdateTime(float value, ICoreObject decentralInterfaceSubmodule);
    }
}
