/*
 * Keeps one call part's call data: the interface-info ref id, the display name, the callee and
 * instance references, and the call info data set through the ident interface. Its phases follow
 * the net's order in Done: UpdateData, Create, FlushData, Purge. The instance reference takes part
 * in every phase. The callee reference is only purged, because its exchange element is never
 * created. Purge drops the collected data, so the Add methods and the reference getters are only
 * usable before it.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
    /// <summary>
    /// Collects one call part's values, with its callee and instance references, and writes them to the
    /// exchange call part only on flush; the callee reaches the exchange model through the call info data.
    /// </summary>
    internal class CallPartToEOM : PartToEOM, IExchangeCallPartCurrent, IIdentToIdentDataInCallPart
    {
        /// <summary>
        /// Set from outside through IIdentToIdentDataInCallPart.CallInfoData; FlushData writes it
        /// only when it is not null.
        /// </summary>
        private IIdentDataEOM m_CallInfoData;
        private CallPartDataCurrent m_CallPartData = new CallPartDataCurrent();

        public CallPartToEOM(NetToEOM netToEOM, Func<IExchangeCallPartEOM> exchangeCallPart) : base(netToEOM, exchangeCallPart) { }

        /// <summary>
        /// The cast holds because the constructor hands the base a factory that yields an
        /// IExchangeCallPartEOM.
        /// </summary>
        private IExchangeCallPartEOM ExchangeCallPart { get { return (IExchangeCallPartEOM)ExchangePart; } }

        /// <summary>
        /// Null until AddCalleeReference runs; the cast holds because that method stores a
        /// ReferenceToEOM from the factory.
        /// </summary>
        private ReferenceToEOM CalleeReference { get { return (ReferenceToEOM)m_CallPartData.CodeBlockReference; } }

        /// <summary>
        /// Null until AddInstanceReference runs; set the same way as the callee reference.
        /// </summary>
        private ReferenceToEOM InstanceReference { get { return (ReferenceToEOM)m_CallPartData.DataBlockReference; } }

        #region IIdentToIdentDataInCallPart Members
        int? IIdentToIdentDataInCallPart.BlockInterfaceInfoRefId
        {
            get { return m_CallPartData.BlockInterfaceInfoIdentRefId; }
            set { m_CallPartData.BlockInterfaceInfoIdentRefId = value; }
        }

        IIdentDataEOM IIdentToIdentDataInCallPart.CallInfoData
        {
            get { return m_CallInfoData; }
            set { m_CallInfoData = value; }
        }

        IIdentToIdentDataInReference IIdentToIdentDataInCallPart.CalleeReference { get { return CalleeReference; } }

        IIdentToIdentDataInReference IIdentToIdentDataInCallPart.InstanceReference { get { return InstanceReference; } }
        #endregion

        /// <summary>
        /// The base part is flushed first, then the call info data. The instance reference uses
        /// &amp;&amp; rather than &amp;=, so it is not flushed once an earlier step has failed. The
        /// callee reference is never flushed.
        /// </summary>
        protected override bool FlushData()
        {
            bool result = true;
            result &= base.FlushData();
            if (m_CallInfoData != null)
            {
                result &= ExchangeCallPart.AddCallInfoData(m_CallInfoData);
            }
            if (InstanceReference != null) result = result && ((IFlushDataToEOM)InstanceReference).FlushData();
            return result;
        }

        /// <summary>
        /// Only the instance reference gets an exchange element; creating the callee reference
        /// would run its throwing factory.
        /// </summary>
        protected override void Create()
        {
            base.Create();
            if (InstanceReference != null) ((ICreateExchangeToDecorateToEOM)InstanceReference).Create();
        }

        /// <summary>
        /// The instance reference is updated before the base part, and the base update is skipped
        /// if the instance update fails.
        /// </summary>
        protected override bool UpdateData()
        {
            bool result = true;
            if (InstanceReference != null) result = result && ((IUpdateDataToEOM)InstanceReference).UpdateData();
            result = result && base.UpdateData();
            return result;
        }

        /// <summary>
        /// Uses &amp; rather than &amp;&amp;, so both references and the base part are purged even
        /// after a failure. The call data is cleared before the base purge.
        /// </summary>
        protected override bool Purge()
        {
            bool result = true;
            if (CalleeReference != null) result &= ((IPurgeDataToEOM)CalleeReference).Purge();
            if (InstanceReference != null) result &= ((IPurgeDataToEOM)InstanceReference).Purge();
            m_CallPartData = null;
            m_CallInfoData = null;
            return result & base.Purge();
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        public IExchangeReferenceCurrent AddCalleeReference()
        {
            // The exchange call part has no callee reference of its own, so this one is never created.
            m_CallPartData.CodeBlockReference = NetToEOM.Factory.GetNewReferenceToEOM(NetToEOM, () => { throw new FLDNetSerializationException("The callee is forwarded to EOM by the call info data. Because of that this method must never be called."); });
            return m_CallPartData.CodeBlockReference;
        }

        public IExchangeReferenceCurrent AddInstanceReference()
        {
            // The exchange instance reference is only created when Create runs on the returned
            // reference.
            m_CallPartData.DataBlockReference = NetToEOM.Factory.GetNewReferenceToEOM(NetToEOM, () => { return ExchangeCallPart.AddInstanceReference(); });
            return m_CallPartData.DataBlockReference;
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            // Negations are kept by pin name in the base part's data; this method does not check
            // for duplicate names.
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataCurrent { ConnectionName = pinName });
            return true;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataCurrent { ConnectionName = pinName });
            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            m_CallPartData.DisplayName = displayString;
            return true;
        }
    }
}
