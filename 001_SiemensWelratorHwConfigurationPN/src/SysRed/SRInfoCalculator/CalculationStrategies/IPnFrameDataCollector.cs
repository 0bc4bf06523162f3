using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    /// <summary>
    /// Supplies the frame data entries the calculation reads.
    /// </summary>
    internal interface IPnFrameDataCollector
    {
        IList<IPnFrameData> GetFrameDataList();
    }
}
