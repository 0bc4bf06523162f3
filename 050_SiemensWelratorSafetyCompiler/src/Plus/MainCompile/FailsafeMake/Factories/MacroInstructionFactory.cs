/*
 * Builds a macro instruction for an intrinsic code block. Each member of the block interface
 * becomes a parameter info, except members that are both in the constant section and of constVar
 * operand type. Each info then becomes a parameter through the base class's parameter factories
 * and gets the block's wiring restriction. When simulation is possible an nEN_IN1_C parameter may
 * be put first, and then each expander taken from the parameter factories rewrites the list in
 * turn. The gate types decide between a tracer-check macro and a plain macro instruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
	/// <summary>
	/// This class allows to create macro instructions in a generic manner
	/// </summary>
	internal class MacroInstructionFactory : MacroInstructionFactoryBase, IMacroInstructionFactory
	{
		/// <summary>
		/// Passed on to each tracer-check macro's signature map.
		/// </summary>
		private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
		/// <summary>
		/// Parameter factories that also expand parameters, fixed once in the constructor; run in
		/// this order by Expand.
		/// </summary>
		private readonly IList<IInstructionParameterExpand> m_InstructionParameterExpanders;

		/// <summary>
		/// A gate type in this set makes CreateMacroInstruction build a
		/// TracerCheckMacroInstruction.
		/// </summary>
		private readonly HashSet<GateType> m_TracerCheckMacroGateType = new HashSet<GateType>
		{
																		 GateType.TRC,
																		 GateType.POSTRC,
																		 GateType.NEGTRC
																	  };

		/// <summary>
		/// Checked as well, so a tracer check is also chosen when only the additional gate type is
		/// TRC.
		/// </summary>
		private readonly HashSet<FGateType> m_TracerCheckMacroFGateType = new HashSet<FGateType>
		{
																	  FGateType.TRC
																   };

		public MacroInstructionFactory(IInstructionFactory instructionFactory, ILibraryKnowHowPlus libraryKnowHowPlus, IEnumerable<IInstructionParameterFactory> parameterFactories)
				: base(instructionFactory, parameterFactories)
		{
			if (libraryKnowHowPlus == null)
			{
				throw new ArgumentNullException("libraryKnowHowPlus");
			}

			m_LibraryKnowHowPlus = libraryKnowHowPlus;

			// Initialize the parameter expander. A parameter expander is a parameter factory which may create multiple instructions
			IInstructionParameterExpand expander = null;
			// The select reads the out variable that the where clause has just set for the same
			// factory, and ToList runs the query now, so the list never changes later.
			m_InstructionParameterExpanders = (from t in ParameterFactories where t.TryGetInstructionParameterExpander(out expander) select expander).ToList();
		}

		public IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, GateType gateType, InstructionType instructionType, bool simulationPossible = true)
		{
			// Uses FGateType.None as the additional gate type, so only the gate type itself can
			// select a tracer check.
			return CreateMacroInstruction(parent, codeBlock, gateType, FGateType.None, instructionType, simulationPossible);
		}

		public IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, GateType gateType, FGateType additionalGateType, InstructionType instructionType, bool simulationPossible)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}

			List<IInstructionParameter> instructionParameters = new List<IInstructionParameter>();
			// AsEnumerable returns this same list, so later parameter info creation, including the
			// nEN_IN1_C one, sees every parameter added so far.
			IEnumerable<IInstructionParameter> relatedParameters = instructionParameters.AsEnumerable();

			// Create the missing params by using our generic creator
			IContainedMembersBase<IInterfaceMember> blockInterface = codeBlock.Interface;
			// A member is dropped only when both tests fail; for example, a constant-section
			// member whose operand type is not constVar is kept.
			IEnumerable<IParameterInfo> formalInfos = blockInterface.Children.Where(t => t.Section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Constant || t.TypeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.constVar).
				Select(x => InstructionFactory.CreateParameterInfo(x, x.Name, relatedParameters, blockInterface));
			instructionParameters.AddRange(formalInfos.Select(x => CreateInstructionParameter(x, codeBlock)));

			if (simulationPossible)
			{
				// Skipped when simulation is not possible, so no nEN_IN1_C is added then.
				AddEnWhenNecessary(blockInterface, relatedParameters, instructionParameters);
			}

			// Runs after the nEN_IN1_C insertion, so expanders see the final list, including the
			// inserted parameter.
			Expand(instructionParameters, blockInterface);

			return CreateMacroInstruction(parent, codeBlock, gateType, additionalGateType, instructionType, instructionParameters);
		}

		private IInstructionParameter CreateInstructionParameter(IParameterInfo x, IFCompilerIntrinsicInstruction codeBlock)
		{
			IInstructionParameter instructionParameter = CreateInstructionParameter(x);
			// The restriction is applied only here, so the nEN_IN1_C parameter created in
			// AddEnWhenNecessary gets none.
			SetWiringRestriction(instructionParameter, codeBlock);
			return instructionParameter;
		}

		private void SetWiringRestriction(IInstructionParameter instructionParameter, IFCompilerIntrinsicInstruction codeBlock)
		{
			WiringRestrictionsEnum blockParamWiringRestrictions;
			IInterfaceParameter interfaceParameter = instructionParameter as IInterfaceParameter;
			// Only interface parameters whose name is a key in the block's restriction map are
			// changed; others keep their default.
			if (interfaceParameter != null && codeBlock.ParameterWiringRestrictions.TryGetValue(instructionParameter.Name, out blockParamWiringRestrictions))
			{
				interfaceParameter.WiringRestrictions = blockParamWiringRestrictions;
			}
		}

		private void Expand(List<IInstructionParameter> instructionParameters, IContainedMembersBase<IInterfaceMember> blockInterface)
		{
			foreach (IInstructionParameterExpand iInstructionParameterExpand in m_InstructionParameterExpanders)
			{
				iInstructionParameterExpand.Expand(instructionParameters, blockInterface);
			}
		}

		private IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, GateType gateType, FGateType additionalGateType, InstructionType instructionType, IEnumerable<IInstructionParameter> instructionParameters)
		{
			// For example, POSTRC with FGateType.None gives a tracer check, and so does any gate
			// type with the additional type TRC.
			if (IsTracerCheckMacro(gateType, additionalGateType))
			{
				// The signature map is built from the library know-how and the block's FCpu.
				return new TracerCheckMacroInstruction(parent, codeBlock, gateType, instructionType, instructionParameters, additionalGateType, new TracerCalculationBSignatureMap(m_LibraryKnowHowPlus, codeBlock.FCpu));
			}
			return new MacroInstruction(parent, codeBlock, gateType, instructionType, instructionParameters, additionalGateType);
		}

		private bool IsTracerCheckMacro(GateType gateType, FGateType additionalGateType)
		{
			return m_TracerCheckMacroGateType.Contains(gateType) || m_TracerCheckMacroFGateType.Contains(additionalGateType);
		}

		private void AddEnWhenNecessary(IContainedMembersBase<IInterfaceMember> relatedInterface, IEnumerable<IInstructionParameter> relatedParameters, List<IInstructionParameter> instructionParameters)
		{
			// A lazy query, evaluated once by Any and again by Min.
			IEnumerable<IInterfaceParameter> inputParameters = instructionParameters.OfType<IInterfaceParameter>().Where(x => x.Section == InterfaceSection.Input);
			if (inputParameters.Any())
			{
				// In cross wiring situations in multi instruction creation mode, we don't have a valid input section.
				// In this case we should never create nEN_IN1_C
				if (inputParameters.Min(x => x.SectionIndex) == 2)
				{
					// Has no interface member, so the base class builds an unspecific parameter
					// for it by name only.
					IParameterInfo parameterInfoNEN_IN1_C = InstructionFactory.CreateParameterInfo(null, "nEN_IN1_C", relatedParameters, relatedInterface);
					// Goes to index 0, ahead of all interface parameters. Example: input section
					// indices 2 and 3 give a minimum of 2, so it is inserted. A minimum of 1 or 3
					// inserts nothing.
					instructionParameters.Insert(0, CreateInstructionParameter(parameterInfoNEN_IN1_C));
				}
			}
		}
	}
}
