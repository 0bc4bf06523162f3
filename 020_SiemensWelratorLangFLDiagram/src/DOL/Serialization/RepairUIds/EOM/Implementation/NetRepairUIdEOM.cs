/*
 * Net-level decorator that repairs UIds before the base class's UpdateData runs. UpdateData builds
 * a RepairUIdAlgo over the net's integer-UId elements and gives it UpdateUIdConsistent as the
 * callback for each renumbering; only when TryRepairUIds succeeds does base.UpdateData run. The
 * callback updates the element itself and, for parts and references, every wire of the net with
 * the same old and new UId. The ident manager, compile unit and ident info are exposed for the
 * part decorators, which read them to update idents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.Implementation
{
    internal class NetRepairUIdEOM : NetBaseEOM
    {
        #region constructor
        /// <summary>
        /// identManager, compileUnit and identInfo must be non-null; mappedUIdLogger and kind are
        /// only passed on to RepairUIdAlgo in UpdateData.
        /// </summary>
        public NetRepairUIdEOM(FLDBaseEOM parent, Func<IExchangeNetEOM> createExchangeToDecorateForFLD, FactoryEOM factory,
                               IIdentManager identManager, ICompileUnit compileUnit, IErrorFeedback errorFeedback, IMappedUIdLogger mappedUIdLogger,
                               RepairUIdsAlgoKind kind, IIdentInfo identInfo) : base(parent, createExchangeToDecorateForFLD, errorFeedback, factory)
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
            this.IdentInfo = identInfo;
        }
        #endregion

        #region private members
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;
        private IMappedUIdLogger m_MappedUIdLogger;
        private RepairUIdsAlgoKind m_Kind;
        #endregion

        #region properties
        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        public ICompileUnit CompileUnit
        {
            get
            {
                return m_CompileUnit;
            }
        }

        public IIdentInfo IdentInfo { get; private set; }
        #endregion

        #region methods
        public IEnumerable<IIntegerUIdElementAlgo> GetIntegerUIdElementsSorted()
        {
            // Cast throws InvalidCastException on the first element not implementing
            // IIntegerUIdElementAlgo; the order is the one GetIntegerUIdElements yields.
            return this.GetIntegerUIdElements().Cast<IIntegerUIdElementAlgo>();
        }
        #endregion

        #region overriden methods
        protected override bool UpdateData()
        {
            bool returnValue = true;
            //1. Find non matching UIds -> create new UIds
            //2. Update all entries in WireDatas
            RepairUIdAlgo algo = new RepairUIdAlgo(GetIntegerUIdElementsSorted(), ErrorFeedback, m_MappedUIdLogger,
                                                   (oldUId, newUId, elementToUpdateUId) => { return this.UpdateUIdConsistent(oldUId, newUId, elementToUpdateUId); }, m_Kind);
            returnValue &= algo.TryRepairUIds();
            // The && short-circuits, so a failed repair skips base.UpdateData and returns false.
            return returnValue && base.UpdateData();
        }

        private bool UpdateUIdConsistent(int oldUId, int newUId, IIntegerUIdElementAlgo elementToUpdateUId)
        {
            bool returnValue = true;
            // Connection data objects are not renumbered here; the cast below throws if any other
            // element does not implement IUpdateUIdAlgo.
            if (!(elementToUpdateUId is ConnectionToReferenceDataCurrent) && !(elementToUpdateUId is ConnectionToPartDataCurrent))
            {
                returnValue &= ((IUpdateUIdAlgo) elementToUpdateUId).UpdateUId(oldUId, newUId);
            }
            // A part or reference UId change is pushed to every wire; each wire's result is ANDed
            // in without short-circuit, so one failing wire makes the whole update false while the
            // remaining wires are still updated.
            if (elementToUpdateUId is PartBaseEOM || elementToUpdateUId is ReferenceBaseEOM)
            {
                foreach (WireBaseEOM wireBase in this.Wires)
                {
                    returnValue &= ((IUpdateUIdAlgo) wireBase).UpdateUId(oldUId, newUId);
                }
            }
            return returnValue;
        }
        #endregion
    }
}
