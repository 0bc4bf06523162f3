/*
 * A V12 net that, when its data is updated, runs the pin-number-to-pin-name algorithm over its
 * call parts and wires and then the base update. It relies on its factory to create those elements
 * as the CREF-specific types.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12.Impl
{
    internal class NetCREFPinNumberToPinNameV12 : NetBaseV12
    {
        private IIdentManager m_IdentManager;
        #region constructor
        public NetCREFPinNumberToPinNameV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD, FactoryV12 factory, IIdentManager identManager, IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null)
                throw new ArgumentNullException("identManager");
            m_IdentManager = identManager;
        }
        #endregion
        public IIdentManager IdentManager { get { return m_IdentManager; } }
        /// <summary>
        /// The non-short-circuit &amp; makes base.UpdateData run even when the algorithm returns
        /// false; the algorithm runs first, and the result is true only when both succeed.
        /// </summary>
        protected override bool UpdateData()
        {
            return (new CREFPinNumberToPinNameAlgo(this.IdentManager, ErrorFeedback).Update(GetAllCREFs(), GetAllWires()) & base.UpdateData());
        }

        /// <summary>
        /// Yields only parts that are CallPartCREFPinNumberToPinNameV12; parts of any other type
        /// are skipped.
        /// </summary>
        private IEnumerable<CallPartCREFPinNumberToPinNameV12> GetAllCREFs()
        {
            foreach (PartBaseV12 part in Parts)
            {
                if (part is CallPartCREFPinNumberToPinNameV12)
                    yield return (CallPartCREFPinNumberToPinNameV12)part;
            }
        }

        /// <summary>
        /// Casts each wire without a type check, so a wire not created as
        /// WireCREFPinNumberToPinNameV12 throws InvalidCastException when the sequence is
        /// enumerated.
        /// </summary>
        private IEnumerable<WireCREFPinNumberToPinNameV12> GetAllWires()
        {
            foreach (WireBaseV12 wire in Wires)
            {
                yield return (WireCREFPinNumberToPinNameV12)wire;
            }
        }
    }
}
