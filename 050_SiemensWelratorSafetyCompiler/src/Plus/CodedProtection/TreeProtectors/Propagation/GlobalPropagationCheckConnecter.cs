using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.Propagation;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	/// <summary>
	/// Represents the connecter for the <see cref="IMacroInstruction"/> which has to check the given global propagation variable of a called failsafe block with a expectation.
	/// </summary>
	internal class GlobalPropagationCheckConnecter : GlobalPropagationConnecterBase
	{
		private readonly IPropagationExpectationSignature m_FobExpectationSignature;
		private readonly ICompileInterfaceMember m_GlobalPropagationVariable;

		/// <summary>
		/// Initializes a new instance of the <see cref="GlobalPropagationCheckConnecter"/> class.
		/// </summary>
		/// <param name="valueCreatorFactory">The <see cref="ICodedProtectionValueFactory"/>.</param>
		/// <param name="interfaceValueFactory">The interfaceValueFactory.</param>
		/// <param name="macro">The <see cref="IMacroInstruction"/>.</param>
		/// <param name="call">The call.</param>
		/// <param name="fobExpectationSignature">The fobExpectationSignature.</param>
		/// <param name="globalPropagationVariable">The globalPropagationVariable.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="globalPropagationVariable"/> is <c>null</c>.
		/// or
		/// <paramref name="valueCreatorFactory"/> is <c>null</c>.
		/// or
		/// <paramref name="interfaceValueFactory"/> is <c>null</c>.
		/// or
		/// <paramref name="macro"/> is <c>null</c>.
		/// or
		/// <paramref name="call"/> is <c>null</c>.
		/// </exception>
		internal GlobalPropagationCheckConnecter(
			ICodedProtectionValueFactory valueCreatorFactory,
			IInterfaceValueFactory interfaceValueFactory,
			IMacroInstruction macro,
			IGenericInstruction call,
			IPropagationExpectationSignature fobExpectationSignature,
			ICompileInterfaceMember globalPropagationVariable)
			: base(valueCreatorFactory, interfaceValueFactory, macro, call)
		{
			if (globalPropagationVariable == null)
				throw new ArgumentNullException(nameof(globalPropagationVariable));
			this.m_FobExpectationSignature = fobExpectationSignature;
			this.m_GlobalPropagationVariable = globalPropagationVariable;
		}

		/// <summary>
		/// Establishes the connection.
		/// </summary>
		public override void Connect()
		{
			// Connect fills the input, the instance B-signature, the expectation and the global
			// propagation value.
			this.ConnectIn();
			this.ConnectBi();
			this.ConnectPeLocal(this.m_FobExpectationSignature);
			this.ConnectP();
		}

		private void ConnectIn()
		{
			// The macro's first input is bound to the call's own parameter value.
			this.Macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1).Value = this.Call.CallParameter.Value;
		}

		
		private void ConnectP()
		{
			// This value addresses the global propagation variable of the called callable within
			// this coded tree.
			var interfaceValueGlobal = this.InterfaceValueFactory.CreateInterfaceInstanceValueForGlobal(
				this.Call.CallParameter.Value.Callable,
				this.m_GlobalPropagationVariable,
				this.CodedTree);

			this.Macro.AllParameters.Single(PropagationParameterDefinitions.GlobalNoValue).Value =
				interfaceValueGlobal;
		}
	}
}
