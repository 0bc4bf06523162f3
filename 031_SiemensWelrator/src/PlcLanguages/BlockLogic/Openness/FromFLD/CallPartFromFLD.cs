/*
 * Collects the data the FLD exchange interface reports for one call box and, in Done, turns it
 * into a new Call entry in the net's parts list. That data is an optional instance reference, call
 * info, and the pins marked negated or invisible. The Add methods only store what they receive, so
 * they must be called before Done. Done reads the stored reference and call info and combines them
 * with the base class's UId and part sequence. Each Done call appends one more parts entry to the
 * owning net.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.Data;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal class CallPartFromFLD : PartFromFLD, IExchangeCallPartEOM, IExchangePartEOM
    {
        /// <summary>
        /// Set by AddInstanceReference; it stays null when the call has no instance, and Done then
        /// passes null ident data and UId 0.
        /// </summary>
        private ReferenceFromFLD m_InstanceReference;
        private IIdentDataEOM m_CallInfoData;

        public CallPartFromFLD(NetFromFLD netFromFLD) : base(netFromFLD)
        {
        }

        private CallAttributesOpns GetCallAttributesOpns()
        {
            var callAttributesOpns = new CallAttributesOpns();
            callAttributesOpns.UId = this.UId.GetValueOrDefault();
            return callAttributesOpns;
        }

        /// <summary>
        /// Each call replaces the previously created reference, so only the last one is read by
        /// Done.
        /// </summary>
        public IExchangeReferenceEOM AddInstanceReference()
        {
            m_InstanceReference = new ReferenceFromFLD(NetFromFLD);
            return m_InstanceReference;
        }

        /// <summary>
        /// Records the pin in the base class's negated list and always returns true.
        /// </summary>
        public bool AddNegationForParameterConnection(string pinName)
        {
            NegatedConnections.Add(new ConnectionToCallPartParameterData() { ConnectionName = pinName });
            return true;
        }

        /// <summary>
        /// Records the pin in the base class's invisible list and always returns true.
        /// </summary>
        public bool AddInvisibleForParameterConnection(string pinName)
        {
            InvisibleConnections.Add(new ConnectionToCallPartParameterData() { ConnectionName = pinName });
            return true;
        }

        public bool AddCallInfoData(IIdentDataEOM callInfoData)
        {
            m_CallInfoData = callInfoData;
            return true;
        }

        /// <summary>
        /// Throws on a null dependency before anything is added to the net's parts list.
        /// </summary>
        public override bool Done(CreateDependency dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            var partsTypeOpns = GetNewPartsTypeOpns();
            var callOpns = partsTypeOpns.Call = new CallOpns();
            partsTypeOpns.IsCallDefined = null != partsTypeOpns.Call;

            //CallAttributes
            callOpns.Attributes = GetCallAttributesOpns();

            //CallInfo
            var identData = m_InstanceReference?.IdentData;
            // A missing reference and a reference without a UId both give 0.
            var uid = m_InstanceReference?.UId ?? 0;
            callOpns.CallInfo = CallInfoOpns.Fill(dependency,
                                                    identData,
                                                    uid,
                                                    m_CallInfoData);

            //PartSequenceG
            callOpns.PartSequenceG = GetPartSequenceGOpns();
            callOpns.IsPartSequenceGDefined = true;

            return true;
        }
    }
}
