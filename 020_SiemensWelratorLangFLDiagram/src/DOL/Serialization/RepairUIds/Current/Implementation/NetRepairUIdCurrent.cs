/*
 * Net decorator that repairs the UIds of its elements before the base data update runs. UpdateData
 * runs RepairUIdAlgo over the net's UId elements and passes UpdateUIdConsistent as the callback.
 * That callback renames one element and then asks every wire of the net to follow, so wire ends
 * keep matching. The ident manager, compile unit and ident info are exposed so that the part
 * decorators built by this net's factory can update ident cross-references.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Current.Implementation
{
    internal class NetRepairUIdCurrent : NetBaseCurrent
    {
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;
        private IMappedUIdLogger m_MappedUIdLogger;
        private RepairUIdsAlgoKind m_Kind;

        public NetRepairUIdCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
            FactoryCurrent factory, IIdentManager identManager, ICompileUnit compileUnit, IErrorFeedback errorFeedback, IMappedUIdLogger mappedUIdLogger, RepairUIdsAlgoKind kind
            , IIdentInfo identInfo)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException("compileUnit");
            m_MappedUIdLogger = mappedUIdLogger;
            m_Kind = kind;
            IdentInfo = identInfo ?? throw new ArgumentNullException("identInfo");
        }

        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        public ICompileUnit CompileUnit
        {
            get { return m_CompileUnit; }
        }

        /// <summary>
        /// Set only in the constructor, where null is rejected.
        /// </summary>
        public IIdentInfo IdentInfo { get; private set; }

        protected override bool UpdateData()
        {
            bool ok = true;

            RepairUIdAlgo repairUIdAlgoPartsRefs = new RepairUIdAlgo(GetIntegerUIdElements().Cast<IIntegerUIdElementAlgo>(),
                ErrorFeedback, m_MappedUIdLogger, UpdateUIdConsistent, m_Kind);
            ok &= repairUIdAlgoPartsRefs.TryRepairUIds();

            // The && short-circuits: when the repair fails, base.UpdateData is not called and
            // false is returned.
            return ok && base.UpdateData();
        }

        private bool UpdateUIdConsistent(int oldUId, int newUId, IIntegerUIdElementAlgo elementWithoutUId)
        {
            bool ok = true;
            // Connection data objects are not renamed on their own here, because their UIds change
            // through the wires below. Any other element must implement IUpdateUIdAlgo, or the
            // cast throws.
            if (!(elementWithoutUId is DataContainer.Current.Connection.ConnectionToReferenceDataCurrent)
                && !(elementWithoutUId is DataContainer.Current.Connection.ConnectionToPartDataCurrent))
            {
                ok &= ((IUpdateUIdAlgo)elementWithoutUId).UpdateUId(oldUId, newUId);
            }

            // Renaming a part or reference asks every wire of the net to replace oldUId, so
            // connections that pointed at it follow. For example, part 5→12 turns each wire end
            // naming 5 into 12.
            if (elementWithoutUId is PartBaseCurrent || elementWithoutUId is ReferenceBaseCurrent)
            {
                foreach (WireBaseCurrent wire in Wires)
                {
                    ok &= ((IUpdateUIdAlgo)wire).UpdateUId(oldUId, newUId);
                }
            }
            return ok;
        }
    }
}
