/*
 * Builds the inner call section of a block call. It adds a start macro carrying the call
 * parameter's value, then one move macro for each valued reference-only parameter with separators
 * between them, then an end macro. All of these go into a new InnerCall section that is appended
 * to the given call section. Macros are loaded from the call macro loader and created through the
 * instruction factory. Inner call parameters are set once from the outside values, and their
 * ValueChanged handler throws on any later change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using DOLExternal = global::Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
	internal class CallInstructionProfile : ICallInstructionProfile
	{
		/// <summary>
		/// Start macro cached after its first load, so each GetCallStart reuses one loaded macro.
		/// </summary>
		private IFCompilerIntrinsicInstruction m_CallMacro;

		private CallInstructionStructure CallInstructionStructure { get; }

		private ICallParameter CallParameter { get; }

		/// <summary>
		/// The same list instance the caller passes in, so Insert reads it as it stands at that
		/// moment.
		/// </summary>
		private List<IInterfaceParameter> OutsideParameters { get; }

		private IInstructionFactory InstructionFactory { get; }

		private IInterfaceValueFactory InterfaceValueFactory { get; }

		private IPlainFcCallMacroLoader BlockCallMacroLoader { get; }

		/// <summary>
		/// No argument is checked here, so a null dependency only surfaces when Insert uses it.
		/// </summary>
		internal CallInstructionProfile(CallInstructionStructure callInstructionStructure, ICallParameter callParameter, List<IInterfaceParameter> outsideParameters, IInstructionFactory instructionFactory, IInterfaceValueFactory interfaceValueFactory, IPlainFcCallMacroLoader blockCallMacroLoader)
		{
			this.CallInstructionStructure = callInstructionStructure;
			this.CallParameter = callParameter;
			this.OutsideParameters = outsideParameters;
			this.InstructionFactory = instructionFactory;
			this.InterfaceValueFactory = interfaceValueFactory;
			this.BlockCallMacroLoader = blockCallMacroLoader;
		}

		/// <inheritdoc />
		public void Insert(IInstructionSection callSection)
		{
			if (callSection == null)
			{
				throw new ArgumentNullException("callSection");
			}
			// The new section is created with callSection as parent, but it is added to
			// callSection only after it is complete.
			IInstructionSection iInstructionSection = this.InstructionFactory.CreateInstructionSection(callSection, TreeSectionNames.InnerCall);
			iInstructionSection.Add(this.GetCallStart(iInstructionSection));
			this.WireReferenceInOuts(iInstructionSection);
			iInstructionSection.Add(this.GetCallEnd(iInstructionSection));
			callSection.Add(iInstructionSection);
		}

		private IMacroInstruction GetCallStart(IInstructionSection parent)
		{
			// The start macro uses the loader's call gate type, while every other macro here uses
			// ENO.
			IMacroInstruction macroInstructionFor = this.GetMacroInstructionFor(this.GetRepresentingMacro(), parent, this.BlockCallMacroLoader.CallGateType);
			// Single requires the start macro to expose exactly one call parameter, and any other
			// count throws.
			ICallParameter callParameter = macroInstructionFor.AllParameters.OfType<ICallParameter>().Single();
			callParameter.Value = this.CallParameter.Value;
			// Subscribed after the value is set, so setting the copy cannot trigger the throwing
			// handler. Any later change throws.
			callParameter.ValueChanged += InsideValueChanged;
			return macroInstructionFor;
		}

		private IMacroInstruction GetCallEnd(IInstructionSection parent)
		{
			return this.GetMacroInstructionFor(this.BlockCallMacroLoader.LoadFcEnd(), parent, GateType.ENO);
		}

		private void WireReferenceInOuts(IInstructionSection innerCallSection)
		{
			// Built from all reference parameters, including ones without a value. The last one is
			// taken among those with a value, so no trailing separator is emitted.
			// Example: A valued, B unvalued gives move A only.
			IInterfaceParameter[] referenceInOutParameters = this.OutsideParameters.Where(IsReferenceParameter).ToArray();
			IInterfaceParameter lastReferenceInOutParameter = referenceInOutParameters.LastOrDefault((IInterfaceParameter t) => t.HasValue);
			foreach (IInterfaceParameter item in referenceInOutParameters.Where((IInterfaceParameter t) => t.HasValue))
			{
				innerCallSection.Add(this.InsertReferenceMoveMacro(innerCallSection, item));
				if (item != lastReferenceInOutParameter)
				{
					innerCallSection.Add(this.InsertSeperator(innerCallSection));
				}
			}
		}

		private bool IsReferenceParameter(IInterfaceParameter interfaceParameter)
		{
			// Returns false when the structure has no coded data member for the name, and also
			// when the member is not reference-only.
			return this.CallInstructionStructure.TryGetCodedDataMemberOf(interfaceParameter.Name, out var dataMember) && dataMember.IsReferenceOnlyMember;
		}

		private IMacroInstruction InsertSeperator(IInstructionSection parent)
		{
			return this.GetMacroInstructionFor(this.BlockCallMacroLoader.LoadFcSeperator(), parent, GateType.ENO);
		}

		private IMacroInstruction InsertReferenceMoveMacro(IInstructionSection innerCallSection, IInterfaceParameter inoutReferenceParameter)
		{
			if (!this.CallInstructionStructure.TryGetCodedDataMemberOf(inoutReferenceParameter.Name, out var dataMember))
			{
				throw new InvalidOperationException("No coded data member found for " + inoutReferenceParameter.Name + ".");
			}
			// The macro is loaded before the section test below, so a section other than Input or
			// InOut already throws inside LoadReferenceParameterMacro.
			IMacroInstruction macroInstruction = this.LoadReferenceParameterMacro(dataMember.Section, innerCallSection);
			if (dataMember.Section == DOLExternal.Section.Input || dataMember.Section == DOLExternal.Section.InOut)
			{
				// For inputs and in-outs, the outside value feeds the macro's IN pin and a
				// reference value built from the data member goes to its OUT pin. Single throws if
				// either pin is missing or appears twice.
				macroInstruction.InterfaceParameters.Single((IInterfaceParameter t) => t.Section == InterfaceSection.IN).Value = inoutReferenceParameter.Value;
				macroInstruction.InterfaceParameters.Single((IInterfaceParameter t) => t.Section == InterfaceSection.OUT).Value = this.InterfaceValueFactory.CreateInterfaceValueForReference(dataMember);
			}
			else
			{
				macroInstruction.InterfaceParameters.Single((IInterfaceParameter t) => t.Section == InterfaceSection.IN).Value = this.InterfaceValueFactory.CreateInterfaceValueForReference(dataMember);
				macroInstruction.InterfaceParameters.Single((IInterfaceParameter t) => t.Section == InterfaceSection.OUT).Value = inoutReferenceParameter.Value;
			}
			return macroInstruction;
		}

		private IMacroInstruction LoadReferenceParameterMacro(DOLExternal.Section dataMemberSection, IInstructionSection parent)
		{
			IFCompilerIntrinsicInstruction macroInstruction;
			// Input and InOut share one move macro. Output throws NotSupportedException, and any
			// other section throws ArgumentOutOfRangeException.
			switch (dataMemberSection)
			{
			case DOLExternal.Section.Input:
			case DOLExternal.Section.InOut:
				macroInstruction = this.BlockCallMacroLoader.LoadFcMoveInAndInouts();
				break;
			case DOLExternal.Section.Output:
				throw new NotSupportedException();
			default:
				throw new ArgumentOutOfRangeException("dataMemberSection");
			}
			return this.GetMacroInstructionFor(macroInstruction, parent, GateType.ENO);
		}

		private IMacroInstruction GetMacroInstructionFor(IFCompilerIntrinsicInstruction macro, IInstructionSection parent, GateType gateType)
		{
			// Every macro here is created as a black box of input instruction type: not simulated, so it gets no enable input.
			return this.InstructionFactory.CreateMacroInstruction(parent, macro, gateType, InstructionType.Input, simulationPossible: false);
		}

		private IFCompilerIntrinsicInstruction GetRepresentingMacro()
		{
			if (this.m_CallMacro == null)
			{
				this.m_CallMacro = this.BlockCallMacroLoader.LoadFcStart();
			}
			return this.m_CallMacro;
		}

		private void InsideValueChanged(object sender, EventArgs e)
		{
			// Throws on every change of an inner call parameter, so those values stay as copied in
			// GetCallStart.
			throw new InvalidOperationException("The change of the inside interfaceParameter is not allowed for a call!");
		}
	}
}
