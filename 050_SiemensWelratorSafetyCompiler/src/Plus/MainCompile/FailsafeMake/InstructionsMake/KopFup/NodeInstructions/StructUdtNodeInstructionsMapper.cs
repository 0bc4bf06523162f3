/*
 * Maps a structure or UDT node to one structured move instruction, built from the node's gate
 * type. The instruction is recorded against the node and added to the coded system block. No
 * converter or negation instructions are produced.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions {
	internal sealed class StructUdtNodeInstructionsMapper : INodeInstructionsMapper {
		private readonly IFNode m_FNode;
		private readonly IFMakeBlFactory m_FMakeBlFactory;
		private readonly IInstructionBlock m_FCodedSystemBlock;

		/// <summary>
		/// The arguments are stored without null checks, so a null argument shows up only when
		/// MapNode runs.
		/// </summary>
		public StructUdtNodeInstructionsMapper(IFNode fNode, IFMakeBlFactory fMakeBlFactory,
			IInstructionBlock fCodedSystemBlock) {
			m_FNode = fNode;
			m_FMakeBlFactory = fMakeBlFactory;
			m_FCodedSystemBlock = fCodedSystemBlock;
		}

		/// <summary>
		/// Each call builds and adds a new instruction, so calling it twice puts two moves into the
		/// block.
		/// </summary>
		public IDictionary<IMacroInstruction, IFNode> MapNode() {
			var result = new Dictionary<IMacroInstruction, IFNode>();
			IMacroInstruction genericInstruction = GetGenericInstruction();
			result.Add(genericInstruction, m_FNode);
			m_FCodedSystemBlock.Add(genericInstruction);
			return result;
		}

		private IMacroInstruction GetGenericInstruction() {
			return m_FMakeBlFactory.InstructionsMakeFactory.InstructionFactory.CreateMoveMacroInstruction(m_FCodedSystemBlock,
				m_FNode.GateType, InstructionType.Structured);
		}
	}
}
