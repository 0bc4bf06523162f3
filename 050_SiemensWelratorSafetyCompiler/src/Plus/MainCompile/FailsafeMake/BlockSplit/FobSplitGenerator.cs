/*
 * Splits each runtime group's main failsafe block into functions of at most 300 flattened
 * instructions, then rewrites that block so it consists only of calls to them. Generate cleans
 * unassociated splits, handles each runtime group, and cleans again at the end. For each group,
 * m_ExistentFobSplits is refilled with the group's previously associated splits; GetNextSplitFc
 * takes reusable blocks from it before it creates new ones, and RemoveObsoleteSplits deletes
 * whatever was not taken. The IInstructionVisitor implementation flattens instructions into units
 * that must stay together. Every function receives the block's temps as hidden InOut parameters,
 * which each call wires back to those temps.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlockSplit
{
    internal class FobSplitGenerator : IFobSplitGenerator, IInstructionVisitor<bool, IEnumerable<IInstruction>>
    {
        /// <summary>
        /// Newly created split functions are named prefix, runtime group ID and chunk number; for
        /// example, group 3 and chunk 2 give "SPLIT_FOB_3_2".
        /// </summary>
        private const string FobSplitPrefix = "SPLIT_FOB_";
        
        /// <summary>
        /// Limit on flattened units per split function; for example, 650 units give functions of
        /// 300, 300 and 50.
        /// </summary>
        private const int MaxInstructions = 300;

        private readonly IBlockGenerationService m_BlockGenerationService;

        private readonly IInstructionFactory m_InstructionFactory;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly IFobSplitCleaner m_FobSplitCleaner;
        private readonly ICompilerFlagService m_CompilerFlagService;
        private readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// State shared by Generate, GetNextSplitFc and RemoveObsoleteSplits; it is valid only for
        /// the runtime group currently being processed.
        /// </summary>
        private Queue<IFBlock> m_ExistentFobSplits;

        public FobSplitGenerator(IBlockGenerationService blockGenerationService, IInstructionFactory instructionFactory,
            IInterfaceValueFactory interfaceValueFactory, IFobSplitCleaner fobSplitCleaner, 
            ICompilerFlagService compilerFlagService, IDataMemberResolver dataMemberResolver)
        {
            m_BlockGenerationService = blockGenerationService;

            m_InstructionFactory = instructionFactory;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_FobSplitCleaner = fobSplitCleaner;
            m_CompilerFlagService = compilerFlagService;
            m_DataMemberResolver = dataMemberResolver;
        }

        public void Generate(ICodedTree codedTree, IFCpu fCpu)
        {
            // Cleaning runs both before and after the loop; the second pass catches splits that
            // StoreAssociatedFobSplits dropped from an association.
            m_FobSplitCleaner.CleanNotAssociatedSplits(fCpu, codedTree.RuntimeGroups);

            foreach (var fRuntimegroup in codedTree.RuntimeGroups)
            {
                // The queue must be refilled for every group, because the splits it holds belong
                // to one group.
                m_ExistentFobSplits = new Queue<IFBlock>(fRuntimegroup.AssociatedFobSplits);
                if (IfFobGenerationIsNeeded(codedTree, fRuntimegroup))
                {
                    ProcessRuntimegroup(fRuntimegroup, codedTree);
                }

                // This runs for every group, including those without regeneration, so splits that
                // were kept are still registered as used.
                foreach (var associatedFobSplit in fRuntimegroup.AssociatedFobSplits)
                    m_CompilerFlagService.RegisterSetUsedInFProgram(associatedFobSplit);
            }

            m_FobSplitCleaner.CleanNotAssociatedSplits(fCpu, codedTree.RuntimeGroups);
        }

        private bool IfFobGenerationIsNeeded(ICodedTree codedTree, IFRuntimegroup fRuntimegroup)
        {
            return codedTree.GetFob(fRuntimegroup).GenerationNeeded;
        }

        private void ProcessRuntimegroup(IFRuntimegroup fRuntimegroup, ICodedTree codedTree)
        {
            // Numbering starts at 1 and only shows up in the names of newly created functions.
            int fcCounter = 1;

            var originalFob = codedTree.GetFob(fRuntimegroup);
            // The temps are captured before originalFob.Clear; each function receives them as
            // parameters, and the calls wire them back.
            var tempsOfFob = originalFob.CompileInterface.GetSection(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp).Children.ToList();

            var fobInstructions = originalFob.Instructions.ToList();

            var result = new List<IInstructionBlock>();
            foreach (var instructionsRange in GetInstructionsForFb(fobInstructions))
            {
                result.Add(GetOrCreateFc(instructionsRange, fcCounter++, fRuntimegroup.FCpu, tempsOfFob,fRuntimegroup,codedTree));
            }

            // Only splits not reused are left in the queue; for example, 3 existing splits and 2
            // chunks delete 1 split.
            RemoveObsoleteSplits();

            // The group's association is replaced with the split functions in chunk order.
            fRuntimegroup.StoreAssociatedFobSplits(result.Select(fc => fc.Block).Cast<IFBlock>());

            // Clearing is safe here because the instructions were already copied into the list and
            // moved into the functions.
            originalFob.Clear();
            //Call
            foreach (var fc in result)
            {
                var call = InsertCall(fc, originalFob);
                WireTemps(tempsOfFob, call);
                // Each call is locked only after its temps are wired.
                call.Lock();
            }
        }

        private IGenericInstruction InsertCall(IInstructionBlock block, IInstructionBlock fob)
        {
            var callMacro = GetCallMacro(block, fob);
            // The call macro must have exactly one Temp-section parameter, because Single throws
            // otherwise; that parameter receives the call value of the split function.
            callMacro.InterfaceParameters.Single(t => t.Section == InterfaceSection.Temp).Value = m_InterfaceValueFactory.CreateCallValue(block);
            fob.Add(callMacro);

            return callMacro;
        }

        private IGenericInstruction GetCallMacro(IInstructionBlock block, IInstructionBlock fob)
        {
            var callMacroInstructionData = m_InstructionFactory.CreateCallMacroInstructionForFcOnly(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.Other, block, fob);
            return callMacroInstructionData;
        }

        private void WireTemps(IEnumerable<ICompileInterfaceMember> tempsOfFob, IGenericInstruction call)
        {
            // Each temp of the main block is resolved to its counterpart in the called function,
            // and its parameter value is built from the resolved member in the call's coded tree.
            foreach (var temp in tempsOfFob.Select(x => m_DataMemberResolver.Resolve<ICompileInterfaceMember>(call.CalledBlock.Block, x)))
            {
                call.GetInterfaceParameter(temp).Value = m_InterfaceValueFactory.CreateInterfaceValue(temp, call.CodedTree);
            }
        }

        #region GetInstructionsForFb
        private IEnumerable<IEnumerable<IInstruction>> GetInstructionsForFb(IEnumerable<IInstruction> input)
        {
            // The visitor turns the top-level instructions into units that can be split, so
            // chunking never cuts through a macro or a non-splittable section.
            var instructions = input.SelectMany(x => x.Visit(this, true)).ToList();

            var instructionCount = instructions.Count();
            // This is a ceiling division: 650 gives 2 + 1 = 3 parts, and 600 gives 2; 0 gives no
            // parts, which leaves the block with no calls and deletes every existing split.
            var parts = instructionCount / MaxInstructions + (instructionCount % MaxInstructions != 0 ? 1 : 0);
            for (int part = 0; part < parts; part++)
            {
                // Each part is a lazy Skip/Take over the materialized list, and it is consumed
                // while its function is filled.
                yield return instructions.Skip(part * MaxInstructions).Take(MaxInstructions);
            }
        }
        #endregion

        private IInstructionBlock GetOrCreateFc(IEnumerable<IInstruction> instructionsPerFc, int fbNumber, IFCpu fCpu, IEnumerable<ICompileInterfaceMember> tempsOfFob, IFRuntimegroup runtimegroup, ICodedTree codedTree)
        {
            IFFunction fc = GetNextSplitFc(fCpu, runtimegroup, fbNumber);

            AddParametersOfFob(fc, tempsOfFob);
            var fcInstructionBlock = codedTree.RequestIntructionBlockFor(fc, true);

            instructionsPerFc.ForEach(fcInstructionBlock.Add);
            return fcInstructionBlock;
        }

        private IFFunction GetNextSplitFc(IFCpu fCpu, IFRuntimegroup runtimegroup, int fbNumber)
        {
            // Existing splits are reused in their stored order, and their interface is emptied so
            // that AddParametersOfFob rebuilds it from the current temps.
            if (m_ExistentFobSplits.Count > 0)
            {
                var block = m_ExistentFobSplits.Dequeue();
                block.BlockInterface.DeleteAllVariables();
                return block as IFFunction;
            }
            else
            {
                // A function is created only when no reusable split is left.
                return m_BlockGenerationService.CreateSystemFunctionInBrivobex(fCpu,$"{FobSplitPrefix}{runtimegroup.RuntimegroupID}_{fbNumber}", Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockGroup.NetworkSplitFc);
            }
        }

        private void RemoveObsoleteSplits()
        {
            foreach (var existentFobSplit in m_ExistentFobSplits)
            {
                existentFobSplit.Delete();
            }
        }

        private void AddParametersOfFob(IFFunction fc, IEnumerable<ICompileInterfaceMember> fobTemps)
        {
            // All parameter additions happen inside one edit session, which ends when the using
            // block disposes it.
            using (var compileInterfaceEditSession = fc.CompileInterface.CreateEditSession())
            {
                foreach (var fobTemp in fobTemps)
                {
                    IVariableDefinition definition;
                    // Every temp becomes a user-hidden InOut parameter of the same name, built as
                    // a UDT, an array or an elementary type.
                    if (fobTemp.IsUdt)
                    {
                        definition = VariableDefinition.CreateUserHiddenUdt(fobTemp.Name, fobTemp.Udt, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut);
                    }
                    else if (fobTemp.DataMemberContext == DataMemberContext.Array)
                    {
                        var typedata = fobTemp.TypeData;
                        // Each dimension's bounds are copied one to one; for example, a dimension
                        // of 0..9 becomes ArrayBounds(0, 9).
                        var arrayRange = typedata.ArrayDimensions.Select(dimension => new ArrayBounds(dimension.LowerBound, dimension.UpperBound)).ToArray();
                        definition = VariableDefinition.CreateUserHiddenArray(fobTemp.Name, typedata.OperandType, arrayRange, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut);
                    }
                    else
                    {
                        definition = VariableDefinition.CreateUserHidden(fobTemp.Name, fobTemp.TypeData.OperandType, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut);
                    }
                    compileInterfaceEditSession.GetOrCreate(definition);
                }
            }
        }

        #region IInstructionVisitor
        /// <summary>
        /// A macro is kept whole as a single unit.
        /// </summary>
        IEnumerable<IInstruction> IInstructionVisitor<bool, IEnumerable<IInstruction>>.Accept(bool data, IMacroInstruction macro)
        {
            yield return macro;
        }

        IEnumerable<IInstruction> IInstructionVisitor<bool, IEnumerable<IInstruction>>.Accept(bool data, IGenericInstruction generic)
        {
            if (generic == null) throw new System.ArgumentNullException(nameof(generic));
            // A generic instruction is replaced by the flattened content of its section, so the
            // wrapper itself is not emitted.
            return generic.Section.Visit(this, true);
        }

        IEnumerable<IInstruction> IInstructionVisitor<bool, IEnumerable<IInstruction>>.Accept(bool data, IInstructionBlock block)
        {
            // Instruction blocks are not expected inside the instructions being flattened.
            throw new System.NotSupportedException("This was unexpected");
        }

        IEnumerable<IInstruction> IInstructionVisitor<bool, IEnumerable<IInstruction>>.Accept(bool data, IInstructionSection section)
        {
            if (section == null) throw new System.ArgumentNullException(nameof(section));
            // A non-splittable section is kept as one unit that counts once toward the limit,
            // however many instructions it holds.
            if (!section.TreeSectionDefinition.IsSplitable)
            {
                return new[] { section };
            }
            return section.SelectMany(instruction => instruction.Visit(this, true));
        }
        #endregion
    }
}
