/*
 * Supplies the FLD-level decorator for UId repair: each net it builds through GetNewBaseNet is a
 * NetRepairUIdEOM that receives the same ident manager, compile unit, error feedback, UId logger,
 * algorithm kind and ident info this object was constructed with. A new FactoryRepairUIdEOM is
 * passed with each net, so the parts, call parts, instruction parts, references and wires created
 * inside that net are the repair-aware variants. The net's exchange object is handed over as a
 * delegate that calls AddNet on the decorated FLD exchange, so nothing is added to that exchange
 * until the net invokes the delegate.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM
{
    internal class FLDRepairUIdEOM : FLDBaseEOM
    {
        #region private members
        /// <summary>
        /// These five values are passed to every net this object creates and are assigned only in
        /// the constructor.
        /// </summary>
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;
        private IMappedUIdLogger m_MappedUIdLogger;
        private RepairUIdsAlgoKind m_Kind;
        private IIdentInfo m_IdentInfo;
        #endregion

        #region constructor
        /// <summary>
        /// Only identManager, compileUnit and identInfo are checked for null; mappedUIdLogger is
        /// stored as given, and parent, errorFeedback, fldExchangeToDecorate and szenario go to the
        /// base constructor, which runs before these checks.
        /// </summary>
        public FLDRepairUIdEOM(IFLDEOMNet parent, IExchangeFLDContentEOM fldExchangeToDecorate,
                               IIdentManager identManager, ICompileUnit compileUnit, IErrorFeedback errorFeedback,
                               IMappedUIdLogger mappedUIdLogger, SerializationSzenario szenario, RepairUIdsAlgoKind kind, IIdentInfo identInfo)
            : base(parent, errorFeedback, fldExchangeToDecorate, szenario)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }
            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
            m_MappedUIdLogger = mappedUIdLogger;
            m_Kind = kind;
            m_IdentInfo = identInfo;
        }
        #endregion

        #region Override methods
        protected override NetBaseEOM GetNewBaseNet()
        {
            return new Implementation.NetRepairUIdEOM(this,
                                                        () =>
                                                        {
                                                            return FldExchangeToDecorate.AddNet();
                                                        },
                                                        new Implementation.FactoryRepairUIdEOM(),
                                                        m_IdentManager,
                                                        m_CompileUnit,
                                                        ErrorFeedback,
                                                        m_MappedUIdLogger,
                                                        m_Kind,
                                                        m_IdentInfo);
        }
        #endregion
    }
}
