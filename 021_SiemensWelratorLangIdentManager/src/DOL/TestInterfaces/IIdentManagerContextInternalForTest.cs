/*
 * Extends the internal ident manager context interface with one extra read-only member exposing a
 * unit service. Code holding only an IIdentManagerContextInternal reference cannot see that
 * member; it needs a reference typed as this interface. Any implementation must also implement
 * every member of IIdentManagerContextInternal.
 */
using Siemens.Automation.Basics.Instrumentation;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Constant;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Namespace.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.NamedValue;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.NamedValueType;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.NamedValueType.Service.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Instruction.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Constant;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Datablock;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.GlobalConstant;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.UDT;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Unit;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.SymbolPool.DOL.DependencyAbstraction;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.SymbolServerAccess.DOLInternal.SymbolServer;
using Siemens.Welrator.Lang.VersionManagement.DOLExternal;
using Siemens.Welrator.Lang.Workbench.CheckAdapt;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.ILAndPLCodeParsing;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces
{
    /// <summary>
    /// A direct cast from IIdentManagerContextInternal to this interface throws
    /// InvalidCastException for objects whose class does not implement it, whereas the as operator
    /// yields null and an is check yields false.
    /// </summary>
    internal interface IIdentManagerContextInternalForTest : IIdentManagerContextInternal
    {
        /// <summary>
        /// Read-only property of type IImUnitService; the interface declares no setter.
        /// </summary>
        IImUnitService UnitServiceField { get; }

    }
}
