/*
 * CollectParts returns a Tuple whose Item1 holds the collected structural parts and whose Item2
 * holds a bool. That list has the type the hierarchy, internal-ID and redundant-part passes
 * accept.
 */
using System;
using System.Collections.Generic;
using StorageInterfaces = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairXmlParts
  {
    Tuple<IList<StorageInterfaces.IXmlStructuralPartBase>, bool> CollectParts(
      IDeclaration declaration, bool repair, IConsistencyLogger logger);
  }
}
