/*
 * Works on the whole declaration, without a part list, and returns nothing.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairSectionIDs
  {
    void CheckAndRepair(IDeclaration declaration, bool repair, IConsistencyLogger logger);
  }
}
