/*
 * Wraps an FLD content exchange so that every net it creates is a UId-repairing net. The
 * constructor captures the ident manager, compile unit, ident info, mapped-UId logger and
 * algorithm kind. GetNewBaseNet passes these same values to each new NetRepairUIdCurrent, so all
 * nets of one decorator repair UIds against the same compile unit and ident data.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current
{
    internal class FLDRepairUIdCurrent : FLDBaseCurrent
    {
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;
        private IMappedUIdLogger m_MappedUIdLogger;
        private RepairUIdsAlgoKind m_Kind;
        private IIdentInfo m_IdentInfo;

        public FLDRepairUIdCurrent(IExchangeFLDContentCurrent fldExchangeToDecorate, IIdentManager identManager, ICompileUnit compileUnit,
            Feedback.Interface.IErrorFeedback errorFeedback, IMappedUIdLogger mappedUIdLogger, SerializationSzenario szenario, RepairUIdsAlgoKind kind
            , IIdentInfo identInfo)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            // The ident manager, compile unit and ident info are required and throw when null. The
            // mapped-UId logger is stored as given and may be null, because nothing here checks
            // it.
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException("compileUnit");
            m_MappedUIdLogger = mappedUIdLogger;
            m_Kind = kind;
            m_IdentInfo = identInfo ?? throw new ArgumentNullException("identInfo");
        }

        protected override Decorator.Base.Current.Impl.NetBaseCurrent GetNewBaseNet()
        {
            // The delegate defers FldExchangeToDecorate.AddNet until the net invokes it. Each net
            // gets its own FactoryRepairUIdCurrent, so its parts, references and wires are built
            // as repair variants.
            return new Implementation.NetRepairUIdCurrent(() => { return FldExchangeToDecorate.AddNet(); }, new FactoryRepairUIdCurrent(), m_IdentManager, m_CompileUnit,
                ErrorFeedback, m_MappedUIdLogger, m_Kind, m_IdentInfo);
        }
    }
}
