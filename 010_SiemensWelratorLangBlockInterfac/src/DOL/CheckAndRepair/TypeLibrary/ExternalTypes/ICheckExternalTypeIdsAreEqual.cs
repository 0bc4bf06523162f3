/*
 * Compares a library instance declaration with a library type declaration and returns a bool.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.ExternalTypes
{
  internal interface ICheckExternalTypeIdsAreEqual
  {
    bool Check(IDeclaration libInstanceDeclaration, IDeclaration libTypeDeclaration);
  }
}
