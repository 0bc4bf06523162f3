/*
 * Fills the parameters of a propagation sum macro from a PropagationSumConnection. Connect always
 * sets the expectation, the callee's local propagation variable and input 1 from the call, then
 * picks one of three cases. With IgnoreCall, input 2 is the call itself and both Bi1 and Bi2 are
 * 0. With a next call, input 2 is the next call and Bi2 is built from B signatures. Otherwise,
 * input 2 is the call itself and Bi2 is 0. Macro and call reach the base class from the
 * connection, so the connection is read both here and in the base.
 */
using IBSignature = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IBSignature;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using BSignature.Interface;
	using Interface.Trees.Coded;
	using IdentifierMapping;
	using ParameterDefinitions.BSignature;
	using ParameterDefinitions.Propagation;

	using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
	using Siemens.Welrator.Safety.Interface.Trees.Coded;
	using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

	internal class GlobalPropagationSumConnecter : GlobalPropagationConnecterBase
	{
		readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
		/// <summary>
		/// Kept so Connect can read the flags, the next call and the extra calls after
		/// construction; the base only receives its Macro and Call.
		/// </summary>
		readonly PropagationSumConnection m_PropagationSumConnection;

		internal GlobalPropagationSumConnecter(
			IIdentifierMappingFactory identifierMappingFactory,
			ICodedProtectionValueFactory valueCreatorFactory,
			Siemens.Welrator.Safety.Interface.Trees.Coded.Factory.IInterfaceValueFactory interfaceValueFactory,
			PropagationSumConnection propagationSumConnection)
			: base(valueCreatorFactory, interfaceValueFactory, propagationSumConnection.Macro, propagationSumConnection.Call)
		{
			// propagationSumConnection has no check of its own, but the base call dereferences it,
			// so it must not be null.
			if (identifierMappingFactory == null)
			{
				throw new ArgumentNullException("identifierMappingFactory");
			}
			m_IdentifierMappingFactory = identifierMappingFactory;
			m_PropagationSumConnection = propagationSumConnection;
		}

		public override void Connect()
		{
			ConnectPropagationExpectation();
			ConnectPLocalOfCall();
			ConnectIn1(Call.CallParameter.Value);

			// IgnoreCall takes precedence over HasNextCall and is the only path that sets Bi1,
			// which it sets to 0.
			if (m_PropagationSumConnection.IgnoreCall)
			{
				ConnectIn2(Call.CallParameter.Value);
				ConnectBi1With0();
				ConnectBi2With0();
				return;
			}

			if (m_PropagationSumConnection.HasNextCall)
			{
				ConnectIn2(m_PropagationSumConnection.NextCall.CallParameter.Value);
				ConnectBi2();
			}
			else
			{
				// No next call and not ignored: the call stands in for itself as input 2, and Bi2
				// is zeroed to match.
				ConnectIn2(Call.CallParameter.Value);
				ConnectBi2With0();
			}
		}

		protected void ConnectBi2()
		{
			IBSignatureParameter parameter = Macro.AllParameters.Single(
				BSignatureParameterDefinitions.InstanceSectionIndex2);

			// The mapping is keyed by the macro's own block, the next call's block evtalinble and
			// CallNumberNext, so the same block called under another number maps separately.
			IBSignature bSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(Macro.ParentInstructionBlock.Block,
					m_PropagationSumConnection.NextCall.CallParameter.Value.BlockEvtalinble,
					m_PropagationSumConnection.CallNumberNext).GetOrCreateBSignature();

			// With extra calls, the value combines the next call's signature and one signature per
			// extra call. Each extra call is mapped in its own parent block with number 0; for
			// example, one next call and two extra calls give three values.
			if (m_PropagationSumConnection.HasAdditionalEvtalinblesForNextCall)
			{
				List<IBSignature> allSignatures = new List<IBSignature> { bSignature };
				foreach (IGenericInstruction nextCall in m_PropagationSumConnection.AdditionalCallsForNextCall)
				{
					bSignature = m_IdentifierMappingFactory.CreateBSignatureMapping(nextCall.ParentInstructionBlock.Block,
						nextCall.CallParameter.Value.BlockEvtalinble, 0).GetOrCreateBSignature();
					allSignatures.Add(bSignature);
				}
				parameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(
					allSignatures.Select(t => t.BSignatureValue));
			}
			else
			{
				parameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(
					bSignature.BSignatureValue);
			}
		}

		private void ConnectBi1With0()
		{
			var bSignatureParameter = Macro.AllParameters.Single(
				BSignatureParameterDefinitions.InstanceSectionIndex1);
			bSignatureParameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(0);
		}

		protected void ConnectBi2With0()
		{
			var bSignatureParameter = Macro.AllParameters.Single(
					BSignatureParameterDefinitions.InstanceSectionIndex2);
			bSignatureParameter.Value = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(0);
		}

		protected void ConnectPLocalOfCall()
		{
			var pSignatureParameter = Macro.AllParameters.Single(PropagationParameterDefinitions.Local);
			// The instance value is built for this call's callee, never for the next call's, using
			// the local variable stored in the connection.
			pSignatureParameter.Value = InterfaceValueFactory.CreateInstanceValueForStandard(Call.CallParameter.Value.Callable,
				m_PropagationSumConnection.LocalPropagationVariable, CodedTree);
			
		}

		protected void ConnectPropagationExpectation()
		{
			var pSignatureParameter = Macro.AllParameters.Single(PropagationParameterDefinitions.Expectation);
			// The cast throws if the stored signature value does not also implement IValue; a null
			// value passes through unchanged.
			pSignatureParameter.Value = (IValue) m_PropagationSumConnection.ExpectationSignature;
		}

	}
}
