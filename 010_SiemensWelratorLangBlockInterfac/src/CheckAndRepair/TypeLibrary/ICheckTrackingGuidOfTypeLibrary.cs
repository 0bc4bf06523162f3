/*
 * Declares a boolean check on a single declaration, with no logger.
 */
namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary
{
    internal interface ICheckTrackingGuidOfTypeLibrary
    {
        bool Check( IDeclaration declaration );
    }
}
