/*
 * Buffers the data of a V12 call part and writes it to a V14 call part only when
 * UpdateAndFlushData runs. The buffered data covers the call type, the interface ident ref id, the
 * callee and instance references and the display name, while negated and invisible parameter pins
 * go into the shared part data. The Add methods only record values and return true, so write
 * failures only show up in the flush result. The flush checks consistency of both data objects,
 * then writes the base data, connections, template variables, optional ids and view info, and
 * finally the references and the display name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
    using System;

    internal class CallPartFromV12 : PartFromV12, IExchangeCallPartV12, IUpdateAndFlushData
    {

        private IExchangeCallPartV14 m_ExchangeCallPart;

        /// <summary>
        /// Call-specific values collected before the flush; nullable values left unset are skipped
        /// when flushing.
        /// </summary>
        private CallPartDataV12 m_CallPartData = new CallPartDataV12();

        public CallPartFromV12(IExchangeCallPartV14 exchangeCallPart, IDependencyV12 dependency)
            : base(exchangeCallPart, dependency)
        {
            if (exchangeCallPart == null)
            {
                throw new ArgumentNullException("exchangeCallPart");
            }

            m_ExchangeCallPart = exchangeCallPart;
        }

        /// <summary>
        /// Only stores the value: a later call overwrites it, and nothing reaches the V14 part
        /// until the flush.
        /// </summary>
        public bool AddCallType(CallBoxUsage callBoxUsage)
        {
            bool result = true;
            m_CallPartData.CallBoxUsage = callBoxUsage;
            return result;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool result = true;
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return result;
        }

        /// <summary>
        /// Adds the callee reference to the V14 part at once but keeps the adapter so its buffered
        /// contents are flushed with this part. If it is called twice, only the second adapter is
        /// kept for flushing.
        /// </summary>
        public IExchangeReferenceV12 AddCalleeReference()
        {
            IExchangeReferenceV12 result = new ReferenceFromV12(m_ExchangeCallPart.AddCalleeReference(), Dependency);
            m_CallPartData.CodeBlockReference = result;
            return result;
        }

        public IExchangeReferenceV12 AddInstanceReference()
        {
            IExchangeReferenceV12 result = new ReferenceFromV12(m_ExchangeCallPart.AddInstanceReference(), Dependency);
            m_CallPartData.DataBlockReference = result;
            return result;
        }

        /// <summary>
        /// Each call appends an entry, so the same pin name given twice appears twice.
        /// </summary>
        public bool AddNegationForParameterConnection(string pinName)
        {
            bool result = true;
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV12() { ConnectionName = pinName });
            return result;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool result = true;
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV12() { ConnectionName = pinName });
            return result;
        }

        public bool AddDisplayName(string displayString)
        {
            bool result = true;
            m_CallPartData.DisplayName = displayString;
            return result;
        }

        /// <summary>
        /// Consistency checks on both data objects run before anything is written. Every write is
        /// attempted even after an earlier one fails, because &amp;= does not short-circuit, and
        /// the result is false if any write failed.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();
            result &= UpdateAndFlushDisabledENOFlag();
            result &= UpdateAndFlushLayer();
            // Comment id, UId and interface ref id are nullable in the buffered data and are
            // written only when set; the cast unwraps the value.
            if (PartData.CommentId != null)
            {
                result &= m_ExchangeCallPart.AddCommentId((int)PartData.CommentId);
            }
            // Null and empty comment strings are both skipped.
            if (!string.IsNullOrEmpty(PartData.CommentString))
            {
                result &= m_ExchangeCallPart.AddCommentString(PartData.CommentString);
            }
            if (PartData.Equation != null)
            {
                result &= m_ExchangeCallPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }
            result &= UpdateAndFlushConnections();
            result &= UpdateAndFlushTemplateVariables();
            if (PartData.UId != null)
            {
                result &= m_ExchangeCallPart.AddUId((int)PartData.UId);
            }
            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV12 viewInfo = PartData.ViewInfo;
                result &= m_ExchangeCallPart.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }
            if (m_CallPartData.BlockInterfaceInfoIdentRefId != null)
            {
                result &= m_ExchangeCallPart.AddBlockInterfaceInfoIdentRefId((int)m_CallPartData.BlockInterfaceInfoIdentRefId);
            }
            // The references were already created on the V14 part when they were added; this step
            // only flushes the data buffered in their adapters.
            if (m_CallPartData.CodeBlockReference != null)
            {
                result &= ((IUpdateAndFlushData)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }
            if (m_CallPartData.DataBlockReference != null)
            {
                result &= ((IUpdateAndFlushData)m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }
            // An empty display name is treated like a missing one and is not written.
            if (m_CallPartData.DisplayName != null && m_CallPartData.DisplayName != string.Empty)
            {
                result &= m_ExchangeCallPart.AddDisplayName(m_CallPartData.DisplayName);
            }
            return result;
        }
    }
}
