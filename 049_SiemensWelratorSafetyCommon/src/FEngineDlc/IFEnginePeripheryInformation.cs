/*
 * Contract reading a periphery's IDB name and IDB number, and whether its IDB number mode is
 * manual.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    public interface IFEnginePeripheryInformation
    {
        string GetIdbName(ICoreObject periphery);
        bool IsManualIdbNumberMode(ICoreObject periphery);
        int GetIdbNumber(ICoreObject periphery);
    }
}
