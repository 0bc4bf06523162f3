/*
 * Maps the V11 call-part exchange interface onto a V12 call part. Scalar V11 values are buffered
 * in a CallPartDataV11 and in the inherited part data, while callee and instance references are
 * created on the V12 part at once and wrapped. Buffered scalars reach the V12 part only when
 * UpdateAndFlushData runs; it checks consistency, writes the common part values, then the
 * call-specific values and the wrapped references. Every write result is combined with a
 * non-short-circuit AND, so all writes run and one failure makes the whole result false.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.Utilities.Helper;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    internal class CallPartFromV11 : PartFromV11, IExchangeCallPartV11, IUpdateAndFlushData
    {
        #region members

        /// <summary>
        /// V12 target that receives every buffered value on flush; the same object is also handed
        /// to the base class as its part.
        /// </summary>
        private IExchangeCallPartV12 m_ExchangeCallPart;
        /// <summary>
        /// Buffer for call-specific values; its checked fields stay null until their Add method is
        /// called, and null fields are skipped on flush.
        /// </summary>
        private CallPartDataV11 m_CallPartData = new CallPartDataV11();

        #endregion

        #region construction

        public CallPartFromV11(IExchangeCallPartV12 exchangeCallPart, IDependency dependency)
            : base(exchangeCallPart, dependency)
        {
            if (exchangeCallPart == null) { throw new ArgumentNullException("exchangeCallPart"); }

            m_ExchangeCallPart = exchangeCallPart;
        }

        #endregion

        #region IExchangeCallPartV11 Members

        /// <summary>
        /// Only records the call type; like the other scalar Add methods here it always returns
        /// true, and the value reaches the V12 part during UpdateAndFlushData.
        /// </summary>
        public bool AddCallType(CallBoxUsage callBoxUsage)
        {
            bool success = true;
            m_CallPartData.CallBoxUsage = callBoxUsage;
            return success;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool success = true;
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return success;
        }

        /// <summary>
        /// Creates the V12 callee reference immediately and wraps it, so the caller can fill it
        /// through the V11 interface; the wrapper is kept so the flush can push its data.
        /// </summary>
        public IExchangeReferenceV11 AddCalleeReference()
        {
            IExchangeReferenceV11 references = new ReferenceFromV11(m_ExchangeCallPart.AddCalleeReference(), Dependency);
            m_CallPartData.CodeBlockReference = references;
            return references;
        }

        public IExchangeReferenceV11 AddInstanceReference()
        {
            IExchangeReferenceV11 references = new ReferenceFromV11(m_ExchangeCallPart.AddInstanceReference(), Dependency);
            m_CallPartData.DataBlockReference = references;
            return references;
        }

        /// <summary>
        /// Negated and invisible pins go into lists on the inherited part data rather than into the
        /// call-part buffer; each call appends one entry, duplicates included.
        /// </summary>
        public bool AddNegationForParameterConnection(string pinName)
        {
            bool success = true;
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV11() { ConnectionName = pinName });
            return success;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool success = true;
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV11() { ConnectionName = pinName });
            return success;
        }

        public bool AddDisplayName(string displayString)
        {
            bool success = true;
            m_CallPartData.DisplayName = displayString;
            return success;
        }

        #endregion

        #region IUpdateAndFlushData Members

        /// <summary>
        /// Must run after all Add calls, since the buffered scalar values are written to the V12
        /// part only here.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool success = true;
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();

            // A block-interface ref id takes precedence over the display name: with ref id 7 and a
            // display name set, the name is cleared here and only the ref id is written below.
            if (m_CallPartData.BlockInterfaceInfoIdentRefId != null && !string.IsNullOrEmpty(m_CallPartData.DisplayName)){
                m_CallPartData.DisplayName = null;
            }
            
            // IExchangePart
            success &= UpdateAndFlushDisabledENOFlag();
            if (PartData.CommentId != null)
            {
                success &= m_ExchangeCallPart.AddCommentId((int)PartData.CommentId);
            }
            if (!String.IsNullOrEmpty(PartData.CommentString))
            {
                success &= m_ExchangeCallPart.AddCommentString(PartData.CommentString);
            }
            if (PartData.Equation != null)
            {
                success &= m_ExchangeCallPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }
            if (PartData.Layer != null)
            {
                success &= m_ExchangeCallPart.AddLayer((Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer)PartData.Layer);
            }
            success &= UpdateAndFlushConnections();
            if (PartData.TemplateOperation != null)
            {
                foreach (var op in PartData.TemplateOperation)
                {
                    success &= m_ExchangeCallPart.AddTemplateOperation(op.PinName, op.Name);
                }
            }
            success &= UpdateAndFlushTemplateCardAndType();
            if (PartData.UId != null)
            {
                success &= m_ExchangeCallPart.AddUId((int)PartData.UId);
            }
            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV11 viewData = PartData.ViewInfo;
                success &= m_ExchangeCallPart.AddViewInfo(viewData.Start, viewData.Heigth, viewData.Width, viewData.XPos, viewData.YPos);
            }
            // IExchangeCallPart
            if (m_CallPartData.BlockInterfaceInfoIdentRefId != null)
            {
                success &= m_ExchangeCallPart.AddBlockInterfaceInfoIdentRefId((int)m_CallPartData.BlockInterfaceInfoIdentRefId);
            }

            if (m_CallPartData.CallBoxUsage != null)
            {
                success &= m_ExchangeCallPart.AddCallType((CallBoxUsage)m_CallPartData.CallBoxUsage);
            }
            if (m_CallPartData.CodeBlockReference != null)
            {
                // The reference already exists on the V12 part; this has the wrapper push its own
                // buffered data, and the explicit cast requires the wrapper to implement
                // IUpdateAndFlushData.
                success &= ((IUpdateAndFlushData)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }
            if (m_CallPartData.DataBlockReference != null)
            {
                success &= ((IUpdateAndFlushData)m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }
            // A name gets here only when no block-interface ref id was set, because of the
            // clearing above; an empty name is skipped as well.
            if (!string.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                success &= m_ExchangeCallPart.AddDisplayName(m_CallPartData.DisplayName);
            }
            return success;
        }

        #endregion
    }
}
