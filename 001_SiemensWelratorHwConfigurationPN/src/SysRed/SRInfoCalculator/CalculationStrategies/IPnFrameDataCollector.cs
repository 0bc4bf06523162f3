/*
 * Contract that returns a list of IPnFrameData without taking any input, so what it collects
 * depends on the implementing object's own state.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    internal interface IPnFrameDataCollector
    {
        IList<IPnFrameData> GetFrameDataList();
    }
}
