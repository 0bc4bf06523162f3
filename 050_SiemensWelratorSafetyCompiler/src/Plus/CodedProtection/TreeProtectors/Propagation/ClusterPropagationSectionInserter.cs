/*
 * For basic-block finish sections at both the ordinary and block level, appends one cluster
 * propagation macro for each supported type whose plain type occurs in simple propagations of the
 * section's basic block. The condition matches the one ClusterInitPropagationSectionInserter uses.
 * So if both sections belong to the same basic block and its propagation state is unchanged
 * between them, a type that received an init macro also receives a finish macro.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class ClusterPropagationSectionInserter : IInstructionSectionPopagationInserter
    {
        private readonly IClusterPropagationMacros m_ClusterPropagationMacros;

        public ClusterPropagationSectionInserter(IClusterPropagationMacros clusterPropagationMacros)
        {
            m_ClusterPropagationMacros = clusterPropagationMacros;
        }

        public bool WantsToPlaceInSection(IInstructionSection instructionSection)
        {
            return instructionSection.TreeSectionDefinition == TreeSectionNames.BasicBlockFinish || instructionSection.TreeSectionDefinition == TreeSectionNames.BasicBlockFinishBlockLevel;
        }

        public void Insert(IInstructionSection instructionSection)
        {
            m_ClusterPropagationMacros.SupportedClusterPropagationTypes.ForEach(
                t => InsertClusterPropagationAtEndOfBlock(instructionSection, t)
                );
        }

        private void InsertClusterPropagationAtEndOfBlock(IInstructionSection section, DataType dataType)
        {
            // Types with no simple propagation in this basic block get no cluster propagation
            // macro.
            if (section.GetBasicBlock<IBasicBlock>().PropagationState.ContainsSimplePropagationsOfPlainType(dataType))
            {
                var clusterPropagation = m_ClusterPropagationMacros.GetClusterPropagation(dataType, section);

                section.Add(clusterPropagation);
            }
        }
    }
}
