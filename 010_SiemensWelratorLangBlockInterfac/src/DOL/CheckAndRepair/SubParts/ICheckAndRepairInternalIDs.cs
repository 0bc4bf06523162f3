/*
 * Declares a pass over a declaration's structural XML parts with a repair flag and logger; unlike
 * the redundant-parts pass it returns nothing.
 */
using System.Collections.Generic;
using StorageInterfaces = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairInternalIDs
  {
    void CheckAndRepair(IDeclaration declaration, IList<StorageInterfaces.IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger);
  }
}
