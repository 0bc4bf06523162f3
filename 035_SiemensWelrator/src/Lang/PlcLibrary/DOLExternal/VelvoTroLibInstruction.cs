using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Meta;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
	/// <summary>
	/// Interface for instruction element of Plc library.
	/// </summary>
	[PublicUse]
	public interface VelvoTroLibInstruction : VelvoTroLibElement, VelvoTroLibraryInfo, IServiceProvider
	{
		/// <summary>
		/// Get the parameter description of the instruction.
		/// </summary>
		new PlcLibInstructionParam[] GenericInterface { get; }

		/// <summary>
		/// Implementation details for
		/// </summary>
		IDictionary<string, IImplementationDetails> Implementations { get; }

		/// <summary>
		/// Returns the type of compiler that is required for PLCi, e.g. "IecCompiler"
		/// </summary>
		string TypeOfCompiler { get; }

		/// <summary>
		/// Select concrete implementation by its concrete implementation details object
		/// </summary>
		/// <param name="concreteImplementation">Element out the <see cref="Implementations"/> list</param>
		void SelectImplementation(IImplementationDetails concreteImplementation);

		/// <summary>
		/// Make a user copy of the library element.
		/// </summary>
		/// <param name="concreteImplementation">1 out of <see cref="Implementations"/></param>
		/// <returns>The concrete copy of the library element</returns>
		IIECPLObject CopyToPlc(IImplementationDetails concreteImplementation);

		/// <summary>
		/// Returns true, if the instruction contains an related instruction execution which is the executable representation of the generic instruction (like IecInstructionExecutionFunction)
		/// </summary>
		bool HasInstructionProxy { get; }

		/// <summary>
		/// True if the instruction is an instruction based on a concrete_sequence.
		/// </summary>
		bool IsConcreteSequence { get; }
		
		/// <summary>
		/// Get if the instruction a safety instruction or not
		/// </summary>
		bool IsSafetyInstruction { get; }

		/// <summary>
		/// Returns Tooltip
		/// </summary>
		MultiLanguageString ToolTip { get; }

		/// <summary>
		/// Returns localized display name of library part
		/// </summary>
		string LibraryPartDisplayName { get; }

	}
}
