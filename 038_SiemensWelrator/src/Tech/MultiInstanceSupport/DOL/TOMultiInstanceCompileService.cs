/*
 * Compiles the technology-object proxies of each block right after that block finishes compiling,
 * and files their feedback in a message folder under the block's message. OnFinishedBlockCompile
 * hands the make context and block to CompileTOs. CompileTOs logs a root folder, gives each proxy
 * its own subfolder, and calls Compile on each proxy. Compile finds a block compiler through the
 * compiler description service and runs attach, dependency update, compile and post-compile, then
 * detach. Empty subfolders and an empty root folder are removed, and any failed proxy changes the
 * block's change state. The feedback context's ParentMessageCell is shared state: it moves from
 * the root folder to each subfolder in turn and is reset to null at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using StandardLocationNavigator = Siemens.Automation.Basics.Goto.StandardLocationNavigator;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// Service to compile PID_TO_Member of technology objects, which are multi-instances of a technologioal library instruction, during block compilation.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.Tech.MultiInstanceSupport.DOL.TOMultiInstanceCompileService")]
    internal class TOMultiInstanceCompileService : INotifyOnCompile, IDisposable
    {
        #region INotifyOnCompile Members

        /// <summary>
        /// Only relevant for OnPreparationFinished
        /// </summary>
        ClientCompileOrder INotifyOnCompile.Ordering
        {
            get { return ClientCompileOrder.First; }
        }

        /// <summary>
        /// Called before method Commit.
        /// </summary>
        void INotifyOnCompile.OnStartingCompile(StartingCompileArguments startArguments)
        {
        }

        /// <summary>
        /// Called after method Commit, if state is not Canceled
        /// </summary>
        void INotifyOnCompile.OnCompileFinished(FinishedCompileArguments finishedArguments)
        {
        }

        /// <summary>
        /// Called after preparation
        /// </summary>
        void INotifyOnCompile.OnPreparationDone(CompileEventArguments eventArguments)
        {
        }

        /// <summary>
        /// Called after compilation of all interfaces.
        /// </summary>
        void INotifyOnCompile.OnInterfacesCompiled(InterfaceCompiledEventArguments eventArguments)
        {
        }

        /// <summary>
        /// Called after compilation of all block calls.
        /// </summary>
        void INotifyOnCompile.OnCallsUpdated(CallsUpdatedEventArguments eventArguments)
        {
        }

        /// <summary>
        /// Called after OnPreparationFinished. Before compilation of a block. 
        /// The notification of all previous compiled blocks which have been changed (supported from Tia 15).
        /// </summary>
        void INotifyOnCompile.OnStartingBlockCompile(CompileEventArguments eventArguments, IBlock block)
        {
        }

        /// <summary>
        /// Called after compilation of a block
        /// </summary>
        void INotifyOnCompile.OnFinishedBlockCompile(CompileEventArguments eventArguments, IBlock block, MakeState blockResult)
        {
            // A null argument throws here, while a null block is rejected in CompileTOs. The
            // blockResult parameter is ignored, so proxies are compiled whatever the block's own
            // result was.
            if (eventArguments == null)
                throw new ArgumentNullException(nameof(eventArguments));

            CompileTOs(eventArguments.MakeContext, block);
        }

        MakeState INotifyOnCompile.RunGeneralPostCompileChecks(PostCompileChecksArguments postCompileArguments)
        {
            // Both post-compile checks always report Ok. Proxy failures show up only through the
            // logged messages and the block's change state.
            return MakeState.Ok;
        }

        MakeState INotifyOnCompile.RunConsistencyPostCompileChecks(PostCompileChecksArguments postCompileArguments)
        {
            return MakeState.Ok;
        }

        void IDisposable.Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Compile of multi instance PID_TO_Members of a block.
        /// </summary>
        private void CompileTOs(IMakeContext makeContext, IBlock block)
        {
            if (makeContext == null)
                throw new ArgumentNullException(nameof(makeContext));
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            // When the block has no proxies, or the collection is null, the method returns before
            // any message cell is created, so the block's log is left unchanged.
            ICoreObjectCollection toProxies = TOProxy.GetTOProxies(block.CoreObject);
            if (toProxies.IsNullOrEmpty())
            {
                return;
            }

            // create Message and GotoCommand
            IMessageCell compileMessage = makeContext.Log.GetBlockMessage();
            var fbCtx = block.FeedbackContext;
            var fbCtxGen2 = fbCtx as IIecplFeedbackContext;
            // This flag gathers results across all proxies, and a failure does not stop the loop,
            // so every proxy is still compiled and logged.
            bool ok = true;
            var parentMessageCell = fbCtx.Log("PLTOSupportFeedback", "MSG_COMPILE_FOLDER_TECH_OBJECTS", DisplayStrategy.ResultParentTitle, new MessageCellParameters(GetLocationNavigatorTO(), null), null, compileMessage);
            // ParentMessageCell points at the root folder before the loop starts. Each iteration
            // then moves it to that proxy's subfolder, so the subfolder must exist before Compile
            // runs.
            fbCtxGen2.ParentMessageCell = parentMessageCell;

            foreach (ICoreObject toProxy in toProxies)
            {
                var compileMessageTO = fbCtx.Log("PLTOSupportFeedback", "MSG_COMPILE_FOLDER_TECH_OBJECT",                        DisplayStrategy.ResultParentTitle, new MessageCellParameters(GetLocationNavigatorEditToProxy(toProxy), null), null, parentMessageCell);
                fbCtxGen2.ParentMessageCell = compileMessageTO;

                // A null result is passed to Compile as it is. Compile returns false for it, which
                // counts as a failure.
                ITOProxyDOL toProxyDOL = toProxy.GetTOProxyDOL();
                if (!Compile(toProxyDOL, fbCtx))
                {
                    ok = false;
                }

                // remove subfolder when there is not error or warning (only infos)
                if (compileMessageTO.ChildrenMessage.IsNullOrEmpty())
                {
                    parentMessageCell.ChildrenMessage?.Remove(compileMessageTO);
                }
                else if (toProxyDOL?.Member != null && compileMessageTO.ChildrenMessage.Cast<IMessageCell>().Where(IsSPLMessage).Any())
                {
                    // Remove TO errors from Message area (interface errors are handled in Block Interface)
                    IMessageCell parentTO = parentMessageCell.ParentMessage;
                    // The loop runs backwards so that removing an entry by index does not shift
                    // entries it has not checked yet. It scans the siblings of the root folder
                    // under the block message, not the subfolder itself.
                    for (int i = parentTO.ChildrenMessage.Count - 1; i >= 0; i--)
                    {
                        IMessageCell pbMsg = parentTO.ChildrenMessage[i];
                        // A message whose location navigator is not an ILocationNavigatorInternal
                        // has no MemberID. It is kept, and so is any message whose ID path does
                        // not start with the proxy member's path.
                        MemberID? mid = (pbMsg.LocationNavigator as ILocationNavigatorInternal)?.MemberID;
                        if (mid != null && mid.Value.StartsWithIdPath(toProxyDOL.Member.MemberID))
                        {
                            parentTO.ChildrenMessage.Remove(pbMsg);
                        }
                    }
                }
            }

            // remove message root node if no child data is stored (e.g. all TOs are up to date)
            if (parentMessageCell.ChildrenMessage.IsNullOrEmpty())
            {
                // The root folder is detached from its parent only when every subfolder was
                // removed or none got any children.
                parentMessageCell.ParentMessage?.ChildrenMessage?.Remove(parentMessageCell);
            }

            // Clearing the property ends the redirection set up above. After this, a failed proxy
            // sets the block to OkExceptBodyButInterfaceChanged, as the code comment below
            // describes.
            fbCtxGen2.ParentMessageCell = null;

            // if one (or more) PID_TO_Member failing to compile --> mark DB as having errors so that an end user can fix it
            if (ok == false)
            {
                ((IIECPLObject)block).CurrentChangeState = ChangeState.OkExceptBodyButInterfaceChanged;
            }
        }

        /// <summary>
        /// Navigator for the root folder. It has a fixed placeholder command id, no command objects
        /// and the fixed English text "Technology Objects".
        /// </summary>
        private static ILocationNavigator GetLocationNavigatorTO()
        {
            var data = new StandardLocationNavigatorData
            {
                CommandId = "no command",
                CommandObjects = null,
                CommandArguments = null,
                ForwardNavigator = null,
                LocationText = (MultilingualText)"Technology Objects"
            };
            return StandardLocationNavigator.Create(data);
        }

        /// <summary>
        /// Navigator for a proxy subfolder. It carries the open-editor command with the proxy as
        /// its only command object and uses the proxy's name as the location text.
        /// </summary>
        private static ILocationNavigator GetLocationNavigatorEditToProxy(ICoreObject toProxy)
        {
            var data = new StandardLocationNavigatorData
            {
                CommandId = "OpenEditorFromPNV.TOProxy.Configuration",
                CommandObjects = new List<ICoreObject> { toProxy },
                CommandArguments = null,
                ForwardNavigator = null,
                LocationText = (MultilingualText)toProxy.GetName()
            };
            return StandardLocationNavigator.Create(data);
        }

        private static bool IsSPLMessage(IMessageCell message)
        {
            // Matches by substring on the message text's unique id. A match on either fragment is
            // enough to make CompileTOs strip that proxy member's messages from the block message.
            return message.Text.UniqueId.Contains("BlockLogic.FeedbackBlocklogic") || message.Text.UniqueId.Contains("Lang.BlockInterface");
        }

        /// <summary>
        /// Compile of PID_TO_Member
        /// </summary>
        public static bool Compile(ITOProxyDOL toProxy, IFeedbackContext feedbackContext)
        {
            // The guards below return false without logging anything, so a proxy that fails here
            // leaves its subfolder empty and the subfolder is pruned.
            if (toProxy == null)
            {
                return false;
            }

            if (!toProxy.HasValidLibType())
            {
                return false;
            }

            ICoreObject toProxyCoreObject = toProxy.CoreObject;
            if (!toProxyCoreObject.IsValid || toProxyCoreObject.IsDeleted)
            {
                return false;
            }

            // If the context is not an IDlc, or the service cannot be loaded or cast, the null
            // chain ends in the false return below.
            var workingContext = (toProxyCoreObject.Context as IDlc)?.WorkingContext;
            var compilerDescriptionService =
                workingContext?.DlcManager.Load(
                    "PlcLanguages.BlockLogic.CompilerDescriptionService") as ICompilerDescriptionService;
            if (compilerDescriptionService == null)
            {
                return false;
            }

            // The proxy and feedback context are wrapped in a TOProxyBlock. The wrapper is what
            // the description service and the block compiler both receive.
            TOProxyBlock testProxyTO = new TOProxyBlock(toProxy, feedbackContext);
            // The returned string is used as the service id for loading the matching block
            // compiler through the same DlcManager.
            string blockCompiler = compilerDescriptionService.GetBlockCompiler(testProxyTO);
            var compiler = workingContext.DlcManager.Load(blockCompiler) as IIECPLBlockCompiler;
            if (compiler == null)
            {
                return false;
            }

            // Each step runs only if the one before it succeeded. UpdateDependencies(true) runs
            // between Attach and Compile, and PostCompile runs only after a successful Compile.
            bool ok = compiler.Attach(testProxyTO);
            if (ok)
            {
                compiler.UpdateDependencies(true);
                ok = compiler.Compile();

                if (ok)
                {
                    ok = compiler.PostCompile();
                }
            }

            // Detach runs once Attach has been tried, whether Attach, Compile or PostCompile
            // failed or not.
            compiler.Detach();

            // The result is true only when Attach, Compile and PostCompile all returned true.
            return ok;
        }
    }
}
