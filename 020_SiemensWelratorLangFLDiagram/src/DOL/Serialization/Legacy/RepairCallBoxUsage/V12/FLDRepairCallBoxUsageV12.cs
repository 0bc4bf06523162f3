/*
 * Decorates V12 FLD content for call-box usage repair. Each net decorator it creates is a
 * NetRepairCallBoxUsageV12, whose factory turns call parts and references into decorators the
 * repair algorithm can read and write. The ident manager and compile unit must both be non-null;
 * they are stored once and passed to every net decorator along with the inherited error feedback.
 * Net exchange data is created lazily through a delegate that calls AddNet on the decorated
 * content.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12
{
    internal class FLDRepairCallBoxUsageV12 : FLDBaseV12
    {
        private   IIdentManager  m_IdentManager;
        /// <summary>
        /// Not read here; only forwarded to each net decorator, which requires it to be non-null as
        /// well.
        /// </summary>
        private ICompileUnit m_CompileUnit;

        /// <summary>
        /// FLD data handling repair call box usage.
        /// </summary>
        /// <param name="fldExchangeToDecorate">FLD data to decorate.</param>
        /// <param name="identManager">Ident manager.</param>
        /// <param name="compileUnit">Compile unit.</param>
        /// <param name="errorFeedback">To collect error information in.</param>
        public FLDRepairCallBoxUsageV12(IExchangeFLDContentV12 fldExchangeToDecorate,
                                   IIdentManager identManager,
                                   ICompileUnit compileUnit,
                                   IErrorFeedback errorFeedback)
                : base(errorFeedback, fldExchangeToDecorate)
        {
            // Error feedback comes last in this parameter list but is passed first to the base
            // constructor, which has already run when these checks throw.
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

        /// <summary>
        /// Each call creates a new factory and a new net decorator; the delegate postpones AddNet
        /// until the net decorator invokes it.
        /// </summary>
        protected override NetBaseV12 GetNewBaseNet()
        {
            return new NetRepairCallBoxUsageV12(delegate { return FldExchangeToDecorate.AddNet(); },
                                            new FactoryRepairCallBoxUsageV12(),
                                            m_IdentManager,
                                            m_CompileUnit,
                                            ErrorFeedback);
        }
    }
}
