/*
 * Decorates one V12 net and repairs the call-box usage of its call parts when its data is updated.
 * UpdateData filters the net's parts down to those implementing ICallPartRepairCallBoxUsageAlgo
 * and hands them to a NetRepairCallBoxUsageAlgo built on the net's ident manager. The ident
 * manager and compile unit are required at construction and exposed read-only.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.Algorithm.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.Algorithm.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12.Impl
{
    internal class NetRepairCallBoxUsageV12 : NetBaseV12
    {
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;

        /// <summary>
        /// Exchange Net for decorate.
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD">Delegate to create Net.</param>
        /// <param name="factory">Containing decorator objects.</param>
        /// <param name="identManager">Ident manager.</param>
        /// <param name="compileUnit">Compile unit.</param>
        /// <param name="errorFeedback">To write errors.</param>
        public NetRepairCallBoxUsageV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD,
                                   FactoryV12 factory,
                                   IIdentManager identManager,
                                   ICompileUnit compileUnit,
                                   IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
        }

        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        /// <summary>
        /// Stored and exposed for callers; UpdateData does not read it.
        /// </summary>
        public ICompileUnit CompileUnit
        {
            get
            {
                return m_CompileUnit;
            }
        }

        /// <summary>
        /// Lazy filter: Parts is walked only when the algorithm iterates, which happens inside its
        /// read-only registration. Parts of other decorator types are skipped.
        /// </summary>
        private IEnumerable<ICallPartRepairCallBoxUsageAlgo> GetCallParts()
        {
            foreach (PartBaseV12 part in Parts)
            {
                if (part is ICallPartRepairCallBoxUsageAlgo)
                {
                    yield return (ICallPartRepairCallBoxUsageAlgo)part;
                }
            }
        }

        protected override bool UpdateData()
        {
            bool success = true;

            // handle call box usage
            if (Parts != null
                && Parts.Count > 0)
            {
                // A null or empty part list skips the algorithm and reports success. A fresh
                // algorithm object is created on each update and holds only the ident manager.
                NetRepairCallBoxUsageAlgo netAlgo = new NetRepairCallBoxUsageAlgo(IdentManager);
                // The &= keeps success false once any combined result is false; here it joins only
                // the algorithm's result.
                success &= netAlgo.Update(GetCallParts());
            }

            return success;
        }
    }
}
