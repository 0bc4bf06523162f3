/*
 * Builds macro and call instructions for one parent instruction block from loaded macro templates,
 * fills in their parameters and appends them to that block. The Get and Create methods return
 * instructions without placing them, while the Insert methods and LoadMacro place them through
 * AddInstruction. Before AddInstruction places an instruction, LockInstruction wires the
 * unconnected coded parameters of call instructions, either to the called instance itself or
 * through pre-section moves. The coded interface of the block is created on the first vke request
 * and kept for the inserter's lifetime.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Common.Utilities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Model.CompilerCommon.Service;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.MC7plus;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.MacroSupply;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

/*
 * IMPORTANT: since this file is central part of code generation, we don't handle ipe states.
 */

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.MacroSupply
{
    /// <summary>
    /// Every instruction it creates is owned by ParentBlock, so one inserter serves exactly one
    /// block.
    /// </summary>
    internal class MacroInserter : ISystemMacroInserter
    {
        /// <summary>
        /// Not null-checked in the constructor, unlike the other dependencies; it is also cast to
        /// ICallInstructionFactory and IMacroInstructionFactory, so it must implement both.
        /// </summary>
        private readonly IInstructionFactory m_InstructionsFactory;
        private readonly ICodedTree m_CodedTree;
        private readonly IFMakeBlFactory m_FMakeBlFactory;

        /// <summary>
        /// Left null until FobCodedInterface first creates it, then reused.
        /// </summary>
        private ICodedInterface m_CodedInterface;
        /// <summary>
        /// Supplies the move, converter and peripheral macro templates that the public methods
        /// instantiate.
        /// </summary>
        private readonly IMoveMacroLoader m_MoveMacroLoader;

        public MacroInserter(IInstructionFactory instructionsFactory, IInterfaceValueFactory interfaceValueFactory, ICodedTree codedTree, IInstructionBlock parentBlock,
            IFMakeBlFactory fMakeBlFactory, IMoveMacroLoader moveMacroLoader)
        {
            if(interfaceValueFactory == null)      throw new ArgumentNullException("interfaceValueFactory");
            if(codedTree == null)                  throw new ArgumentNullException("codedTree");
            if(fMakeBlFactory == null)             throw new ArgumentNullException("fMakeBlFactory");
            if(moveMacroLoader == null)            throw new ArgumentNullException("moveMacroLoader");

            m_InstructionsFactory   = instructionsFactory;
            Factory                 = interfaceValueFactory;
            m_CodedTree             = codedTree;
            m_FMakeBlFactory        = fMakeBlFactory;
            m_MoveMacroLoader       = moveMacroLoader;

            ParentBlock             = parentBlock;
        }

        public IInstructionBlock ParentBlock { get; }

        public IInterfaceValueFactory Factory { get; }

        /// <summary>
        /// Casts on every access, so a ParentBlock whose Block is not an IFCodeBlock throws
        /// InvalidCastException here, first reached through GetVkeValue.
        /// </summary>
        public IFCodeBlock FobBlock { get { return (IFCodeBlock) ParentBlock.Block; } }

        /// <summary>
        /// Creates the coded interface once through m_FMakeBlFactory and caches it, so all vke
        /// variables of this inserter go into the same interface object.
        /// </summary>
        private ICodedInterface FobCodedInterface
        {   
            get
            {   if (m_CodedInterface == null)
                    m_CodedInterface = m_FMakeBlFactory.CreateCodedInterface(FobBlock);
                return m_CodedInterface;
            }
        }

        /// <summary>
        /// Builds the call instruction but does not insert it; the callable, if any, still records
        /// the call in the requested order.
        /// </summary>
        public IGenericInstruction CreateCallInstruction(ICallValue callValue, CallOrderInsertionMode callOrderInsertionMode)
        {
            if (callValue == null)
                throw new ArgumentNullException("callValue");

            // Call macro information is fetched anew for each call, not cached.
            var instruction = CreateCallInstruction(callValue, GetCallMacroInformation());

            // Calls without a callable are returned unregistered, so only callable targets learn
            // about their call sites.
            if (callValue.HasCallable)
                callValue.Callable.AddCall(instruction.CodedCall, callOrderInsertionMode);

            return instruction;
        }

        /// <summary>
        /// Placing the call goes through AddInstruction, so its coded parameters are wired by
        /// LockInstruction at that moment.
        /// </summary>
        public void InsertCallTo(ICallValue callValue, CallOrderInsertionMode callOrderInsertionMode)
        {
            if (callValue == null)
                throw new ArgumentNullException("callValue");

            AddInstruction(CreateCallInstruction(callValue, callOrderInsertionMode));
        }

        public void InsertPlainMove(IInterfaceValue source, IInterfaceValue destination)
        {
            AddInstruction(GetPlainMove(source, destination));
        }

        /// <summary>
        /// Returns an unplaced move; a caller must pass it to Insert or otherwise add it to a
        /// block.
        /// </summary>
        public IMacroInstruction GetPlainMove(IInterfaceValue source, IInterfaceValue destination)
        {
            var macro = CreateInstruction(m_MoveMacroLoader.LoadPlainMove());

            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value     = source;
            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value    = destination;

            return macro;
        }

        /// <summary>
        /// The return parameter of the new instruction is bound to a call value for callToBlock, so
        /// the result carries its own call target.
        /// </summary>
        public IGenericInstruction CreateCallMacroInstructionForFcOnly(IInstructionBlock callToBlock)
        {
            var instruction = m_InstructionsFactory.CreateCallMacroInstructionForFcOnly(GateType.CallMacroOperator, callToBlock, ParentBlock);

            // Single throws if the template has no Return parameter or more than one.
            instruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.Return).Value = this.Factory.CreateCallValue(callToBlock);

            return instruction;
        }

        /// <summary>
        /// The section is added to ParentBlock directly, bypassing AddInstruction, so no call
        /// wiring applies to it.
        /// </summary>
        public IInstructionSection CreateInstructionSection(TreeSectionDefinition treeSectionDefinition)
        {
            var section = m_InstructionsFactory.CreateInstructionSection(ParentBlock, treeSectionDefinition);

            ((IInstructionCollection)ParentBlock).Add(section);

            return section;
        }

        /// <summary>
        /// Writes the data member at the given bit offset into the peripheral area; the area is
        /// passed as a constant built from its EncodeRegular value.
        /// </summary>
        public void InsertWriteToFpi(IValue bitOffset, IInterfaceValue valueOnBlock, Area area)
        {
            var writeToFpiMacro = CreateInstruction(m_MoveMacroLoader.LoadWriteToFpiMacro());

            // Each context parameter must occur exactly once in the template or Single throws.
            writeToFpiMacro.AllParameters.OfType<IContextParameter>().Single(t => t.ContextType == ContextType.BitOffset).Value       = bitOffset;
            writeToFpiMacro.AllParameters.OfType<IContextParameter>().Single(t => t.ContextType == ContextType.DataMember).Value      = valueOnBlock;
            writeToFpiMacro.AllParameters.OfType<IContextParameter>().Single(t => t.ContextType == ContextType.Peripheral).Value      = Factory.CreateInterfaceValueForConstant(area.EncodeRegular().ToString(), TypeClass.S5TIME);

            AddInstruction(writeToFpiMacro);
        }

        /// <summary>
        /// Mirrors InsertWriteToFpi with the read template; the three context parameters are set
        /// the same way.
        /// </summary>
        public void InsertReadFromFpi(IValue bitOffset, IInterfaceValue valueOnBlock, Area area)
        {
            var readFromFpiMacro = CreateInstruction(m_MoveMacroLoader.LoadReadFromFpiMacro());

            readFromFpiMacro.AllParameters.OfType<IContextParameter>().Single(t => t.ContextType == ContextType.BitOffset).Value     = bitOffset;
            readFromFpiMacro.AllParameters.OfType<IContextParameter>().Single(t => t.ContextType == ContextType.DataMember).Value    = valueOnBlock;
            readFromFpiMacro.AllParameters.OfType<IContextParameter>().Single(t => t.ContextType == ContextType.Peripheral).Value    = Factory.CreateInterfaceValueForConstant(area.EncodeRegular().ToString(), TypeClass.S5TIME);

            AddInstruction(readFromFpiMacro);
        }

        /// <summary>
        /// Output takes the combined value and Input1 and Input2 take the low and high parts, so
        /// swapping the arguments swaps the halves.
        /// </summary>
        public void InsertReadFromTwoDWordsMacro(IInterfaceValue toLWord, IInterfaceValue fromLowDWord, IInterfaceValue fromHighDWord)
        {
            var macro = CreateInstruction(m_MoveMacroLoader.LoadReadFromTwoDWordsMacro());

            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value      = toLWord;
            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1).Value      = fromLowDWord;
            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input2).Value      = fromHighDWord;

            AddInstruction(macro);
        }

        /// <summary>
        /// The macro is chosen by id and the source and destination type classes, placed at the end
        /// of the block, and returned so the caller can still fill its parameters.
        /// </summary>
        public IMacroInstruction LoadMacro(MacroLookupIds macroLookupIds, TypeClass source, TypeClass destination)
        {
            var result = CreateInstruction(m_InstructionsFactory.GetMacroById(m_CodedTree.MacroTargetInformation, macroLookupIds, source, destination));

            AddInstruction(result);

            return result;
        }

        public void InsertCodedMove(IInterfaceValue source, IInterfaceValue destination)
        {
            AddInstruction(GetCodedMove(source, destination));
        }

        /// <summary>
        /// The template depends on source.OperandType, which is why source is checked for null
        /// while destination is not.
        /// </summary>
        public IMacroInstruction GetCodedMove(IInterfaceValue source, IInterfaceValue destination)
        {
            if (source == null) throw new ArgumentNullException("source");

            var macro = CreateInstruction(m_MoveMacroLoader.LoadCodedMove(source.OperandType));

            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value      = source;
            macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value     = destination;

            return macro;
        }

        /// <summary>
        /// Lets callers place instructions they built with the Get methods, with the same wiring as
        /// the other Insert methods.
        /// </summary>
        public void Insert(IMacroInstruction instruction)
        {
            if (instruction == null) throw new ArgumentNullException("instruction");

            AddInstruction(instruction);
        }

        /// <summary>
        /// Places a converter from the plain value straight into the given coded value, with no vke
        /// variable in between.
        /// </summary>
        public void InsertStandardToFConverter(IInterfaceValue plainInterfaceValue, IInterfaceValue codedInterfaceValue)
        {
            if (plainInterfaceValue == null) throw new ArgumentNullException("plainInterfaceValue");

            var instruction = CreateInstruction(m_MoveMacroLoader.LoadStdToFConverter(plainInterfaceValue.OperandType));

            instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value     = plainInterfaceValue;
            instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value    = codedInterfaceValue;

            AddInstruction(instruction);
        }

        /// <summary>
        /// Two steps: the plain value is converted into vke variable "0" at the end of the block,
        /// then a coded move from that vke variable to codedInterfaceValue is returned but not
        /// placed. For example, a BOOL input gives a placed converter into the BOOL vke "0" and an
        /// unplaced move to the coded target.
        /// </summary>
        public IMacroInstruction GetStandardToFConverterWithVke(IInterfaceValue plainInterfaceValue, IInterfaceValue codedInterfaceValue)
        {
            var vkeValue = GetStandardToFConverterWithVke(plainInterfaceValue, "0");

            return GetCodedMove(vkeValue, codedInterfaceValue);
        }

        /// <summary>
        /// Without position the converter is appended at the end; with position it is inserted
        /// before or after that instruction as insertionPosition says, and the vke value it writes
        /// is returned for later use.
        /// </summary>
        public IInterfaceValue GetStandardToFConverterWithVke(IInterfaceValue plainInterfaceValue, string vkeAppendix = "0", IMacroInstruction position = null, InsertionPosition insertionPosition = InsertionPosition.After)
        {
            if (plainInterfaceValue == null) throw new ArgumentNullException("plainInterfaceValue");

            var standardToFMacro        = CreateInstruction(m_MoveMacroLoader.LoadStdToFConverter(plainInterfaceValue.OperandType));
            // The vke variable is typed by the plain operand type, so the same appendix with
            // different types can give different variables.
            var vkeValue                = GetVkeValue(vkeAppendix, plainInterfaceValue.OperandType);

            standardToFMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value      = plainInterfaceValue;
            standardToFMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value     = vkeValue;

            AddInstruction(standardToFMacro, position, insertionPosition);

            return vkeValue;
        }

        /// <summary>
        /// The call target comes from callValue.CalledCodeBlock and the call parameter is set to
        /// the same callValue, tying the instruction to its callee.
        /// </summary>
        private IGenericInstruction CreateCallInstruction(ICallValue callValue, IFCompilerIntrinsicInstruction macro)
        {
            var instruction = ((ICallInstructionFactory)m_InstructionsFactory).CreateCallMacroInstruction(false, GateType.CallMacroOperator, callValue.CalledCodeBlock, ParentBlock, macro);

            instruction.CallParameter.Value = callValue;

            return instruction;
        }

        /// <summary>
        /// The call template is looked up for the tree's macro target with index 0 and type class
        /// DATA_STRICT.
        /// </summary>
        private IFCompilerIntrinsicInstruction GetCallMacroInformation()
        {
            return m_InstructionsFactory.GetMacro(m_CodedTree.MacroTargetInformation, GateType.CallMacroOperator, 0, TypeClass.DATA_STRICT);
        }

        /// <summary>
        /// Every macro instruction made here is built with the same gate type, instruction type and
        /// flag; only the template differs.
        /// </summary>
        private IMacroInstruction CreateInstruction(IFCompilerIntrinsicInstruction macro)
        {
            return ((IMacroInstructionFactory)m_InstructionsFactory).CreateMacroInstruction(ParentBlock, macro, GateType.ComparatorOperator, InstructionType.Normal, false);
        }

        /// <summary>
        /// Opens an edit session on the coded interface, gets or creates the vke variable named by
        /// the appendix and type within it, and wraps it as a current interface value; the session
        /// is disposed when the method returns.
        /// </summary>
        public IInterfaceValue GetVkeValue(string vkeAppendix, TypeClass plainOperandType)
        {
            using (var compileInterfaceEditSession = FobCodedInterface.CreateEditSession())
            {
                var vke = FobCodedInterface.GetOrCreateVkeVariable(vkeAppendix, plainOperandType, compileInterfaceEditSession);
                return Factory.CreateInterfaceValue(vke, m_CodedTree, true, InterfaceValueType.Current);
            }
        }

        /// <summary>
        /// Wiring happens before placement, so the instruction is complete when it enters the
        /// block.
        /// </summary>
        private void AddInstruction(IMacroInstruction instruction, IMacroInstruction position = null, InsertionPosition insertionPosition = InsertionPosition.After)
        {
            LockInstruction(instruction);

            // The null default is the plain append used by all Insert methods; only the vke
            // converter passes a position.
            if (position == null)
                ((IInstructionCollection)ParentBlock).Add(instruction);
            else
                ((IInstructionCollection)ParentBlock).Insert(insertionPosition, position, instruction);
        }

        /// <summary>
        /// Only call instructions with a callable are touched; other macros pass through unchanged.
        /// </summary>
        private void LockInstruction(IMacroInstruction instruction)
        {
            var callInstruction = instruction as IGenericInstruction;

            if (callInstruction != null)
            {   
                List<IInterfaceParameter>   unconnectedCodedsInsToBeWiredToItself = null;
                ICallable                   callable                              = null;
                // CallParameter.Value is read without a null check, so a call instruction reaching
                // here must already have its call value set.
                if (callInstruction.IsCall && callInstruction.CallParameter.Value.HasCallable)
                {
                    callable                              = callInstruction.CallParameter.Value.Callable;
                    unconnectedCodedsInsToBeWiredToItself = WireUnconnectedCodedsInsToItself(callInstruction, callable);                    
                }
              
                // The coded data members of the collected parameters are handed on so their
                // children get pre-section moves.
                if (unconnectedCodedsInsToBeWiredToItself != null)
                    WireArrayValueToItSelf(unconnectedCodedsInsToBeWiredToItself.Select(callInstruction.GetCodedDataMember), callInstruction, callable);
            }
        }       

        /// <summary>
        /// Coded parameters with no value are split in two: those for which AreYouAAndNotB holds
        /// with Input and CpuIndependentAsInOut, sit in the Input or InOut section and are not
        /// system-global are collected for later; all others are bound at once to the callable's
        /// own instance member.
        /// </summary>
        private List<IInterfaceParameter> WireUnconnectedCodedsInsToItself(IGenericInstruction callInstruction, ICallable callable)
        {
            var unconnectedCodedsInsToBeWiredToItself   = new List<IInterfaceParameter>();
            var interfaceGuideline                      = callInstruction.CalledBlock.InterfaceGuideline;

            foreach (var p in callInstruction.InterfaceParameters.OfType<IInterfaceParameter>(InterfaceParameterDefinitions.CodedNoValue))
            {
                var compileInterfaceMember              = callInstruction.GetCodedDataMember(p);

                // Parameters that pass this check but are system-global or in another section are
                // neither collected nor bound, so they stay unconnected.
                if (compileInterfaceMember.AreYouAAndNotB(DataMemberContext.Input, DataMemberContext.CpuIndependentAsInOut))
                {
                    if ((p.Section ==  InterfaceSection.Input || p.Section ==  InterfaceSection.InOut) &&
                        !interfaceGuideline.IsSystemGlobal(compileInterfaceMember))
                    {
                        unconnectedCodedsInsToBeWiredToItself.Add(p);
                    }
                } 
                else
                {
                    p.Value = Factory.CreateInterfaceInstanceValueForWiredToItself(callable, compileInterfaceMember, m_CodedTree);
                }
            }

            return unconnectedCodedsInsToBeWiredToItself;
        }

        /// <summary>
        /// For each child of the given data members, in reverse order, a coded move with Dcorr from
        /// the instance value to itself is added to the call's pre-section, unless a pre-section
        /// macro already uses that value.
        /// </summary>
        private void WireArrayValueToItSelf(IEnumerable<ICompileInterfaceMember> dataMembers, IGenericInstruction call, ICallable callable)
        {
            // The pre-section is listed once before the loop, and the duplicate check below runs
            // against this list.
            var macroEnumerable = call.PreSectionMacros.ToList();

            foreach (var compileInterfaceMember in dataMembers.SelectMany(t => t.Children).Reverse())
            {                
                // Children based on user arrays get no move.
                if (!InterfaceMemberHelper.IsUserArrayBased(compileInterfaceMember))
                {
                    var interfaceValue = Factory.CreateInterfaceInstanceValueForWiredToItself(callable, compileInterfaceMember, m_CodedTree);                  

                    if (!macroEnumerable.Any(t => t.InterfaceParameters.Any(InterfaceParameterDefinitions.ByInterfaceValue(interfaceValue))))
                    {
                        // The template pairs UDINT with the child's own operand type.
                        var moveCommBoolValueMacro              = CreateInstruction(m_MoveMacroLoader.LoadCodedMoveWithDcorr( TypeClass.UDINT, compileInterfaceMember.TypeData.OperandType ));
                        
                        moveCommBoolValueMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = interfaceValue;
                        moveCommBoolValueMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = interfaceValue;

                        call.AddMacroForPreSection(moveCommBoolValueMacro);
                    }
                }
            }
        }
    }
}
