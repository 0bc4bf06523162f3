/*
 * Shared compile sequence for protected blocks whose source cannot simply be recompiled. Compile
 * runs ValidateBlockAttributes, then CheckBlockIsCompiled, then the subclass's DoCompile. Success
 * clears the KHP_OutOfDate expando attribute and updates compile information; any failure sets
 * that attribute, clears the make-block flag and logs the default message. Messages go to a
 * per-block feedback context, obtained lazily from an optional factory, or else to the make log. A
 * single flag limits the default message to at most one per compiler instance.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Make.DOL.Logging;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;

namespace Siemens.Welrator.Lang.Make.DOL
{
    [DebuggerDisplay("{m_CompileBlock.BlockInterface}")]
    internal abstract class ProtectedBlockCompilerBase
    {
        private readonly IBlock m_CompileBlock;
        private readonly string m_DefaultMsgId;
        /// <summary>
        /// Set once the default message has been logged or deliberately suppressed.
        /// LogDefaultMessage and LogDefaultMessageDirect both check it.
        /// </summary>
        private bool m_DefaultMessageLogged = false;
        /// <summary>
        /// Optional factory; when it is null, every message goes to the make log.
        /// </summary>
        private readonly Func<ICoreObject, IIecplFeedbackContext> m_GetCompileFeedback;
        private readonly IMakeContext m_MakeContext;
        /// <summary>
        /// Cached factory result. A null result is not cached, so the factory is called again on
        /// the next access.
        /// </summary>
        private IIecplFeedbackContext m_CompileFeedbackContext;
        private IBlockCompileSupport m_BlockCompileSupport;

        protected IMakeContext MakeContext => m_MakeContext;

        /// <summary>
        /// A new locater is built on each access.
        /// </summary>
        protected DlcLocater DlcLocater => new DlcLocater(m_MakeContext.WorkingContext);

        protected IBlock Block => m_CompileBlock;

        private IFeedbackContext FeedbackContext
        {
            get
            {
                var compileFeedback = GetCompileFeedbackContext();
                if (compileFeedback == null)
                {
                    return m_MakeContext.Log.FeedbackContext;
                }

                return compileFeedback.AttachedFeedbackContext;
            }
        }

        private IMessageCell ParentMessageCell
        {
            get
            {
                var compileFeedback = GetCompileFeedbackContext();
                if (compileFeedback == null)
                {
                    return m_MakeContext.Log.ParentMessage;
                }

                return compileFeedback.ParentMessageCell;
            }
        }

        private IIecplFeedbackContext GetCompileFeedbackContext()
        {
            if (m_GetCompileFeedback == null)
                return null;

            return m_CompileFeedbackContext ?? (m_CompileFeedbackContext = m_GetCompileFeedback(Block.CoreObject));
        }

        /// <summary>
        /// Reflects only whether a context has already been fetched; reading it does not call the
        /// factory.
        /// </summary>
        private bool HasSpecificBlockFeedbackContext => m_CompileFeedbackContext != null;


        /// <summary>
        /// The service is resolved from the PLC on first use and cached.
        /// </summary>
        protected IBlockCompileSupport BlockCompileSupport => m_BlockCompileSupport ?? (m_BlockCompileSupport = m_CompileBlock.PLC.Services.Get<IBlockCompileSupport>());

        /// <summary>
        /// A null block or context throws. defaultMessageId and the factory may be null.
        /// </summary>
        protected ProtectedBlockCompilerBase(IBlock compileBlock, IMakeContext makeContext, string defaultMessageId, Func<ICoreObject, IIecplFeedbackContext> getCompileFeedback = null)
        {
            if (compileBlock == null)
            {
                throw new ArgumentNullException(nameof(compileBlock));
            }

            if (makeContext == null)
            {
                throw new ArgumentNullException(nameof(makeContext));
            }

            m_CompileBlock = compileBlock;
            m_MakeContext = makeContext;
            m_DefaultMsgId = defaultMessageId;
            m_GetCompileFeedback = getCompileFeedback;
        }

        /// <summary>
        /// The steps run in order, and the first failure stops the sequence, so DoCompile never
        /// runs for a block that fails the first two checks.
        /// </summary>
        public CompileReturnValue Compile()
        {
            if (!ValidateBlockAttributes())
                return ReturnError();

            if (!CheckBlockIsCompiled())
                return ReturnError();

            if (!DoCompile())
                return ReturnError();

            return ReturnOK();
        }

        private CompileReturnValue ReturnOK()
        {
            Block.RemoveExpandoBlockAttribute("KHP_OutOfDate");

            IUpdateCompileInformation compileInformation = Block.GetLanguageService<IUpdateCompileInformation>();
            // Skipped when the block has no such language service.
            compileInformation?.UpdateAttributesAfterCompile(false, true);

            return CompileReturnValue.CompileCompletedOk;
        }

        private CompileReturnValue ReturnError()
        {
            Block.SetExpandoBlockAttribute("KHP_OutOfDate", true); // Attention: Needs to be in sync with the instances of the string in ProDiag
            ((IIECPLObject)Block).BuildInfo.SetMakeBlock(false);
            LogDefaultMessageDirect();
            return CompileReturnValue.CompileFailed;
        }

        /// <summary>
        /// The flag is set before patching, so neither a failed patch nor the ReturnError that
        /// follows logs the default message. Later LogDefaultMessage calls are also silenced. The
        /// patch runs inside an IdentManager registration scope in KhpMake mode.
        /// </summary>
        protected bool PatchProtectedBlock()
        {
            m_DefaultMessageLogged = true;
            using (((IIECPLObject)m_CompileBlock).IdentManager.Register(IdentManagerRegisterMode.KhpMake))
            {
                bool result = BlockPatcher.PatchBlock(Block, m_MakeContext);
                return result;
            }
        }

        private bool CheckBlockIsCompiled()
        {
            // A block counts as compiled only when its offsets are valid, its change state is
            // Flash and it has a loadable binary.
            if (Block.TimeStamps.OffsetsValid && Block.CurrentChangeState == ChangeState.Flash && Block.LoadableBinary != null)
                return true;

            LogDefaultMessageDirect();
            return false;
        }

        protected bool ValidateBlockAttributes()
        {
            // Only Plus data blocks are checked, against their DBAccessibleFromOPCUA property;
            // other blocks pass.
            if (m_CompileBlock is IPlusDataBlock)
            {
                var propertyAdapter = m_CompileBlock.TryGetPropertyAdapter("DBAccessibleFromOPCUA");
                bool valid = ((IPropertyAdapterExtend)propertyAdapter).ValidateOnCompile(null, out var errorCell);
                if (!valid)
                {
                    // If the block is otherwise compiled, the default message is suppressed
                    // without logging; otherwise it is logged. Either way the specific message
                    // follows, and ReturnError will not repeat the default.
                    if (Block.TimeStamps.OffsetsValid && Block.CurrentChangeState == ChangeState.Flash && Block.LoadableBinary != null)
                        m_DefaultMessageLogged = true;
                    else
                        LogDefaultMessage();

                    LogMessage("UNCHECKING_DB_ACCESSIBILITY_NOT_SUPPORTED");
                    return false;
                }
            }

            return true;
        }

        protected bool CheckFamilyKeyProtectedBlockForCompile()
        {
            return CheckFamilyKeyProtectedBlockForCompile(Block, BlockCompileSupport);
        }

        /// <summary>
        /// A block without a family key passes, and so does a target that reports no family key.
        /// Otherwise the two keys must match byte for byte through SequenceEqual.
        /// </summary>
        public static bool CheckFamilyKeyProtectedBlockForCompile(IBlock block, IBlockCompileSupport blockCompileSupport)
        {
            IPlusCodeBlock codeBlock = block as IPlusCodeBlock;
            byte[] familyKey = blockCompileSupport.GetFamilyKey(codeBlock);
            if (familyKey == null)
            {
                return true;
            }

            //  Check the family key of the CPU
            IOmsKeyProvider keyManager = block.DlcLocater().LoadDlc<IOmsKeyProvider>("Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider");
            keyManager.GetCpuKey(block.ControllerTarget, OmsKeyType.FamilyKey, TargetDeviceType.Controller, out byte[] familyKeyFromTarget);

            return familyKeyFromTarget == null || familyKey.SequenceEqual(familyKeyFromTarget);
        }

        protected void LogMessage(string messageId, MessageCellParameters parameters = null, bool attachLocationNavigator = false)
        {
            // Logs under ParentMessageCell, which is the per-block cell or the make log's parent
            // message.
            var message = FeedbackContext.Log("FeedbackBlocklogic", messageId, MakeContext.Log.DisplayStrategy, parameters, parentCell: ParentMessageCell);
            if (attachLocationNavigator)
                message.LocationNavigator = new BlockLocationNavigator(Block);
        }

        protected void LogMessageDirect(string messageId)
        {
            MakeContext.Log.LogSingleMessage(messageId);
        }

        protected void LogDefaultMessage()
        {
            if (m_DefaultMessageLogged)
            {
                return;
            }

            m_DefaultMessageLogged = true;
            LogMessage(m_DefaultMsgId);
        }

        /// <summary>
        /// Logs through the per-block context with a navigator only if that context was already
        /// fetched. Otherwise it logs a single message to the make log.
        /// </summary>
        private void LogDefaultMessageDirect()
        {
            if (m_DefaultMessageLogged)
            {
                return;
            }

            m_DefaultMessageLogged = true;

            if (HasSpecificBlockFeedbackContext)
            {
                LogMessage(m_DefaultMsgId, attachLocationNavigator: true);
            }
            else
            {
                LogMessageDirect(m_DefaultMsgId);
            }
        }

        protected abstract bool DoCompile();
    }
}
