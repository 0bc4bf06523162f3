/*
 * Declares seven internal element kinds with implicit values, from StatementList as 0 to
 * InstanceDb as 6.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling
{
    internal enum ElementTypeEOM
    {
        StatementList,
        Statement,
        EmptyStatement,
        CommentOnlyStatement,
        Operand,
        CallInfo,
        InstanceDb
    }
}
