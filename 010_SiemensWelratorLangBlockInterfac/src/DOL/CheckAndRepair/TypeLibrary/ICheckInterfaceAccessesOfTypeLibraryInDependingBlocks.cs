/*
 * A check-only pass: it takes a declaration and a logger but no repair flag.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
  internal interface ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks
  {
    void Check(IDeclaration declaration, IConsistencyLogger logger);
  }
}
