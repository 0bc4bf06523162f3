/*
 * A void pass over one declaration that takes a logger and a repair flag.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
  internal interface ICheckAndRepairUserTypeVersionGuidOfTypeLibrary
  {
    void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair);
  }
}
