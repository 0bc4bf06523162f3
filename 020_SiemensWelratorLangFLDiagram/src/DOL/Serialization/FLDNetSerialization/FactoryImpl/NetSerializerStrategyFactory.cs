/*
 * Makes serializer strategy objects from five collaborators that the constructor checks for null.
 * Each call to either Get method builds a new strategy, current or legacy, and passes it the same
 * collaborator references. NetSerializerFactory builds one of these per serializer it returns and
 * hands its Get method to NetSerializer as the strategy delegate.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.FLDNetSerialization;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.FactoryImpl
{
    internal class NetSerializerStrategyFactory
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IWorkingContext m_WorkingContext;
        private readonly ICompileUnit m_CompileUnit;
        private readonly IFLDGateLib m_GateLib;
        private readonly IOperandTypeStringConverter m_OperandTypeStringConverter;

        /// <summary>
        /// Any null argument throws ArgumentNullException before a field is set, so both Get
        /// methods can pass the fields on without checks.
        /// </summary>
        public NetSerializerStrategyFactory(IIdentManager identManager, IWorkingContext workingContext, ICompileUnit compileUnit, IFLDGateLib gateLib, IOperandTypeStringConverter operandTypeStringConverter)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }
            if (gateLib == null)
            {
                throw new ArgumentNullException(nameof(gateLib));
            }
            if (operandTypeStringConverter == null)
            {
                throw new ArgumentNullException(nameof(operandTypeStringConverter));
            }

            // Fields are readonly, so every strategy made by one instance shares the same
            // collaborators.
            m_IdentManager = identManager;
            m_WorkingContext = workingContext;
            m_CompileUnit = compileUnit;
            m_GateLib = gateLib;
            m_OperandTypeStringConverter = operandTypeStringConverter;
        }

        // NetSerializerForExchangeInterface
        public INetSerializerStrategy GetNewNetSerializerStrategy() 
            => new NetSerializerForExchangeInterface(m_IdentManager, m_WorkingContext, m_CompileUnit, m_GateLib, m_OperandTypeStringConverter);

        // LegacyNetSerializerForExchangeInterface
        public INetSerializerStrategy GetNewLegacyNetSerializerStrategy() 
            => new LegacyNetSerializerForExchangeInterface(m_IdentManager, m_WorkingContext, m_CompileUnit, m_GateLib, m_OperandTypeStringConverter);
    }
}
