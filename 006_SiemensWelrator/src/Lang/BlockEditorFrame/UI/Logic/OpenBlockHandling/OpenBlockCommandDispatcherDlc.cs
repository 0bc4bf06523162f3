/*
 * When attached, loads platform services by their DLC ids and wraps each in a small adapter. It
 * builds the three open-block strategies so that they share one controller-target lookup, one
 * block lookup, one ident lookup and one context-actions instance. It then installs an
 * OpenBlockCommandDispatcher as the default command target.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class OpenBlockCommandDispatcherDlc : CommandTargetDlc
    {
        protected override void Attach()
        {
            base.Attach();

            var coreContext = LoadByDlcId<ICoreContext>(DlcIds.Platform.ObjectFrame.CoreContext);
            var controllerTargetLookup = new QueryBasedControllerTargetLookup(coreContext);

            var blockService = LoadByDlcId<PlcLanguages.BlockLogic.IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
            var blockLookup = new BlockServiceBasedBlockLookup(blockService);

            var commandProcessor = LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            var commandExecutor = new CommandProcessorBasedCommandExecutor(commandProcessor);
            // Both commands issued when a block is opened go through this executor and so through
            // the platform command processor.
            var contextActions = new CommandBasedContextActions(commandExecutor);

            // The parser-based ident lookup is the one wired in. It retries with an automatically
            // quoted name when the raw name resolves to nothing.
            var identLookup = new ParserBasedIdentLookup();

            var memberContainerProvider = new ServiceBasedMemberContainerProvider();
            // The cross-reference lookup is loaded by its full type name through the
            // working-context facade, not by a DLC id constant.
            IXRefLookup xRefLookup = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IXRefLookup>(WorkingContext, "Siemens.Welrator.PlcLanguages.XRef.PLCrossRef.XRefLookup");
            IUsageLookup usageLookup = new ParserBasedUsageLookup(WorkingContext, xRefLookup);

            var openByAssignment = new OpenBlockByAssignment(controllerTargetLookup, blockLookup, identLookup, contextActions, memberContainerProvider, usageLookup);
            var openByCall = new OpenBlockByCall(controllerTargetLookup, blockLookup, identLookup, contextActions, memberContainerProvider, usageLookup);
            // Only the assignment and call strategies receive the usage lookup; the graph-step
            // strategy is built without it.
            var openByGraph = new OpenBlockByGraphStep(controllerTargetLookup, blockLookup, identLookup, contextActions, memberContainerProvider);
            Commands.DefaultTarget = new OpenBlockCommandDispatcher(openByAssignment, openByCall, openByGraph);
        }
    }
}
