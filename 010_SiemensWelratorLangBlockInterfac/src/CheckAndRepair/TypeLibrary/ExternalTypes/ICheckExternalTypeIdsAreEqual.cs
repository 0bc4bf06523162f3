/*
 * Declares a boolean check comparing a library instance declaration with a library type
 * declaration.
 */
namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.ExternalTypes
{
    internal interface ICheckExternalTypeIdsAreEqual
    {
        bool Check( IDeclaration libInstanceDeclaration, IDeclaration libTypeDeclaration );
    }
}
