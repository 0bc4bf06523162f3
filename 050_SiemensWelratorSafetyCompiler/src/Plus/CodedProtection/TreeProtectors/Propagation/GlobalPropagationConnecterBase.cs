/*
 * Provides the shared state and parameter-wiring helpers for connecters that fill in the
 * parameters of a propagation macro instruction from a failsafe block call. The constructor stores
 * the two factories, the macro and the call. A derived Connect then calls the protected helpers it
 * needs, as GlobalPropagationCheckConnecter does with ConnectBi and ConnectPeLocal. Each helper
 * picks one parameter of the macro by its definition and assigns it a value, either built by
 * ValueCreatorFactory or taken directly from the caller, so the helpers write only to the macro
 * and never to the call.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.Propagation;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	/// <summary>
	/// Represents the base class for all global propagation connecters.
	/// </summary>
	internal abstract class GlobalPropagationConnecterBase : IGlobalPropagationConnecter
	{
		protected IMacroInstruction Macro { get; }
		/// <summary>
		/// Read through Macro on every access, so it is always the tree of the macro being wired
		/// and needs no field of its own.
		/// </summary>
		protected ICodedTree CodedTree => this.Macro.CodedTree;
		protected IGenericInstruction Call { get; }
		protected ICodedProtectionValueFactory ValueCreatorFactory { get; }
		protected IInterfaceValueFactory InterfaceValueFactory { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="GlobalPropagationConnecterBase"/> class.
		/// </summary>
		/// <param name="valueCreatorFactory">The <see cref="ICodedProtectionValueFactory"/>.</param>
		/// <param name="interfaceValueFactory">The interfaceValueFactory.</param>
		/// <param name="macro">The <see cref="IMacroInstruction"/>.</param>
		/// <param name="call">The call.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="valueCreatorFactory"/> is <c>null</c>.
		/// or
		/// <paramref name="interfaceValueFactory"/> is <c>null</c>.
		/// or
		/// <paramref name="macro"/> is <c>null</c>.
		/// or
		/// <paramref name="call"/> is <c>null</c>.
		/// </exception>
		internal GlobalPropagationConnecterBase(
			ICodedProtectionValueFactory valueCreatorFactory,
			IInterfaceValueFactory interfaceValueFactory,
			IMacroInstruction macro,
			IGenericInstruction call)
		{
			// Every argument is required. The derived check connecter adds its own check for the
			// global propagation variable on top of these.
			if (valueCreatorFactory == null)
				throw new ArgumentNullException(nameof(valueCreatorFactory));
			if (interfaceValueFactory == null)
				throw new ArgumentNullException(nameof(interfaceValueFactory));
			if (macro == null)
				throw new ArgumentNullException(nameof(macro));
			if (call == null)
				throw new ArgumentNullException(nameof(call));
			this.ValueCreatorFactory = valueCreatorFactory;
			this.InterfaceValueFactory = interfaceValueFactory;
			this.Macro = macro;
			this.Call = call;
		}

		/// <summary>
		/// Establishes the connection.
		/// </summary>
		public abstract void Connect();

		/// <summary>
		/// The single expectation signature is wrapped in a one-element array because
		/// CreateBSignatureValue is given a collection of signatures. The resulting value goes to
		/// the macro's ExpectationGlobal parameter.
		/// </summary>
		protected void ConnectPeLocal(IPropagationExpectationSignature propagationExpectationSignature)
		{
			this.Macro.AllParameters.Single(PropagationParameterDefinitions.ExpectationGlobal).Value =
				this.ValueCreatorFactory.CreateBSignatureValue(new IBSignature[] { propagationExpectationSignature });
		}

		protected void ConnectBi()
		{
			// The BSignature parameter of the called instruction is looked up with
			// SingleOrDefault, so it may be absent. Its beamed value is assigned to the macro's
			// Instance parameter.
			this.Macro.AllParameters.Single(BSignatureParameterDefinitions.Instance).Value =
				this.ValueCreatorFactory.CreateBeamedBSignatureValue(this.Call.CallInstruction.AllParameters.SingleOrDefault(
					BSignatureParameterDefinitions.BSignature));
		}

		protected void ConnectLastB(IBSignatureParameter connectedBSignatureParameter)
		{
			// Same pattern as ConnectBi, but the source is a BSignature parameter supplied by the
			// caller and the target is the InstanceSectionIndex1 parameter.
			this.Macro.AllParameters.Single(BSignatureParameterDefinitions.InstanceSectionIndex1).Value =
				this.ValueCreatorFactory.CreateBeamedBSignatureValue(connectedBSignatureParameter);
		}

		protected void ConnectIn1(ICallValue callValue)
		{
			this.ConnectIn(callValue, 1);		
		}
		protected void ConnectIn2(ICallValue callValue)
		{
			this.ConnectIn(callValue, 2);
		}

		/// <summary>
		/// Selects the macro interface parameter of the input section at sectionIndex and assigns
		/// callValue to it. ConnectIn1 and ConnectIn2 fix the index to 1 and 2.
		/// </summary>
		protected void ConnectIn(ICallValue callValue, int sectionIndex)
		{
			this.Macro.InterfaceParameters.Single(InterfaceParameterDefinitions.BySection(
					InterfaceSection.InterfaceSectionIn, sectionIndex))
				.Value = callValue;	
		}
	}
}
