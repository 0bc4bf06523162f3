/*
 * Declares one pass over a declaration's structural XML parts that takes a repair flag and a
 * logger and returns a bool.
 */
using System.Collections.Generic;
using StorageInterfaces = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairForRedundantXmlParts
  {
    bool CheckAndRepair(IDeclaration declaration, IList<StorageInterfaces.IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger);
  }
}
