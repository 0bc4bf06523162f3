/*
 * Extends the sum connecter for calls that cover an inner last call. It sets everything the base
 * sets except the IgnoreCall handling, plus a global expectation and input 3 and Bi3 taken from
 * LastCallInCall. Connect is fully overridden, so IgnoreCall is never read here and only
 * HasNextCall chooses how input 2 and Bi2 are wired.
 */
using IBSignature = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IBSignature;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using System;
	using System.Linq;

	using BSignature.Interface;
	using IdentifierMapping;
	using Interface.Trees.Coded;
	using ParameterDefinitions.BSignature;
	using ParameterDefinitions.Propagation;

	using Siemens.Welrator.Safety.Interface.Trees.Coded;

	internal class GlobalPropagationSumCoverConnecter : GlobalPropagationSumConnecter
	{
		/// <summary>
		/// Held separately because the base class field is private; the connection is also kept
		/// typed as the cover connection to reach its extra properties.
		/// </summary>
		readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
		readonly PropagationSumCoverConnection m_PropagationSumCoverConnection;

		internal GlobalPropagationSumCoverConnecter(
			IIdentifierMappingFactory identifierMappingFactory,
			ICodedProtectionValueFactory valueCreatorFactory,
			Siemens.Welrator.Safety.Interface.Trees.Coded.Factory.IInterfaceValueFactory interfaceValueFactory,
			PropagationSumCoverConnection propagationSumConnection)
			: base(identifierMappingFactory, valueCreatorFactory, interfaceValueFactory, propagationSumConnection)
		{
			if (identifierMappingFactory == null)
			{
				throw new ArgumentNullException("identifierMappingFactory");
			}
			m_IdentifierMappingFactory = identifierMappingFactory;
			m_PropagationSumCoverConnection = propagationSumConnection;
		}

		public override void Connect()
		{
			ConnectPropagationExpectation();
			ConnectPropagationGlobalExpectation();
			ConnectPLocalOfCall();
			ConnectIn1(Call.CallParameter.Value);
			// LastCallInCall is dereferenced here and in ConnectBi3, so it must be set before
			// Connect.
			ConnectIn3(m_PropagationSumCoverConnection.LastCallInCall.CallParameter.Value);
			ConnectBi3();

			if (m_PropagationSumCoverConnection.HasNextCall)
			{
				ConnectIn2(m_PropagationSumCoverConnection.NextCall.CallParameter.Value);
				ConnectBi2();
			}
			else
			{
				ConnectIn2(Call.CallParameter.Value);
				ConnectBi2With0();
			}
		}

		private void ConnectPropagationGlobalExpectation()
		{
			var pSignatureParameter = Macro.AllParameters.Single(PropagationParameterDefinitions.ExpectationGlobal);
			// Same cast rule as the local expectation: the value must also implement IValue.
			pSignatureParameter.Value = (IValue) m_PropagationSumCoverConnection.GlobalExpectationSignature;
		}

		private void ConnectIn3(ICallValue callValue)
		{
			ConnectIn(callValue, 3);
		}

		private void ConnectBi3()
		{
			IBSignatureParameter parameter = Macro.AllParameters.Single(
				BSignatureParameterDefinitions.InstanceSectionIndex3);

			// Mapped with number 0 in the macro's block, unlike Bi2, which uses CallNumberNext for
			// the next call.
			IBSignature bSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(Macro.ParentInstructionBlock.Block,
					m_PropagationSumCoverConnection.LastCallInCall.CallParameter.Value.BlockEvtalinble,
					0).GetOrCreateBSignature();
			
			parameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(
					bSignature.BSignatureValue);
		}
	}
}
