/*
 * Extracts one runtime group's global context into the shared context of the tree. Extract first
 * registers a system call with indexes 0 and 0 on the group's fob block context and adds it to the
 * context's system calls. It then resolves each undetermined read of the group's global state by
 * placing a read-only correction in the group's global correction block. Reads of the same value
 * share one correction. Finally, every last written state, followed by the placed corrections,
 * initialises its global data member, choosing the kind of initialisation by direction type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
    internal class GlobalFProgramContextCreatorTreeExtractor : IGlobalFProgramContextCreatorTreeExtractor {
        private readonly ICodedTree m_CodedTree;
        private readonly IGlobalDataMemberInit m_GlobalDataMemberInit;
        private readonly IGlobalFProgramContext m_GlobalFProgramContext;
        private readonly IGlobalCorrectionPlacement m_GlobalCorrectionPlacement;
        private readonly IGlobalFProgramContextFactory m_GlobalFProgramContextFactory;

        public GlobalFProgramContextCreatorTreeExtractor(ICodedTree codedTree, IGlobalDataMemberInit globalDataMemberInit, IGlobalCorrectionPlacement globalCorrectionPlacement, IGlobalFProgramContextFactory globalFProgramContextFactory) {
            // Only the tree is null-checked; the other dependencies are stored as given.
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
            m_GlobalDataMemberInit = globalDataMemberInit;
            m_GlobalFProgramContext = codedTree.GlobalFProgramContext;
            m_GlobalCorrectionPlacement = globalCorrectionPlacement;
            m_GlobalFProgramContextFactory = globalFProgramContextFactory;
        }

        public void Extract(IFRuntimegroup runtimeGroup) {
            IInstructionBlock fob = m_CodedTree.GetFob(runtimeGroup);

            IVariableContextState variableContextState = m_GlobalFProgramContext.GlobalContextState(runtimeGroup);
            IGlobalFProgramBlockContext blockContext = m_GlobalFProgramContext.GetBlockContext(fob);
            // The system call has a null first argument, a calculation context with id 0, a name
            // derived from the fob's absolute name, and LogicalSum direction.
            IGlobalFProgramCallContext systemCall = m_GlobalFProgramContextFactory.CreateGlobalFProgramCallContextWithoutBlockEvtalinble(null, blockContext, m_GlobalFProgramContextFactory.CreateCalculationContext(0, $"SystemCall_FOB_{fob.BlockAbsoluteName}", GlobalContextDirectionType.LogicalSum, null), 0);
            IGlobalFProgramCallLink systemCallLink = blockContext.RegisterCall(0, 0, systemCall, variableContextState);
            m_GlobalFProgramContext.AddSystemCall(systemCallLink);

            IDictionary<IEvtalinbleValue, ICalculationContext> dictionary = PlaceCorrectionsForReadOnly(m_CodedTree.GetInstructionBlock(runtimeGroup.FrameLogicBlocks.GlobalCorrectionBlock), variableContextState.GetUndeterminedReads());
            // Placed corrections are appended after the written states. A value present in both
            // lists is therefore initialised twice, in this order.
            IEnumerable<Tuple<IEvtalinbleValue, ICalculationContext>> lastWrittenStates = variableContextState.LastWrittenStates.Concat(dictionary.Select(pair => new Tuple<IEvtalinbleValue, ICalculationContext>(pair.Key, pair.Value)));
            WriteLastContextsToEvtalinbleValues(lastWrittenStates);
        }

        private IDictionary<IEvtalinbleValue, ICalculationContext> PlaceCorrectionsForReadOnly(IInstructionBlock correctionBlock, IEnumerable<Tuple<IUndeterminedCalculationContext, IEvtalinbleValue>> underCalculationContexts) {
            // Keys are compared with EvtalinbleValueWithoutType, so values that this comparer
            // treats as equal share one correction.
            IDictionary<IEvtalinbleValue, ICalculationContext> map = new Dictionary<IEvtalinbleValue, ICalculationContext>(ValueEqualityComparer.EvtalinbleValueWithoutType);

            // StartBlock runs once per group before any placement, even when there are no
            // undetermined reads.
            m_GlobalCorrectionPlacement.StartBlock(correctionBlock);
            foreach (Tuple<IUndeterminedCalculationContext, IEvtalinbleValue> tuple in underCalculationContexts) {
                // Example: two undetermined reads of the same value place one correction on the
                // first tuple, reuse it from the map on the second, and mark both reads determined
                // with that context.
                if (!map.TryGetValue(tuple.Item2, out ICalculationContext correctionContext)) {
                    correctionContext = m_GlobalCorrectionPlacement.PlaceGlobalCorrectionForReadOnly(correctionBlock, tuple.Item2);
                    map.Add(tuple.Item2, correctionContext);
                }
                tuple.Item1.SetDetermined(correctionContext);
            }

            return map;
        }

        private void WriteLastContextsToEvtalinbleValues(IEnumerable<Tuple<IEvtalinbleValue, ICalculationContext>> lastWrittenStates) {
            foreach (Tuple<IEvtalinbleValue, ICalculationContext> pair in lastWrittenStates) {
                // Write states are overwritten with constant 0. InstanceInit states get a static
                // init built from their value and their parent's sum. All other states are
                // initialised with their own sum.
                if (pair.Item2.DirectionType == GlobalContextDirectionType.Write) {
                    m_GlobalDataMemberInit.InitGlobalDataMemberOverwriteConstant(pair.Item1, 0);
                } else if (pair.Item2.DirectionType == GlobalContextDirectionType.InstanceInit) {
                    m_GlobalDataMemberInit.InitGlobalDataMemberStaticInitOnly(pair.Item1, pair.Item2.Value, pair.Item2.Parent.Sum);
                } else {
                    m_GlobalDataMemberInit.InitGlobalDataMember(pair.Item1, pair.Item2.Sum);
                }
            }
        }
    }
}
