/*
 * Declares one model consistency check, where the repair flag chooses between only checking and
 * checking with repair.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

    public interface IIMCGlobalheckConsistencyLogic {
        [ReaderMode_CallAllowed]
        bool CheckAndRepairModelConsistency( bool repair );
    }
}
