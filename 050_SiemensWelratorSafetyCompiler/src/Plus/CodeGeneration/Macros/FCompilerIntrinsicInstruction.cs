/*
 * Stores the data for one compiled intrinsic instruction, taken from its constructor arguments:
 * block interface, functional signature, version GUID, compiled macro, propagations and parameter
 * wiring restrictions. The constructor rejects null for the display name, macro information and
 * block interface, and computes Flags once from the macro information. Name returns DisplayName
 * and FCpu reads through to CompilerMacroInformation, so neither holds state of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
	[DebuggerDisplay("FCompilerIntrinsicInstruction {Name} {CompilerMacroInformation}")]
	internal class FCompilerIntrinsicInstruction : IFCompilerIntrinsicInstruction
	{
		public FCompilerIntrinsicInstruction(
			string displayName,
			ICompilerMacroInformation compilerMacroInformation,
			IContainedMembersBase<IInterfaceMember> blockInterface,
			int functionalSignature,
			Guid blockVersionGuid,
			ICompiledMacro compiledMacro,
			IEnumerable<ICompilerMacroPropagation> propagations,
			Dictionary<string, WiringRestrictionsEnum> parameterWiringRestrictions)
		{
			// Only these three arguments are checked; compiledMacro, propagations and
			// parameterWiringRestrictions are stored as given, null included.
			if (displayName == null)
			{
				throw new ArgumentNullException("displayName");
			}
			if (compilerMacroInformation == null)
			{
				throw new ArgumentNullException("compilerMacroInformation");
			}
			if (blockInterface == null)
			{
				throw new ArgumentNullException("blockInterface");
			}

			DisplayName = displayName;
			CompilerMacroInformation = compilerMacroInformation;
			Interface = blockInterface;
			FunctionalSignature = functionalSignature;
			BlockVersionGuid = blockVersionGuid;
			CompiledMacro = compiledMacro;
			Propagations = propagations;
			ParameterWiringRestrictions = parameterWiringRestrictions;
			// Flags is fixed here because both helper properties read CompilerMacroInformation,
			// which cannot change afterwards; for example an OpJump macro whose information has a
			// gate type gets LogicBoxAttributeDirectional | LogicBoxAttributeGate.
			Flags = MacroFlags.None | PropagationFlag | GateFlag;
		}

		private MacroFlags GateFlag
		{
			get
			{
				// Adds the gate attribute only when the macro information reports a gate type;
				// otherwise contributes nothing to the combined flags.
				return CompilerMacroInformation.HasGateType ? MacroFlags.LogicBoxAttributeGate : MacroFlags.None;
			}
		}

		private MacroFlags PropagationFlag
		{
			get
			{
				// Adds the directional attribute only for the lookup ids in
				// s_PropagationLookupIds.
				return s_PropagationLookupIds.Contains(CompilerMacroInformation.LookupId) ? MacroFlags.LogicBoxAttributeDirectional : MacroFlags.None;
			}
		}

		public Guid BlockVersionGuid { get; }
		public int FunctionalSignature { get; }

		public string DisplayName { get; }

		public string Name
		{
			get
			{
				return DisplayName;
			}
		}

		public IContainedMembersBase<IInterfaceMember> Interface { get; }

		public IFCpu FCpu
		{
			get
			{
				return CompilerMacroInformation.FCpu;
			}
		}

		public ICompilerMacroInformation CompilerMacroInformation { get; }
		public ICompiledMacro CompiledMacro { get; }
		public IEnumerable<ICompilerMacroPropagation> Propagations { get; }
		public Dictionary<string, WiringRestrictionsEnum> ParameterWiringRestrictions { get; }

		public MacroFlags Flags { get; }

		/// <summary>
		/// The four lookup ids whose instructions receive LogicBoxAttributeDirectional; any other
		/// id leaves that flag unset.
		/// </summary>
		private static readonly HashSet<MacroLookupIds> s_PropagationLookupIds = new HashSet<MacroLookupIds>()
		{
			MacroLookupIds.OpTempAssignment,
			MacroLookupIds.OpCondJump,
			MacroLookupIds.OpJump,
			MacroLookupIds.OpStore,
		};
	}
}
