/*
 * Provides shared steps for creating a propagation instruction for a coded macro and wiring it to
 * that macro. GetCompatiblePropagationMacro creates the instruction and finds the macro interface
 * parameter that the propagation description maps to. The ConnectBSignature overloads,
 * ConnectInputlessBSignature and ConnectInput then copy a BSignature, an input value or a
 * correction parameter from the macro onto the new instruction. Each lookup on the macro's side
 * ends either in a LINQ Single, which throws when no parameter or several match, or in
 * SingleOrDefault followed by an explicit FCodedProtectionException.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IFactory =Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.IProtectionInstructionFactory;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	/// <summary>
	/// Defines the base class for propagations.
	/// </summary>
	internal abstract class PropagationInserterBase
	{
		protected IProtectionInstructionFactory InstructionFactory { get; }
		protected ICodedProtectionValueFactory ValueCreatorFactory { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PropagationInserterBase"/> class.
		/// </summary>
		/// <param name="instructionFactory">The <see cref="IFactory"/>.</param>
		/// <param name="valueCreatorFactory">The <see cref="ICodedProtectionValueFactory"/>.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="instructionFactory"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="valueCreatorFactory"/> is <c>null</c>.
		/// </exception>
		protected PropagationInserterBase(
			IProtectionInstructionFactory instructionFactory,
			ICodedProtectionValueFactory valueCreatorFactory)
		{
			if (instructionFactory == null)
				throw new ArgumentNullException(nameof(instructionFactory));
			if (valueCreatorFactory == null)
				throw new ArgumentNullException(nameof(valueCreatorFactory));

			InstructionFactory = instructionFactory;
			ValueCreatorFactory = valueCreatorFactory;
		}

		/// <summary>
		/// Gets the macro's propagation macro.
		/// </summary>
		/// <param name="macro">The coded implementation of coded failsafe block.</param>
		/// <param name="parent">The parent <see cref="IInstructionCollection"/>.</param>
		/// <param name="propagation">The <see cref="IPropagationMacro"/>.</param>
		/// <param name="intrinsicInstruction">The requested <see cref="IFCompilerIntrinsicInstruction"/>.</param>
		/// <param name="basicBlock">The <see cref="IBasicBlock"/>.</param>
		/// <param name="propagatedInterfaceParameter">The <see cref="IInterfaceParameter"/>.</param>
		/// <returns>The propagation <see cref="IMacroInstruction"/>.</returns>
		protected IMacroInstruction GetCompatiblePropagationMacro(
			IMacroInstruction macro,
			IInstructionCollection parent,
			IPropagationMacro propagation,
			IFCompilerIntrinsicInstruction intrinsicInstruction,
			IBasicBlock basicBlock,
			out IInterfaceParameter propagatedInterfaceParameter)
		{
			// The instruction is created before the parameter lookup. The out parameter is
			// assigned only when exactly one interface parameter matches; otherwise Single throws.
			var propagationInstruction = InstructionFactory.CreateMacroInstruction(parent, intrinsicInstruction, basicBlock);
			propagatedInterfaceParameter =
				macro.InterfaceParameters.Single(x => this.PropagationIsMappedToParameter(propagation, x));
			return propagationInstruction;
		}

		private bool PropagationIsMappedToParameter(IPropagationMacro propagation, IInterfaceParameter x)
		{
			// Both conditions must hold: the name must equal the coded variable and the operand
			// type must equal the coded data type. A parameter with the right name but another
			// type is therefore not taken.
			return x.Name == propagation.CodedVariable && x.DataType.OperandType == propagation.CodedDataType;
		}

		protected void ConnectBSignature(
			IMacroInstruction macro,
			IInterfaceParameter propagatedInterfaceParameter,
			IMacroInstruction propagationInstruction,
			IPropagationMacro propagation)
		{
			// Of the macro's InterfaceCurrent BSignatures, only those tied by reference to the
			// propagated parameter are kept. They are then narrowed by name when the propagation
			// names one. For a parameter with two such signatures and no name, Single throws.
			var bSignature = macro.AllParameters
				.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.InterfaceCurrent)
				.Where(x => ReferenceEquals(x.InterfaceParameter, propagatedInterfaceParameter))
				.Where(x => !propagation.HasBSignatureName || propagation.BSignatureName == x.Name)
				.Single();
			// The target on the propagation instruction is the parameter selected by
			// ByAllocationInterfaceValue for the chosen signature.
			propagationInstruction.AllParameters
				.Single(BSignatureParameterDefinitions.ByAllocationInterfaceValue(bSignature))
				.Value = this.ValueCreatorFactory.CreateBeamedBSignatureValue(bSignature);
		}

		protected void ConnectInputlessBSignature(
			IMacroInstruction macro,
			IInterfaceParameter propagatedInterfaceParameter,
			IMacroInstruction propagationInstruction)
		{
			// Same selection without the name filter, so the propagated parameter must have
			// exactly one current BSignature. The target is chosen by that signature's Allocation
			// instead.
			var bSignature = macro.AllParameters
				.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.InterfaceCurrent)
				.Where(x => ReferenceEquals(x.InterfaceParameter, propagatedInterfaceParameter))
				.Single();
			propagationInstruction.AllParameters
				.Single(BSignatureParameterDefinitions.ByAllocationType(bSignature.Allocation))
				.Value = this.ValueCreatorFactory.CreateBeamedBSignatureValue(bSignature);
		}

		protected void ConnectBSignature(
			IMacroInstruction macro,
			string bSignatureName,
			IMacroInstruction propagationInstruction)
		{
			var sourceSignature = macro.AllParameters
				.SingleOrDefault(BSignatureParameterDefinitions.ByName(bSignatureName));
			// A null result from the name lookup is turned into an FCodedProtectionException that
			// names the signature and the macro's display name.
			if (sourceSignature == null)
				throw new FCodedProtectionException("Cannot find Bsignature:" + bSignatureName + " on macro " + macro.Macro.DisplayName);
			propagationInstruction.AllParameters
				.Single(BSignatureParameterDefinitions.BSignature)
				.Value = this.ValueCreatorFactory.CreateBeamedBSignatureValue(sourceSignature);
		}

		protected void ConnectInput(
			IMacroInstruction propagationInstruction,
			IInterfaceParameter interfaceParameter,
			IMacroInstruction macro)
		{
			// Input takes the value the interface parameter holds at this moment. A later
			// reassignment of that parameter's Value does not change Input.
			propagationInstruction.InterfaceParameters
				.Single(InterfaceParameterDefinitions.Input)
				.Value = interfaceParameter.Value;

			// The propagation instruction must have exactly one coded correction parameter, and
			// the macro exactly one tied by reference to interfaceParameter. The macro's
			// correction parameter is beamed into the instruction's.
			IBSignatureCorrectionParameter interfaceParameterCorrection = propagationInstruction.AllParameters.OfType<ICodedBSignatureCorrectionParameter>()
				.Single();
			var calledInterfaceParameter = macro.AllParameters.OfType<ICodedBSignatureCorrectionParameter>()
				.Single(t => ReferenceEquals(t.InterfaceParameter, interfaceParameter));
			interfaceParameterCorrection.Value = this.ValueCreatorFactory.CreateBeamedBSignatureCorrectionValue(calledInterfaceParameter);
		}
	}
}
