/*
 * Moves wires onto the layer of the element at their first connection, or in some cases their
 * second, and reports a net error when any wire had to be moved. The check reads the IFLDNet given
 * to the constructor, not the exchanged data. It runs either before the base update or after the
 * base forward-done step, as chosen by CheckPosition. Nets are created with the plain base net and
 * factory, so this decorator adds no per-element behaviour.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckLayerOfWires.Current
{
    /// <summary>
    /// Checks that every wire lies on the layer of the element it is connected to and corrects it otherwise.
    /// </summary>
    internal class FLDCheckLayerOfWires : FLDBaseCurrent
    {
        private IFLDNet m_Net;
        /// <summary>
        /// Only BeforeUpdate and AfterDone trigger the check; any other value leaves it switched
        /// off.
        /// </summary>
        private CheckPosition m_CheckPosition;

        public FLDCheckLayerOfWires(
            CheckPosition checkPosition,
            IFLDNet net,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            IErrorFeedback errorFeedback,
            SerializationSzenario szenario)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            if (net == null) throw new System.ArgumentNullException("net");

            m_Net = net;
            m_CheckPosition = checkPosition;
        }

        #region BASECLASS-IMPL
        protected override NetBaseCurrent GetNewBaseNet()
        {
            return new NetBaseCurrent(
                () => this.FldExchangeToDecorate.AddNet(),
                this.ErrorFeedback,
                new FactoryCurrent());
        }

        protected override bool UpdateData()
        {
            bool result = true;

            if (m_CheckPosition == CheckPosition.BeforeUpdate)
            {
                // &= does not short-circuit, so base.UpdateData runs even after a failed check,
                // and the result is false if either step failed.
                result &= this.CheckLayerOfWires();
            }

            result &= base.UpdateData();

            return result;
        }

        protected override bool ForwardDone()
        {
            // Here the base step runs first, so the check sees the net after forwarding is done.
            bool result = base.ForwardDone();

            if (m_CheckPosition == CheckPosition.AfterDone)
            {
                result &= this.CheckLayerOfWires();
            }

            return result;
        }
        #endregion // BASECLASS-IMPL

        /// <summary>
        /// Moves wires onto the layer of their connected elements.
        /// </summary>
        /// <returns>False if any wire had to be moved.</returns>
        private bool CheckLayerOfWires()
        {
            bool layerCorrected = false;

            foreach (IFLDWire wire in m_Net.Wires.Values)
            {
                // Wires with no connections are skipped; only the first two connections are ever
                // inspected, whatever the count.
                if (wire.AccessHelper.ConnectionCount <= 0)
                    continue;

                IFLDReference startReference = wire.Connections[0] as IFLDReference;
                IFLDPartConnection startPartConnection = wire.Connections[0] as IFLDPartConnection;
                IFLDPart startPart = startPartConnection == null ? null : startPartConnection.Part;

                // Case 1, a wire whose first connection is a reference on another layer: the wire
                // takes the reference's layer if it has only one connection, or if its second
                // connection is a pin of a non-null part other than that part's operand pin. An
                // end on the operand pin, or an end that is not a part connection, leaves the wire
                // unchanged.
                if (startReference != null && startReference.Layer.ElementLayer != wire.Layer.ElementLayer)
                {
                    if (wire.AccessHelper.ConnectionCount >= 2)
                    {
                        IFLDPartConnection endPartConnection = wire.Connections[1] as IFLDPartConnection;
                        if (endPartConnection != null)
                        {
                            IFLDPart endPart = endPartConnection.Part;
                            if (endPart != null && !endPartConnection.Pin.Equals(endPart.GateFacade.GetOperandPin()))
                            {
                                layerCorrected = true;
                                wire.Layer.ElementLayer = startReference.Layer.ElementLayer;
                            }
                        }
                    }
                    else
                    {
                        layerCorrected = true;
                        wire.Layer.ElementLayer = startReference.Layer.ElementLayer;
                    }
                }
                else if (startPart != null && startPart.Layer.ElementLayer != wire.Layer.ElementLayer)
                {
                    // Case 2, a wire whose first connection is a part pin on another layer: an end
                    // reference on a layer different from the wire's wins. An end that is not a
                    // reference, or no end at all, gives the start part's layer. An end reference
                    // already on the wire's layer leaves the wire unchanged.
                    if (wire.AccessHelper.ConnectionCount >= 2)
                    {
                        IFLDReference endReference = wire.Connections[1] as IFLDReference;
                        if (endReference != null && endReference.Layer.ElementLayer != wire.Layer.ElementLayer)
                        {
                            layerCorrected = true;
                            wire.Layer.ElementLayer = endReference.Layer.ElementLayer;
                        }
                        else if (endReference == null)
                        {
                            layerCorrected = true;
                            wire.Layer.ElementLayer = startPart.Layer.ElementLayer;
                        }
                    }
                    else
                    {
                        layerCorrected = true;
                        wire.Layer.ElementLayer = startPart.Layer.ElementLayer;
                    }
                }
            }

            // One net error with no extra info covers all moved wires, and the false result marks
            // the step as failed even though the wires were corrected.
            if (layerCorrected)
            {
                this.ErrorFeedback.LogNetError(ErrorKind.UnhandledValue, null);
            }

            return !layerCorrected;
        }
    }
}
