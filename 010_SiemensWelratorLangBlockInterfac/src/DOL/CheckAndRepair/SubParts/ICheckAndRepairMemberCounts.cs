/*
 * Checks a single structural part, given a logger and a repair flag, and returns a bool.
 */
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairMemberCounts
  {
    bool CheckAndRepair(Storage.IXmlStructuralPartBase part, IConsistencyLogger logger, bool repair);
  }
}
