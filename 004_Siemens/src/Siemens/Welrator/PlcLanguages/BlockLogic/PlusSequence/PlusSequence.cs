using System;
using System.Collections.Generic;
using Siemens.Automation.BlockInterface;
using Siemens.Automation.CommonServices.Interfaces;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReverseEngineering;
using Siemens.Welrator.HwConfiguration.Internal.DiagSrv;
using Siemens.Welrator.HwConfiguration.Targets;
using Siemens.Welrator.IdentManagerSrv.Interfaces;
using Siemens.Welrator.IdentManagerSrv.Server.Core;
using Siemens.Welrator.IdentManagerSrv.Server.Core.Interfaces;
using Siemens.Welrator.Lang.CompilerUtils;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.NetService;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.LocInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.State;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeConversion;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence.Contracts;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence.IidFilter;
using Siemens.Welrator.PlcLanguages.Block.Compiler.Internal.BlockGeneration;
using Siemens.Welrator.PlcLanguages.Block.Compiler.Internal.CidConverter;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReference.Generator;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.HmiInfo.Interfaces;
using Siemens.Welrator.PlcLanguages.MC7plus.External;
using Siemens.Welrator.PlcLanguages.MC7plus.Internal;
using Siemens.Welrator.PlcLanguages.MC7plus.Internal.ExtEntries;
using Siemens.Welrator.PlcLanguages.MC7plus.Internal.Memory;
using Siemens.Welrator.PlcLanguages.MC7plus.QuickAdapt;
using Siemens.Welrator.PlcLanguages.MC7plus.StlCollector.IntermediateCodes;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Model.IidCreation;
using Siemens.Welrator.PlcLanguages.Model.TypeConversion;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.ReverseEngineering.Differences;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Types;
using Siemens.Welrator.Lang.Toolbox.Tia.Versioning;
using System.Windows;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentLocator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.DebugInfo;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.Utilities.Tools;
using Siemens.Welrator.PlcLanguages.Utilities.Tools.IidMeta;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        private IPlusStatementCompiler m_PlusStatementCompiler;
        private ICompileUnit m_CompileUnit;
        private IIdentManagerExternal m_IdentManager;
        private List<IBaseStatement> m_Statements;
        private uint m_LabelCount;
        private bool m_EnableTCS;

        private readonly DebugSwitch m_CodeBlockDebugSwitch;
        // Repeats the DebugInfo property built from PlusSequence.DisplayAndArithmetic.cs (same type and accessors).
#if DEBUGINFO_OF_PLUSSEQUENCE
        private IDebugValueSource DebugInfo { get; set; }
#endif

        private readonly IStlBlockInformation m_StlBlockInformation;
        
        private readonly bool m_CodeBlockIsFB;
        private readonly bool m_CodeBlockIsGlobal;

        private readonly Func<int> m_GetMaxOperandsForJumps;
        private readonly Func<int> m_GetMaxLabels;
        private readonly Func<IInstructionCompiler> m_GetInstructionCompiler;

        private readonly IJumpsInOutBooleanExpressionManager m_JumpsInOutBooleanExpressionManager;

        private const int c_BlindUid = 0;

        #region Public Methods

        /// <summary>
        /// Builds a sequence for the given block. Throws PlusSequenceException when the block is
        /// null or has no compile context.
        /// </summary>
        public static PlusSequence CreateInstance(IPlusCodeBlock block)
        {
            // This check must come first, because every later step reads the block.
            if (block == null)
                throw new PlusSequenceException("PlusSequence: a null reference occurred, the PlusCodeBlock does not refer to any object");

            var compileContext = InternalUtilities.GetLanguageService<ICompileContext>(block);

            // Everything after this point reads services from the compile context, so a missing
            // context stops creation here.
            if (compileContext == null)
                throw new PlusSequenceException("Could not retrieve compile context from plusCodeBlock!");
            var jumpsInOutBooleanExpressionManager = compileContext.GetJumpsInOutBooleanExpressionManager();

            // This is a direct cast, so it throws InvalidCastException if the controller's compile
            // attributes do not implement IMDDPlusServiceCompile.
            var compileAttributes = (IMDDPlusServiceCompile)block.PLC.MDD.CompileAttributes;
            // The jump-operand and label limits are read once, at creation. The delegates below
            // capture these local copies, so they keep returning the creation-time values even if
            // the attributes change later.
            int maxOperandForJL = compileAttributes.MaxOperandForJL;
            int maxLabels = compileAttributes.MaxLabels;
            // This flag is true for the FB block type, and it is passed as the third
            // constructor argument.
            bool isFB = block.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB;

            // The debug-info creator is fetched eagerly, here. The delegate passed below only
            // returns this same instance.
            var iDebugInfoCompilerService = compileContext.GetService<IDebugInfoCompilerService>();
            var iDebugInfoCreator = iDebugInfoCompilerService.GetDebugInfoCreator();

            // The block must also implement ICodeBlockInternal. Otherwise the cast in the argument
            // list throws InvalidCastException.
            return new PlusSequence(
                jumpsInOutBooleanExpressionManager,
                compileContext.GetService<IStlBlockInformation>(),
                isFB,
                block.DebugSwitch,
                ((ICodeBlockInternal)block).IsGlobal,
                () => maxOperandForJL,
                () => maxLabels,
                () => block.DlcLocater().LoadDlc<IInstructionCompiler>("Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionCompiler"),
                () => iDebugInfoCreator);
        }
        #endregion
    }
}
