using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Dep
{
	/// <summary>
	/// The context that is passed to the conversion of exchanged parts into compilable IFLDPart
	/// objects.
	/// </summary>
	internal interface IDependencyFromEOM
	{
		/// <summary>Error Feedback make possible to log errors in IFLDNet-Created source files such as FldNetFromEOM.cs</summary>
		IErrorFeedback ErrorFeedback{ get; }

		/// <summary>
		/// Reference of the callee IFLDEOMNet,
		/// may be used to fetch infos about the parent such as the BlockLanguage
		/// </summary>
		IFLDEOMNet Parent{ get; }

		/// <summary>A factory of identifiers,
		/// usually it is the identifier manager of the block that instanciate the IFLDPart-implementation with the EOM
		/// </summary>
		IIdentManager IdentManager{ get; }

		/// <summary>
		/// Referenced compileUnit,
		/// If there is some not null, conversion algorithms that guarantee that the IFLDPart-implementation will be compilable will ensure a copy of that compile unit.
		/// </summary>
		ICompileUnit CompileUnit { get; }

		/// <summary>
		/// The reference id of the compile unit.
		/// </summary>
		int CompileUnitRefId{ get; }

		/// <summary>
		/// The gate lib could be given, if it is not given, the corresponding gate lib components will be still usable, due to the wrappers 
		/// that will be initialized on the fly by the gate lib.
		/// </summary>
		IFLDGateLib GateLib{ get; }

		/// <summary>
		/// Supplies a cache that says whether a gate supports automode.
		/// </summary>
		Func<IGateSupportsAutomode> GetGateSupportsAutomodeCache{ get; }

		/// <summary>
		/// The serialization scenario under which the conversion runs.
		/// </summary>
		SerializationSzenario Szenario{ get; }

		/// <summary>
		/// Finds the gate with the given exchange name.
		/// </summary>
		Func<string,IFLDGate> GetGateFromEOMName{ get; }

		/// <summary>
		/// Tells for a gate name whether EN and ENO are connected.
		/// </summary>
		Func<string, bool> OpennessGateHasEnEnoConnections { get; }

		/// <summary>
		/// The target the converted parts are built for.
		/// </summary>
		TargetType TargetType { get; }

		/// <summary>
		/// Factories for idents and ident data.
		/// </summary>
		IFactoryForIdentsEOM IdentFactory { get; }

		IFactoryForIdentDataEOM IdentDataFactory { get; }

		/// <summary>
		/// Converts an operand string to its software type.
		/// </summary>
		OperandStringToOperandSoftwareTypeEOM OperandTypeConverter { get; }

		/// <summary>
		/// Logs UIds that were remapped while repairing.
		/// </summary>
		IMappedUIdLogger MappedUIdLogger { get; }

		/// <summary>
		/// Selects the UId repair algorithm.
		/// </summary>
		RepairUIdsAlgoKind Kind { get; }
		
		/// <summary>
		/// True when the block is failsafe.
		/// </summary>
		bool IsFailsafeBlock { get; }

		/// <summary>
		/// The ident information used while converting.
		/// </summary>
		IIdentInfo IdentInfo { get; }
	}
}
