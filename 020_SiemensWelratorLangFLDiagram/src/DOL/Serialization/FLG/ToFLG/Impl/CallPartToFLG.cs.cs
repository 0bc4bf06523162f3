/*
 * Buffers the call-specific data of a call part and writes it to the FLG call part during the
 * flush, reusing PartToFLG for everything common to all parts. Callee and instance references are
 * created at once on the FLG side through the net's factory, but their contents stay buffered in
 * their own ReferenceToFLG objects until this part is flushed. Negation and invisibility of call
 * parameters are stored in the shared part data as a call-parameter connection type, and PartToFLG
 * later uses that type to send them through the call-part FLG interface.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Connection = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
    internal class CallPartToFLG : PartToFLG, IExchangeCallPartCurrent
    {
        /// <summary>
        /// Holds call-specific values between the Add calls and UpdateAndFlushData; unset values
        /// stay null and are skipped during the flush.
        /// </summary>
        CallPartDataCurrent m_CallPartData = new CallPartDataCurrent();

        public CallPartToFLG(NetToFLG netToFLG, IExchangeCallPartForFLG exchangeCallPart)
            : base(netToFLG, exchangeCallPart)
        {
        }

        IExchangeCallPartForFLG ExchangeCallPart
        {
            get
            {
                // The cast is valid because the constructor only accepts an
                // IExchangeCallPartForFLG and hands it to the base class.
                return (IExchangeCallPartForFLG)this.ExchangePart;
            }
        }

        ReferenceToFLG CalleeReference
        {
            get
            {
                // The cast relies on the setter being the only writer, and the setter only
                // receives ReferenceToFLG objects.
                return (ReferenceToFLG)m_CallPartData.CodeBlockReference;
            }
            set
            {
                m_CallPartData.CodeBlockReference = value;
            }
        }

        ReferenceToFLG InstanceReference
        {
            get
            {
                return (ReferenceToFLG)m_CallPartData.DataBlockReference;
            }
            set
            {
                m_CallPartData.DataBlockReference = value;
            }
        }

        #region IExchangeCallPartCurrent Members

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        public IExchangeReferenceCurrent AddCalleeReference()
        {
            // The FLG callee reference is created immediately, but its contents are buffered in
            // the returned wrapper and written only when this part is flushed.
            CalleeReference = this.NetToFLG.Factory.GetNewReferenceToFLG(this.NetToFLG, ExchangeCallPart.AddCalleeReference());
            return CalleeReference;
        }

        public IExchangeReferenceCurrent AddInstanceReference()
        {
            InstanceReference = this.NetToFLG.Factory.GetNewReferenceToFLG(this.NetToFLG, ExchangeCallPart.AddInstanceReference());
            return InstanceReference;
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            // Added to the base part's negation list as a call-parameter connection, so that the
            // base flush routes it to AddNegationForParameterConnection instead of the plain pin
            // negation; repeated pin names are kept as separate entries.
            this.PartData.NegatedConnections.Add(
                new Connection.ConnectionToCallPartParameterDataCurrent()
                {
                    ConnectionName = pinName
                }
                );
            return true;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            // Same routing as negation: the call-parameter type makes the base flush use
            // AddInvisibleForParameterConnection.
            this.PartData.InvisibleConnections.Add(
                new Connection.ConnectionToCallPartParameterDataCurrent()
                {
                    ConnectionName = pinName
                }
                );
            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            m_CallPartData.DisplayName = displayString;
            return true;
        }

        #endregion IExchangeCallPartCurrent Members

        /// <summary>
        /// Write order is: block interface id, callee reference, instance reference, then the
        /// common part data; each step is run even after an earlier one fails, and the result is
        /// true only if all of them report true.
        /// </summary>
        public override bool UpdateAndFlushData()
        {
            bool retVal = true;

            if (m_CallPartData.BlockInterfaceInfoIdentRefId.HasValue)
            {
                // Sent only when AddBlockInterfaceInfoIdentRefId was called; its result does not
                // affect retVal.
                ExchangeCallPart.AddBlockInterfaceInfoIdentRefId(m_CallPartData.BlockInterfaceInfoIdentRefId.Value);
            }
            if (null != CalleeReference)
            {
                retVal &= CalleeReference.UpdateAndFlushData();
            }
            if (null != InstanceReference)
            {
                retVal &= InstanceReference.UpdateAndFlushData();
            }
            retVal &= base.UpdateAndFlushData();
            return retVal;
        }
    } // class
}
