/*
 * Lists the blocks where an interface is used in the project, and the MemberID usages of external
 * types inside one block. Array elements are included only when the optional flag, false by
 * default, is set.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Services
{
    public interface IBlockInterfaceXRefSupport
    {
        IEnumerable<IIECPLObject> EnumerateBlocksWhereInterfaceIsUsedInProject();

        IEnumerable<MemberID> GetUsagesOfExternalType(IIECPLObject block, bool enumerateArrayElements = false);
    }
}
