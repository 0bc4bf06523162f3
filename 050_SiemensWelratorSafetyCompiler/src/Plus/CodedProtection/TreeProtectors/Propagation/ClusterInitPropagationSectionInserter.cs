/*
 * For basic-block init sections at both the ordinary and block level, appends one cluster init
 * macro for each supported cluster propagation type whose plain type occurs in simple propagations
 * of the section's basic block. ClusterPropagationSectionInserter applies the same check to finish
 * sections.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class ClusterInitPropagationSectionInserter : IInstructionSectionPopagationInserter
    {
        private readonly IClusterPropagationMacros m_ClusterPropagationMacros;

        public ClusterInitPropagationSectionInserter(IClusterPropagationMacros clusterPropagationMacros)
        {
            m_ClusterPropagationMacros = clusterPropagationMacros;
        }

        public bool WantsToPlaceInSection(IInstructionSection instructionSection)
        {
            return instructionSection.TreeSectionDefinition == TreeSectionNames.BasicBlockInit || instructionSection.TreeSectionDefinition == TreeSectionNames.BasicBlockInitBlockLevel;
        }

        public void Insert(IInstructionSection instructionSection)
        {
            // Iterates only the supported types, so GetClusterInit never sees a type that its
            // check would reject.
            m_ClusterPropagationMacros.SupportedClusterPropagationTypes.ForEach(
                t => InsertClusterInitPropagation(instructionSection, t)
                );
        }

        private void InsertClusterInitPropagation(IInstructionSection section, DataType dataType)
        {
            // Types with no simple propagation in this basic block are skipped, so no init macro
            // is added for them.
            if (section.GetBasicBlock<IBasicBlock>().PropagationState.ContainsSimplePropagationsOfPlainType(dataType))
            {
                var clusterInit = m_ClusterPropagationMacros.GetClusterInit(dataType, section);

                section.Add(clusterInit);
            }

        }
    }
}
