/*
 * Declares a void operation taking a declaration, a consistency logger and a repair flag.
 */
namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary
{
    internal interface ICheckAndRepairUserTypeVersionGuidOfTypeLibrary
    {
        void CheckAndRepair( IDeclaration declaration, IConsistencyLogger logger, bool repair );
    }
}
