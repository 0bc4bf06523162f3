/*
 * Walks an instruction tree as a visitor and hands each node kind to a delegate taken from the
 * logic-support object at construction. Process starts the walk by letting the root block visit
 * this processor with the machine data. The three composite kinds (generic instruction, block,
 * section) pass this processor back into their delegates, so child nodes return to the same Accept
 * overloads. All four Accept overloads return true whatever the delegate did.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
	internal class BlockBrivobexCodeProcessor : IBlockProcessor, IInstructionVisitor<IMacroMachineData, bool>
	{
		private readonly IBlockBrivobexCodeProcessorLogicSupport m_BrivobexCodeProcessorLogicSupport;
		private Action<IMacroMachineData, IMacroInstruction> PrintMacroCode { get; set; }
		private Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>> PrintGenericCode { get; }
		private Action<IMacroMachineData, IInstructionBlock, IInstructionVisitor<IMacroMachineData, bool>> PrintBlockCode { get; }
		private Action<IMacroMachineData, IInstructionSection, IInstructionVisitor<IMacroMachineData, bool>> PrintSectionCode { get; }

		public BlockBrivobexCodeProcessor(IBlockBrivobexCodeProcessorLogicSupport brivobexCodeProcessorLogicSupport)
		{
			if (brivobexCodeProcessorLogicSupport == null)
			{
				throw new ArgumentNullException("brivobexCodeProcessorLogicSupport");
			}

			m_BrivobexCodeProcessorLogicSupport = brivobexCodeProcessorLogicSupport;
			// Each delegate is read once, here; the property getters on the support side bind
			// their support instance's methods, so a converter that instance receives later is
			// still used.
			PrintMacroCode = m_BrivobexCodeProcessorLogicSupport.PrintMacroCodeAction;
			PrintGenericCode = m_BrivobexCodeProcessorLogicSupport.PrintGenericCodeAction;
			PrintBlockCode = m_BrivobexCodeProcessorLogicSupport.PrintBlockCodeAction;
			PrintSectionCode = m_BrivobexCodeProcessorLogicSupport.PrintSectionCodeAction;
		}

		public void Process(IMacroMachineData macroMachineData, IInstructionBlock instructionBlock)
		{
			instructionBlock.Visit(this, macroMachineData);
		}

		public bool Accept(IMacroMachineData macroMachineData, IMacroInstruction macro)
		{
			// Macro instructions are leaves, so no visitor is passed on.
			PrintMacroCode(macroMachineData, macro);
			return true;
		}

		public bool Accept(IMacroMachineData macroMachineData, IGenericInstruction genericInstruction)
		{
			// Passing this lets the delegate send the instruction's children back through these
			// same overloads, which gives recursion over the whole tree.
			PrintGenericCode(macroMachineData, genericInstruction, this);
			return true;
		}

		public bool Accept(IMacroMachineData macroMachineData, IInstructionBlock block)
		{
			PrintBlockCode(macroMachineData, block, this);
			return true;
		}

		public bool Accept(IMacroMachineData macroMachineData, IInstructionSection section)
		{
			PrintSectionCode(macroMachineData, section, this);
			return true;
		}
	}
}
