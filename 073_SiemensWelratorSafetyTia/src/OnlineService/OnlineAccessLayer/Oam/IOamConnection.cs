/*
 * One query: all blocks of an online device with the default filter, including blocks the CPU
 * created during load.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam
{
    internal interface IOamConnection
    {
        IEnumerable<IFOnlineBlock> GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad(ICoreObject onlineDevice);
    }
}
