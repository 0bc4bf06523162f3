/*
 * Bundles the services a V12 conversion needs: an ident manager, a gate library, a compile unit
 * and an operand-type string converter, plus an error-feedback factory handled by BaseDependency.
 * Each of the four services is checked for null in the constructor and exposed through a
 * getter-only property. An instance therefore holds the same services for its whole life.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency
{
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

using SerializationBase = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Serialization = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;


internal class DependencyToV12 : SerializationBase.BaseDependency, IDependencyV12
{
    private IIdentManager m_IdentManager;
    private IFLDGateLib m_GateLib;
    private ICompileUnit m_CompileUnit;
    private IOperandTypeStringConverter m_OperandTypeStringConverter;

    /// <summary>
    /// Each null service throws ArgumentNullException naming that parameter, checked in the order
    /// identManager, gateLib, compileUnit, operandTypeStringConverter, so only the first missing
    /// one is reported. errorFeedbackProvider is passed to the base constructor first and is not
    /// checked here.
    /// </summary>
    public DependencyToV12(IIdentManager identManager, IFLDGateLib gateLib, Func<IErrorFeedback> errorFeedbackProvider, ICompileUnit compileUnit, IOperandTypeStringConverter operandTypeStringConverter) : base(errorFeedbackProvider)
    {
        if (identManager is null)
        {
            throw new ArgumentNullException("identManager");
        }

        if (gateLib is null)
        {
            throw new ArgumentNullException("gateLib");
        }

        if (compileUnit is null)
        {
            throw new ArgumentNullException("compileUnit");
        }

        if (operandTypeStringConverter is null)
        {
            throw new ArgumentNullException("operandTypeStringConverter");
        }

        this.m_IdentManager = identManager;
        this.m_GateLib = gateLib;
        this.m_CompileUnit = compileUnit;
        this.m_OperandTypeStringConverter = operandTypeStringConverter;
    }

    public IIdentManager IdentManager
    {
        get
        {
            return this.m_IdentManager;
        }
    }

    public IFLDGateLib GateLib
    {
        get
        {
            return this.m_GateLib;
        }
    }

    public ICompileUnit CompileUnit
    {
        get
        {
            return this.m_CompileUnit;
        }
    }

    public IOperandTypeStringConverter OperandTypeStringConverter
    {
        get
        {
            return this.m_OperandTypeStringConverter;
        }
    }

}

}
