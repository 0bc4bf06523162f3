/*
 * Takes the same declaration, part list, flag and logger as the redundant-parts pass and likewise
 * returns a bool.
 */
using System.Collections.Generic;
using StorageInterfaces = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairPartHierarchy
  {
    bool CheckAndRepair(IDeclaration declaration, IList<StorageInterfaces.IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger);
  }
}
