#region

using System;

using Siemens.Welrator.Safety.Interface.Trees.Coded;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
	/// <summary>
	/// Visitor class that detects the Dynamization SignatureVariables that are used in the flowgraph, sets the usage status in the IDynamizeBlockDetectorData and inserts user macros into the flowgraph dynamization protocol
	/// </summary>
	internal class VariableUsageDetector : TreeProtectorRecursiveVisitorBase<IDynamizeBlockDetectorData>
	{
		private readonly IUsedVariableAssigner<IDynamizeBlockDetectorData> m_UsedVariableAssigner;
		private readonly IDynamizeBlockDetectorData m_DynamizeBlockDetectorData;
		private readonly bool m_VisitGenericsSection;

		public VariableUsageDetector(
			IUsedVariableAssigner<IDynamizeBlockDetectorData> usedVariableAssigner,
			IDynamizeBlockDetectorData dynamizeBlockDetectorData,
			bool visitGenericsSection)
		{
			if (usedVariableAssigner == null)
				throw new ArgumentNullException("usedVariableAssigner");

			if (dynamizeBlockDetectorData == null)
				throw new ArgumentNullException("dynamizeBlockDetectorData");

			m_UsedVariableAssigner = usedVariableAssigner;
			// Re-enabled on construction so that an assigner shared with an earlier run that
			// disabled it still records usage.
			m_UsedVariableAssigner.Disabled = false;
			m_DynamizeBlockDetectorData = dynamizeBlockDetectorData;
			m_VisitGenericsSection = visitGenericsSection;
		}

		protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
		{
			if (instructionBlock == null) throw new ArgumentNullException("instructionBlock");
			try
			{
				// Current state is reset before each block so usage from a previous block does not
				// leak into this one.
				m_DynamizeBlockDetectorData.ResetCurrents();
				m_DynamizeBlockDetectorData.CurrentBlock = instructionBlock;
				instructionBlock.Visit(this, m_DynamizeBlockDetectorData);
			}
			finally
			{
				// Cleared in finally so a failing visit leaves no stale current block behind.
				m_DynamizeBlockDetectorData.CurrentBlock = null;
			}
		}

		protected override bool Accept(IDynamizeBlockDetectorData data, IMacroInstruction macroInstruction)
		{
			m_UsedVariableAssigner.AssignUsedVariables(data, macroInstruction);

			return true;
		}

		protected override bool Accept(IDynamizeBlockDetectorData data, IGenericInstruction genericInstruction)
		{
			if (genericInstruction == null) throw new ArgumentNullException("genericInstruction");

			// A callable block will call an *_E instruction and not a CALL_FB, but the class of the
			// FailsafeInstructionDefinition is the same, so we detect calls by the existence of an FB callparameter
			if (!genericInstruction.IsCall || genericInstruction.CallParameter.Value.HasCallable)
			{
                // The state object marks the data as inside a call only while the assignment runs
                // and is undone on dispose.
                using (new InsideCallStateAssigner(data, genericInstruction.IsCall)) 
				{
					m_UsedVariableAssigner.AssignUsedVariables(data, genericInstruction);
				}
			}

		    // The generic's own section is only descended into when visiting generic sections is
		    // enabled; otherwise true is returned without visiting it.
		    return !m_VisitGenericsSection || base.Accept(data, genericInstruction);
		}

	    protected override bool Accept(IDynamizeBlockDetectorData data, IInstructionSection instructionSection)
		{
			return base.Accept(data, instructionSection);
		}
	}
}
