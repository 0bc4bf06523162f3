/*
 * Net for the pin-number-to-pin-name serializer that runs CREFPinNumberToPinNameAlgo whenever its
 * data is updated. UpdateData builds a new algorithm with the ident manager and error feedback,
 * and feeds it the net's CREF call parts and wires through two lazy iterators. It then runs the
 * base update.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current.Impl
{
    internal
    class NetCREFPinNumberToPinNameCurrent : NetBaseCurrent
    {
        IIdentManager m_IdentManager;

        public
        NetCREFPinNumberToPinNameCurrent(
            Func<IExchangeNetCurrent> createExchangeToDecorateForFLD
        , FactoryCurrent factory
        , IIdentManager identManager
        , IErrorFeedback errorFeedback) : base(
            createExchangeToDecorateForFLD
        , errorFeedback
        , factory)
        {

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IdentManager = identManager;

        }

        public IIdentManager IdentManager { get { return m_IdentManager; } }

        protected override
        bool UpdateData()
        {
            // The non-short-circuit & makes base.UpdateData run even after the algorithm reports
            // false. The result is true only when both are true, so false from Update and true
            // from the base gives false.
            return new CREFPinNumberToPinNameAlgo(
                IdentManager, ErrorFeedback)
                    .Update(GetAllCREFs(), GetAllWires()) & base.UpdateData();
        }

        private
        IEnumerable<CallPartCREFPinNumberToPinNameCurrent> GetAllCREFs()
        {
            // Lazy filter: parts of any other type are skipped, and Parts is read only while
            // Update enumerates the sequence.
            foreach (PartBaseCurrent part in this.Parts)
            {
                if (part is CallPartCREFPinNumberToPinNameCurrent)
                {
                    yield return (CallPartCREFPinNumberToPinNameCurrent)part;
                }
            }
        }

        private
        IEnumerable<WireCREFPinNumberToPinNameCurrent> GetAllWires()
        {
            foreach (WireBaseCurrent wire in this.Wires)
            {
                yield return (WireCREFPinNumberToPinNameCurrent)wire;
            }
        }
    }
}
