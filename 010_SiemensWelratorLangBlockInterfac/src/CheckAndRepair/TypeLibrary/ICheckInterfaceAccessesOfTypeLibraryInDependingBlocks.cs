/*
 * Declares a void check taking a declaration and a consistency logger.
 */
namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary
{
    internal interface ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks
    {
        void Check( IDeclaration declaration, IConsistencyLogger logger);
    }
}
