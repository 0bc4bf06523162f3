/*
 * Handles one IXmlStructurePart of a declaration, given a logger and a repair flag, and returns
 * nothing.
 */
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairNoCopyFlag
  {
    void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair, Storage.IXmlStructurePart part);
  }
}
