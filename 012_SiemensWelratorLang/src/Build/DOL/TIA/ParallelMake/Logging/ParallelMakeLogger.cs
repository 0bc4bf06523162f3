/*
 * Routes compile feedback for one PLC into a tree of message cells held by a feedback context. The
 * root cell belongs to the controller target and is fetched from the message path factory on first
 * use. General error and warning cells hang under the root and are looked up by resource id before
 * a new one is logged. Per-block compile loggers are cached by block name and receive two
 * callbacks from this class: one creates a block's cell under its parent folder's cell, the other
 * logs a block result directly. Both callbacks fall back to the root when the name is empty or no
 * block is found.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.PanelItemTypes.BaseData;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Logging.Feedback;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.LogicUtility;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using static Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification.LegacyEventingAdapters.LoggerForEventing;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.TIA.Internal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using TextLocationNavigator = Siemens.Welrator.Lang.Make.DOL.Logging.TextLocationNavigator;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging
{
    class ParallelMakeLogger : IParallelMakeLogger, ITiaCompileLogger, ILoggerInfoForEventing
    {
        /// <summary>
        /// Service and message ids used for the container cells logged here: the general errors
        /// cell, the general warnings cell and per-block cells.
        /// </summary>
        internal const string CompileServiceServiceId = "Automation-DomainServices-CompileService";
        internal const string CompilePathMessageMessageId = "CompilePathMessage";

        readonly IMessagePathFactory m_MessagePathFactory;
        readonly DisplayStrategy m_DisplayStrategy;
        /// <summary>
        /// One logger per block name, filled only by GetOrCreateCompileLogger; nothing shown here
        /// removes entries.
        /// </summary>
        internal readonly PEDictionary<string, ICompileLogger> m_CompileLogger;
        readonly VELVOTROInfo m_PlcInfo;
        readonly IFeedbackContext m_FeedbackContext;
        readonly IBlockService m_BlockService;
        /// <summary>
        /// Stays null until RootMessage is first read, then holds the controller target's cell.
        /// </summary>
        IMessageCell m_RootMessage;

        /// <summary>
        /// Both fields are overwritten by the child search on every GetOrCreate call, so they act
        /// as the last result rather than as a cache.
        /// </summary>
        IMessageCell m_GeneralErrorsMessageCell;
        IMessageCell m_GeneralWarningsMessageCell;
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        IMessageCell ILoggerInfoForEventing.RootMessage => RootMessage;

        internal IMessageCell RootMessage
        {
            get { return m_RootMessage ?? (m_RootMessage = m_MessagePathFactory.GetMessageCell(m_PlcInfo.ControllerTarget)); }
        }

        public ParallelMakeLogger(VELVOTROInfo plcInfo, IMessagePathFactory messagePathFactory, ICoreExtensionFacade coreExtensionFacade)
        {
            // All three dependencies are required; a null argument throws before any field is
            // used.
            m_PlcInfo = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
            m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException(nameof(messagePathFactory));
            m_CoreExtensionFacade = coreExtensionFacade ?? throw new ArgumentNullException(nameof(coreExtensionFacade));

            // Cells created here use the factory's feedback context and display strategy, so they
            // land in the same message tree as the cells the factory returns.
            m_FeedbackContext = messagePathFactory.FeedbackContext;
            m_DisplayStrategy = messagePathFactory.DisplayStrategy;
            // The block service is resolved once through the working context, so plcInfo.Services
            // must supply an IWorkingContext.
            var wc = m_PlcInfo.Services.Get<IWorkingContext>();
            m_BlockService = wc.DlcResolver.Get<IBlockService>();
            m_CompileLogger = new PEDictionary<string, ICompileLogger>();
        }

        public IMessageCell GetOrCreateGeneralErrorsMessageCell()
        {
            // check for existing message
            m_GeneralErrorsMessageCell = GetChildMessageMatchingCondition(RootMessage, b => (b.LocationNavigator?.LocationText.ResourceId==nameof(Automation_DomainServices_DE.GeneralErrorsResX)));
            // A root child whose location text resource id matches GeneralErrorsResX is reused, so
            // repeated calls return the same cell instead of logging a second one.
            if (m_GeneralErrorsMessageCell == null)
            {
                var parameter = new MessageCellParameters(new TextLocationNavigator(nameof(Automation_DomainServices_DE.GeneralErrorsResX)));
                // No matching child exists yet, so a text-located container cell is logged
                // directly under the root.
                m_GeneralErrorsMessageCell = m_FeedbackContext.Log(CompileServiceServiceId, CompilePathMessageMessageId, m_DisplayStrategy,parameter , null, RootMessage);
            }
            return (m_GeneralErrorsMessageCell);
        }

        public IMessageCell GetOrCreateGeneralWarningsMessageCell()
        {
            // check for existing message
            m_GeneralWarningsMessageCell = GetChildMessageMatchingCondition(RootMessage, b => (b.LocationNavigator?.LocationText.ResourceId == nameof(Automation_DomainServices_DE.GeneralWarningsResX)));
            // Same lookup as for errors, matched on the GeneralWarningsResX resource id.
            if (m_GeneralWarningsMessageCell == null)
            {
                var parameter = new MessageCellParameters(new TextLocationNavigator(nameof(Automation_DomainServices_DE.GeneralWarningsResX)));
                m_GeneralWarningsMessageCell = m_FeedbackContext.Log(CompileServiceServiceId, CompilePathMessageMessageId, m_DisplayStrategy, parameter, null, RootMessage);
            }
            return m_GeneralWarningsMessageCell;
        }

        public IFeedbackContext FeedbackContext { get { return m_FeedbackContext; } }

        /// <inheritdoc />
        public ICompileLogger GetOrCreateCompileLogger(string blockName)
        {
            // A null or empty name returns null instead of a logger, so callers must handle null.
            if (String.IsNullOrEmpty(blockName))
            {
                return null;
            }

            ICompileLogger result;
            // Example: a first call with "Main" creates and stores a logger; a second call with
            // "Main" returns that same instance.
            if (m_CompileLogger.TryGetValue(blockName, out result))
                return result;

            // The logger gets this class's block-cell and direct-result methods as callbacks, so
            // it places its messages through the block lookup below.
            result = new CompileLogger(
                m_FeedbackContext,
                blockName,
                GetOrCreateBlockMessageCell,
                LogBlockResultDirectly
            );
            m_CompileLogger.Add(blockName, result);
            return result;
        }

        bool IParallelMakeLogger.HasErrors { get { return HasErrorsInternal(); } }
        bool IParallelMakeLogger.HasWarnings { get { return HasWarningsInternal(); } }

        [Obsolete("New code should use generic MessageCell logging without serviceId and messageId.")]
        public IMessageCell LogDirect(MessageClass type, int serviceId, int messageId, string coreText, IMessageCell parentMessageCell)
        {
            // Without a parent cell, the message goes under the root cell.
            return m_FeedbackContext.LogDirect(type, serviceId, messageId, new MultiLanguageString(coreText),
                                                null, false, null, 0, null, false, null, null, 0, 0, null, null, parentMessageCell ?? RootMessage);
        }

        public IMessageCell LogGeneralError(string serviceId, string messageId, MessageCellParameters parameters)
        {
            var generalErrorMessageCell = GetOrCreateGeneralErrorsMessageCell();
            // A null serviceId falls back to "FeedbackBlocklogic". Errors use
            // AntecedentCompleteParents, while warnings below use the factory's display strategy.
            return m_FeedbackContext.Log(serviceId ?? "FeedbackBlocklogic", messageId, DisplayStrategy.AntecedentCompleteParents,
                                            parameters, null, generalErrorMessageCell);
        }

        public IMessageCell LogGeneralWarning(string serviceId, string messageId, MessageCellParameters parameters)
        {
            var generalWarningMessageCell = GetOrCreateGeneralWarningsMessageCell();
            return m_FeedbackContext.Log(serviceId ?? "FeedbackBlocklogic", messageId, m_DisplayStrategy,
                                            parameters, null, generalWarningMessageCell);
        }

        /// <summary>
        /// Logs the "Compile all blocks uptodate" message for the selection.
        /// </summary>
        public void LogAllBlocksUpToDate(IParallelMakeSelection selection)
        {
            // A set, so a folder or object reached by several selected items gets at most one
            // message.
            var messageCells = new HashSet<ICoreObject>();
            // At PLC scope the program blocks folder is the target, plus the Sources folder when
            // the PLC has units.
            if (selection.Scope == ParallelMakeScope.Plc)
            {
                // message cell: program blocks
                messageCells.Add(m_PlcInfo.ProgramBlocksFolder);

                // message cell: sources
                if (m_PlcInfo.HasUnits)
                {
                    messageCells.Add(m_PlcInfo.GetFolder(SplFolder.Sources, null));
                }
            }
            else if (selection.Scope == ParallelMakeScope.Units)
            {
                // collect sources messages by resolving unit sources from unit (selection)
                foreach(var co in selection.SelectedObjects)
                {
                    ISplSwUnit unit;
                    // A selected unit maps to its unit-sources folder; any other selected object
                    // is the target itself.
                    if (TryGetUnit(co, out unit))
                    {
                        var target = m_PlcInfo.GetFolder(SplFolder.UnitSources, unit);
                        messageCells.Add(target);
                    }
                    else
                    {
                        messageCells.Add(co);
                    }
                }
            }
            else
            {
                // just use parent folder for blocks and documents, otherwise we would get double messages for online and offline overview,
                // since we have an offline-block for every online-block
                messageCells = new HashSet<ICoreObject>();
                foreach (var obj in selection.SelectedObjects)
                {
                    // Blocks and documents are replaced by their parent folder. A deleted one
                    // fails IsBlockOrDocument and is added as itself.
                    messageCells.Add(IsBlockOrDocument(obj) ? obj.GetParent() : obj);
                }
            }

            foreach (var messageCell in messageCells)
            {
                var messageCellContext = m_MessagePathFactory.GetMessageCell(messageCell);

                // log message if message cell is new
                if (!MakeUtil.HasChildren(messageCellContext))
                {
                    FeedbackContext.Log("FeedbackBlocklogic", "BL_COMPILE_ALL_BLOCKS_UPTODATE", m_DisplayStrategy, null, null, messageCellContext);
                }
            }
        }

        public IMessageCell DisplayMessageBox(string serviceId, string messageId, MessageCellParameters parameters)
        {
            // The Diagnosis flag is saved and turned off around the log call so that the message
            // box entry is not also added to the message list. The saved value is then restored.
            var shall = m_FeedbackContext.GetShallAddToMessageList(MessageClass.Diagnosis);
            m_FeedbackContext.SetShallAddToMessageList(MessageClass.Diagnosis, false);

            // No parent cell is passed, unlike the other Log calls in this class.
            var result = m_FeedbackContext.Log(serviceId ?? "FeedbackBlocklogic", messageId, DisplayStrategy.DetailsMessageBox, parameters);

            m_FeedbackContext.SetShallAddToMessageList(MessageClass.Diagnosis, shall);

            return result;
        }

        #region Private/Internal helpers

        public IMessagePathFactory MessagePathFactory { get { return m_MessagePathFactory; } }

        private bool TryGetUnit(ICoreObject coreObject, out ISplSwUnit unit)
        {
            unit = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(coreObject);
            return unit != null;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the resolved block service does not implement
        /// IBlockLookupLegacy. The search runs within the controller target and, by default, across
        /// every block class.
        /// </summary>
        private ICoreObject FindBlockByName(string name, BlockClass blockClass = BlockClass.Undefined)
        {
            return ((IBlockLookupLegacy)m_BlockService).FindBlockByName(m_PlcInfo.ControllerTarget, blockClass, name);
        }

        /// <summary>
        /// Each call logs a new block cell under the block's parent folder cell; nothing here
        /// reuses an earlier cell for the same name.
        /// </summary>
        private IMessageCell GetOrCreateBlockMessageCell(string blockName)
        {
            if (string.IsNullOrEmpty(blockName))
                return RootMessage;

            var block = FindBlockByName(blockName);
            if (block == null)
            {
                return RootMessage;
            }

            var parentMessage = GetParentMessageCell(block);
            var parameter = new MessageCellParameters(new BlockLocationNavigator(block.GetIECPLObject()));
            var blockMessageCell = m_FeedbackContext.Log(CompileServiceServiceId, CompilePathMessageMessageId, m_DisplayStrategy, parameter, null, parentMessage);
            return blockMessageCell;
        }

        /// <summary>
        /// A null object maps to the root. Otherwise the factory supplies the cell of the object's
        /// parent, so a block's messages group under its folder.
        /// </summary>
        IMessageCell GetParentMessageCell(ICoreObject coreObject)
        {
            if (coreObject == null) return RootMessage;
            var parentCo = coreObject.GetParent();
            var messageCell = m_MessagePathFactory.GetMessageCell(parentCo);
            return messageCell;
        }

        /// <summary>
        /// Starts from the root with no location navigator. Only when the name resolves to a block
        /// does the message move under the block's folder cell and point at the block.
        /// </summary>
        IMessageCell LogBlockResultDirectly(string blockName, string messageId, object[] parameters)
        {
            var parent = RootMessage;
            ILocationNavigator locationNavigator = null;

            if (!string.IsNullOrEmpty(blockName))
            {
                var block = FindBlockByName(blockName);
                if (block != null)
                {
                    parent = GetParentMessageCell(block);
                    locationNavigator = new BlockLocationNavigator(block.GetIECPLObject());
                }
            }

            // The caller's parameters pass through with the navigator, which may be null when no
            // block was found.
            var parameter = new MessageCellParameters(locationNavigator, parameters);
            var msgCell = m_FeedbackContext.Log("FeedbackBlocklogic", messageId, m_DisplayStrategy,
                parameter, null, parent);
            return msgCell;
        }

        private bool HasErrorsInternal()
        {
            // Returns true at the first cell in the active message list with at least one error;
            // an empty list gives false.
            foreach (IMessageCell item in FeedbackContext.ActiveMessageList)
            {
                if (item.ErrorCount >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasWarningsInternal()
        {
            // Same scan as HasErrorsInternal, using WarningCount.
            foreach (IMessageCell item in FeedbackContext.ActiveMessageList)
            {
                if (item.WarningCount >= 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Searches for a child message cell matching a given condition.
        /// </summary>
        private IMessageCell GetChildMessageMatchingCondition(IMessageCell parentMessage, Func<IMessageCell, bool> condition)
        {
            // A null parent, or one without a children collection, gives null, which the
            // GetOrCreate methods treat as "create a new cell".
            if (parentMessage?.ChildrenMessage != null)
            {
                foreach (IMessageCell childMessage in parentMessage.ChildrenMessage)
                {
                    // The first match in child order wins; later matching children are ignored.
                    if (condition(childMessage))
                    {
                        return childMessage;
                    }
                }
            }

            return null;
        }

        private static bool IsBlockOrDocument(ICoreObject selectedObject)
        {
            // Both the SWObjectData and DocumentHandleData type checks require the object not to
            // be deleted.
            return (selectedObject.IsTypeOf(SWObjectData.FullName) ||
                    selectedObject.IsTypeOf(DocumentHandleData.FullName)) &&
                   !selectedObject.IsDeleted;
        }
        #endregion
    }
}
