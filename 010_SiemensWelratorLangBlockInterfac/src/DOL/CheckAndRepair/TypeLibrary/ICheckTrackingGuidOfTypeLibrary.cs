/*
 * Check-only: takes just a declaration and returns a bool.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
  internal interface ICheckTrackingGuidOfTypeLibrary
  {
    bool Check(IDeclaration declaration);
  }
}
