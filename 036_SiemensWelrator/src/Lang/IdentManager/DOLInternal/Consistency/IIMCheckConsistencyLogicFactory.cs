/*
 * Creates the three consistency logics, each given the same kind of check logger. The ident check
 * also takes the ident manager and the global check takes a persistence and a core context. The
 * model check takes nothing more.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency {
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.Consistency;

    /// <summary>
    /// Factory to create consistency check and repair logic for IM (IdentManager). 
    /// </summary>
    public interface IIMCheckConsistencyLogicFactory {

        IIMCheckConsistencyLogic CreateIMCheckConsistencyLogic(ICheckConsistencyLogger logger, IIdentManager identManager);

        IIMModelCheckConsistencyLogic CreateIMModelCheckConsistencyLogic(ICheckConsistencyLogger logger);

        IIMCGlobalheckConsistencyLogic CreateImGlobalCheckConsistencyLogic(ICheckConsistencyLogger logger, ICorePersistence persistence, ICoreContext context);
    }
}
