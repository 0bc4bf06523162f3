/*
 * Supplies the four intrinsic macros that frame a plain FC call: start, end, parameter move and
 * separator. Each macro is created by the instruction factory on its first request and the cached
 * instance is returned afterwards. The start macro is chosen by the gate type, while the other
 * three are chosen by fixed macro lookup ids. All four use void type classes and the coded tree's
 * macro target information.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class PlainFcCallMacroLoader : IPlainFcCallMacroLoader
  {
    public PlainFcCallMacroLoader(ICodedTree codedTree, IInstructionFactory instructionFactory, GateType gateType)
    {
      m_CodedTree = codedTree;
      m_InstructionFactory = instructionFactory;
      CallGateType = gateType;
    }

    /// <summary>
    /// A start macro passed here is returned by LoadFcStart without asking the factory.
    /// </summary>
    public PlainFcCallMacroLoader(ICodedTree codedTree, IInstructionFactory instructionFactory, IFCompilerIntrinsicInstruction fcStart, GateType gateType)
      : this(codedTree, instructionFactory, gateType)
    {
      m_FcStart = fcStart;
    }

    public GateType CallGateType { get; }

    public IFCompilerIntrinsicInstruction LoadFcStart()
    {
      return GetMacro(ref m_FcStart, 
            () => m_InstructionFactory.GetMacro(m_CodedTree.MacroTargetInformation, CallGateType, TypeClass.TC_VOID, TypeClass.TC_VOID));
    }

    public IFCompilerIntrinsicInstruction LoadFcEnd()
    {
      return GetMacro(ref m_FcEnd, 
            () => m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation, MacroLookupIds.Endp, TypeClass.TC_VOID, TypeClass.TC_VOID));
    }

    public IFCompilerIntrinsicInstruction LoadFcMoveInAndInouts()
    {
      return GetMacro(ref m_MoveInAndInouts, 
            () => m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation, MacroLookupIds.MoveParams, TypeClass.TC_VOID, TypeClass.TC_VOID));
    }

    public IFCompilerIntrinsicInstruction LoadFcSeperator()
    {
      return GetMacro(ref m_FcSeperator, 
            () => m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation, MacroLookupIds.Seperator, TypeClass.TC_VOID, TypeClass.TC_VOID));
    }

    /// <summary>
    /// Works on the caller's field through ref. A non-null field is returned as it is; otherwise
    /// the constructor runs and its result is stored. A null result is stored too, so the next call
    /// runs the constructor again.
    /// </summary>
    private IFCompilerIntrinsicInstruction GetMacro(ref IFCompilerIntrinsicInstruction macro, Func<IFCompilerIntrinsicInstruction> intrisnsicConstructor)
    {
      macro = macro ?? intrisnsicConstructor();
      return macro;
    }
    

    private IFCompilerIntrinsicInstruction m_FcStart;
    private IFCompilerIntrinsicInstruction m_FcEnd;
    private IFCompilerIntrinsicInstruction m_FcSeperator;
    private IFCompilerIntrinsicInstruction m_MoveInAndInouts;

    private readonly ICodedTree m_CodedTree;
        private readonly IInstructionFactory m_InstructionFactory;
  }
}
