/*
 * Bundles the services and settings a to-EOM step draws on into one read-only contract, from error
 * feedback, ident manager and compile unit to the gate library, ident data factory, target type
 * and scenario. Gate questions are passed as delegates keyed by the gate's EOM name, so the
 * supplier decides how a name is resolved to a gate or an answer.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface
{
	internal interface IDependencyToEOM
	{
		IErrorFeedback ErrorFeedback { get; }
		IIdentManager IdentManager { get; }
		ICompileUnit CompileUnit { get; }
		IOperandTypeStringConverter OperandTypeStringConverter { get; }
		SerializationSzenario Szenario { get; }
		IFLDGateLib GateLib { get; }
		IFactoryForIdentDataEOM IdentDataFactory { get; }
		Func<String, bool> IsDisabledENOSupportedByGateAndTarget { get; }
		Func<String, bool> GateHasEnEnoConnections { get; }
		Func<String, IFLDGate> GetGateFromEOMName { get; }
		/// <summary>
		/// A factory delegate rather than an instance, so the automode check is fetched on each
		/// call; whether each call returns the same object depends on the supplier.
		/// </summary>
		Func<IGateSupportsAutomode> GetGateSupportsAutomodeCache { get; }
		IFLDEOMNet Parent { get; }
		TargetType TargetType { get; }
		IIdentInfo IdentInfo { get; }
	}
}
