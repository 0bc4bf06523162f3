using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.LREFToPart.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.V12;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12
{
    /// <summary>
    /// Represents a to V12 serializer implementation for FLD
    /// </summary>
    /// <remarks>
    /// It creates all neccessary base object components: Nets, Parts, Wiring on request when the user
    /// calls AddNet, AddPart or AddWire on this object.
    /// </remarks>
    internal class FLDToV12 : BaseToV12, IExchangeFLDContentV14
    {
        /// <summary>
        /// The exchangeFLDContext
        /// </summary>
        private IExchangeFLDContentV12 m_ExchangeFLDContext;

        /// <summary>
        /// The net
        /// </summary>
        private NetToV12 m_Net;

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDToV12"/> class.
        /// </summary>
        /// <param name="exchangeFLDContext">The exchange FLD context.</param>
        /// <param name="dependency">The dependency.</param>
        /// <exception cref="System.ArgumentNullException">
        /// exchangeFLDContext
        /// </exception>
        protected FLDToV12(IExchangeFLDContentV12 exchangeFLDContext, IDependencyV12 dependency)
             : base(dependency)
        {
            if (exchangeFLDContext == null)
            {
                throw new ArgumentNullException("exchangeFLDContext");
            }

            m_ExchangeFLDContext = exchangeFLDContext;
        }

        public static IExchangeFLDContentV14 Create(IExchangeFLDContentV12 exchangeFLDContextV12, IDependencyV12 dependency)
        {
            // A null dependency is tolerated while the chain is built; the FLDToV12 constructor
            // then rejects it.
            IIdentManager identManager = dependency == null ? null : dependency.IdentManager;
            IErrorFeedback errorFeedback = dependency == null ? null : dependency.ErrorFeedback;
            ICompileUnit compileUnit = dependency == null ? null : dependency.CompileUnit;
            // Each decorator wraps the one before it, so FLDRepairLayerV12 is outermost and
            // receives the data first.
            exchangeFLDContextV12 = new FLDCREFPinNameToPinNumberV12(errorFeedback, exchangeFLDContextV12, identManager);
            exchangeFLDContextV12 = new FLDCopyTempValuesFromIInstToPartV12(errorFeedback, exchangeFLDContextV12, identManager, compileUnit, dependency == null ? null : dependency.OperandTypeStringConverter);
            // Without a compile unit, 0 is passed as the ref id.
            exchangeFLDContextV12 = new FLDGetBlockNameLREFToPartV12(errorFeedback, exchangeFLDContextV12, identManager, compileUnit != null ? compileUnit.RefID : 0);
            exchangeFLDContextV12 = new FLDRepairCallBoxUsageV12(exchangeFLDContextV12, identManager, dependency == null ? null : dependency.CompileUnit, errorFeedback);
            exchangeFLDContextV12 = new FLDRepairLayerV12(errorFeedback, exchangeFLDContextV12);
            return new FLDToV12(exchangeFLDContextV12, dependency);
        }

        /// <summary>
        /// Adds a new net.
        /// </summary>
        /// <returns>
        /// The new net instance
        /// </returns>
        public IExchangeNetV14 AddNet()
        {      
            // Only the most recent net is kept, so Done flushes only the net created last.
            m_Net = new NetToV12(m_ExchangeFLDContext.AddNet(), Dependency);
            return m_Net;
        }

        /// <summary>
        /// Signals that the serialization process is done.
        /// </summary>
        /// <returns>False in case of error. True otherwise.</returns>
        /// <remarks>AddNet(), AddPart() and AddWire() must not be called afterwards.</remarks>
        public bool Done()
        {
            bool result = true;

            // If AddNet was never called, Done returns true and does not call Done on the
            // decorated content.
            if (m_Net != null)
            {
                result &= ((IUpdateAndFlushData)m_Net).UpdateAndFlushData();
                // The decorated content's Done still runs when the flush failed.
                result &= result & m_ExchangeFLDContext.Done();
            }

            return result;
        }
    }
}
