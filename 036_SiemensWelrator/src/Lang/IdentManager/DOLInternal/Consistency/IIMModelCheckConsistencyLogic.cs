/*
 * Declares a check for duplicate ident containers of one given core object, with optional repair.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency {
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

    public interface IIMModelCheckConsistencyLogic {
        [ReaderMode_CallAllowed]
        bool CheckOrRepairDuplicateIdentContainers( ICoreObject coreObject, bool repair );
    }
}
