/*
 * Finds the OMS value that holds the PLC content through a given client session.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    internal interface VelvoTroContentLocator
    {
        Value FindPlcContentOmsValue(ClientSession onlineSession);
    }
}
