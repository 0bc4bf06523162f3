/*
 * Fills the parameters of a propagation init macro. It wires them from the call's B signature, the
 * ctrl1 call, the FOB expectation signature and a D offset constant. Connect sets the parameters
 * in a fixed sequence: last B signature, input 1, Bi, local expectation, then D offset. The
 * constructor rejects a null expectation signature or ctrl1 call, so Connect can use both fields
 * without checks.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using System;
	using System.Linq;

	using BSignature.Interface;

	using Interface.Trees.Coded;
	using ParameterDefinitions.BSignature;
	using ParameterDefinitions.DSignature;

	using Siemens.Welrator.Safety.Interface.Trees.Coded;
	using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
	using IPropagationExpectationSignature = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IPropagationExpectationSignature;


	internal class GlobalPropagationGlobalInitConnecter : GlobalPropagationConnecterBase
	{
		private readonly IPropagationExpectationSignature m_FobExpectationSignature;
		private readonly IGenericInstruction m_Ctrl1Call;

		internal GlobalPropagationGlobalInitConnecter(
			ICodedProtectionValueFactory valueCreatorFactory,
			IInterfaceValueFactory interfaceValueFactory,
			IMacroInstruction macro,
			IPropagationExpectationSignature fobExpectationSignature,
			IGenericInstruction ctrl1Call)
			: base(valueCreatorFactory, interfaceValueFactory, macro, ctrl1Call)
		{
			if (fobExpectationSignature == null)
			{
				throw new ArgumentNullException("fobExpectationSignature");
			}

			if (ctrl1Call == null)
			{
				throw new ArgumentNullException("ctrl1Call");
			}

			m_FobExpectationSignature = fobExpectationSignature;
			m_Ctrl1Call = ctrl1Call;
		}

		public override void Connect()
		{
			// SingleOrDefault, unlike the Single lookup for the D offset, passes null on to
			// ConnectLastB instead of throwing when the call carries no B signature parameter.
			ConnectLastB(Call.CallInstruction.AllParameters.SingleOrDefault(BSignatureParameterDefinitions.BSignature));
			// Input 1 comes from the ctrl1 call passed to the constructor, not from the call's own
			// parameter.
			ConnectIn1(m_Ctrl1Call.CallParameter.Value);
			ConnectBi();
			ConnectPeLocal(m_FobExpectationSignature);
			ConnectDOffset();
		}

		private void ConnectDOffset()
		{
			// Single throws if the macro has no DOffset parameter or more than one, so every macro
			// given to this connecter must declare exactly one.
			var parameter = Macro.AllParameters.Single(DSignatureParameterDefinitions.DOffset);

			// The constant is chosen by the parameter's operand type, so the D signature value
			// follows the data type the macro declares for this parameter.
			parameter.Value = ValueCreatorFactory.CreateDSignature(
				Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection.ProtectionConstants.PosDDg(
					parameter.DataType.OperandType));
		}
	}
}
