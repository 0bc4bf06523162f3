/*
 * Builds the cluster macro instructions for the propagation inserters and limits them to a fixed
 * set of plain data types, which holds only Bool. GetClusterInit looks up the Flx/InitCListImpl
 * macro by id, independent of the data type. GetClusterPropagation looks up the CListImpl gate
 * macro with the data type's operand type as both source and destination. Both create the
 * instruction in the given section's basic block, and both throw FCodedProtectionException for any
 * other type.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class ClusterPropagationMacros : IClusterPropagationMacros
    {
        /// <summary>
        /// Static and shared by all instances; the section inserters iterate it through
        /// SupportedClusterPropagationTypes, and CheckType uses it, so a type added here is
        /// accepted everywhere.
        /// </summary>
        private static readonly HashSet<DataType> s_ClusterPropagationTypes = new HashSet<DataType>() { DataType.Bool };

        private readonly IProtectionInstructionFactory m_InstructionFactory;

        public ClusterPropagationMacros(IProtectionInstructionFactory instructionFactory)
        {
            m_InstructionFactory = instructionFactory;
        }

        public IEnumerable<DataType> SupportedClusterPropagationTypes => s_ClusterPropagationTypes;

        public IMacroInstruction GetClusterInit(DataType plainDataType, IInstructionSection parent)
        {
            // The data type is only validated here; the lookup below does not depend on it.
            CheckType(plainDataType);
            var instruction =
                m_InstructionFactory.GetMacroById(parent.CodedTree.MacroTargetInformation,
                                                  MacroLookupIds.Flx,
                                                  MacroSelectorIds.InitCListImpl,
                                                  TypeClass.Unknown,
                                                  TypeClass.Unknown);
            return m_InstructionFactory.CreateMacroInstruction(parent, instruction, parent.GetBasicBlock<IBasicBlock>(), FGateType.None);
        }

        public IMacroInstruction GetClusterPropagation(DataType plainDataType, IInstructionSection parent)
        {
            CheckType(plainDataType);
            // The same gate type is used both for the lookup and for the created instruction.
            var gateType = FGateType.CListImpl;
            var instruction =
                m_InstructionFactory.GetMacro(parent.CodedTree.MacroTargetInformation, gateType, plainDataType.OperandType, plainDataType.OperandType);
            return m_InstructionFactory.CreateMacroInstruction(parent, instruction, parent.GetBasicBlock<IBasicBlock>(), gateType);
        }

        private void CheckType(DataType plainDataType)
        {
            if (!s_ClusterPropagationTypes.Contains(plainDataType))
            {
                // For example, passing a non-Bool type fails with a message naming that type.
                throw new FCodedProtectionException("Cannot handle: " + plainDataType.ToString() + "  for cluster propagation");
            }
        }
    }
}
