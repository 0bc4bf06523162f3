using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
    /// <summary>
    /// The supervision manager DLC: the type and instance supervisions of blocks, UDTs and data blocks.
    /// </summary>
    public interface ISupervisionManager
    {
        IEnumerable<IBlockTypeSupervision> GetBlockTypeSupervisionsForBlock(ICoreObject block);
        IBlockTypeSupervision CreateEmptyBlockTypeSupervision(ICoreObject block, bool notify);
    }
}
