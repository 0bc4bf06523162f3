/*
 * Builds the three Ident Manager consistency-check objects: the per-manager check, the model check
 * and the global model check. Each method wraps the caller's ICheckConsistencyLogger in a new
 * IdentManagerConsistencyLogger. The message provider comes from ConsistencyMessages.GetProvider
 * with the same two arguments in every method, so all three checks report through the same message
 * set. The logger is then handed to the matching logic class, together with the ident manager, or
 * with the persistence and context.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal sealed class IMCheckConsistencyLogicFactory : DlcBase, IIMCheckConsistencyLogicFactory
    {
        /// <inheritdoc cref="IIMCheckConsistencyLogicFactory.CreateIMCheckConsistencyLogic"/>
        public IIMCheckConsistencyLogic CreateIMCheckConsistencyLogic(ICheckConsistencyLogger logger,
                                                                      IIdentManager identManager)
        {
            // Each call creates a fresh logger and logic object; nothing is cached between calls.
            return new IdentManagerCheckConsistencyLogic(new IdentManagerConsistencyLogger(ConsistencyMessages.GetProvider(34 /* Ident Manager*/, "LS"), logger),
                                                         identManager);
        }

        public IIMModelCheckConsistencyLogic CreateIMModelCheckConsistencyLogic(ICheckConsistencyLogger logger)
        {
            return new IdentManagerModelCheckConsistencyLogic(new IdentManagerConsistencyLogger(ConsistencyMessages.GetProvider(34 /* Ident Manager*/, "LS"), logger));
        }

        public IIMCGlobalheckConsistencyLogic CreateImGlobalCheckConsistencyLogic(ICheckConsistencyLogger logger,
                                                                                  ICorePersistence persistence,
                                                                                  ICoreContext context)
        {
            return new IdentManagerGlobalCheckConsistencyLogic(new IdentManagerConsistencyLogger(ConsistencyMessages.GetProvider(34 /* Ident Manager*/, "LS"), logger),
                                                               persistence,
                                                               context);
        }
    }
}
