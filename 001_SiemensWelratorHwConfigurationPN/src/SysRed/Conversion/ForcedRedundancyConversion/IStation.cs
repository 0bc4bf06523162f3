/*
 * Exposes a station's interfaces as core objects for the forced redundancy conversion.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal interface IStation
    {
        IEnumerable<ICoreObject> GetInterfaces();
    }
}
