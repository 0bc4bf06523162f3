/*
 * Joins the public data block and block interfaces with the internal block ones. It adds a
 * settable DatablockTypeStructure, work and load memory lengths computed as long so that sizes
 * beyond int range fit, and a settable Guid for forcing a download with reinitialization.
 */
using System;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    public interface IDataBlockInternal : IDataBlock, IBlock, IBlockBase, IIECPLObject, IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess, IBlockInternal, IBlockBaseInternal
    {
        DatablockTypeStructure DatablockType { get; set; }

        long CalculateWorkMemoryLength();

        long CalculateLoadMemoryLength();

        Guid ForceDownloadWithReInitID { get; set; }
    }
}
