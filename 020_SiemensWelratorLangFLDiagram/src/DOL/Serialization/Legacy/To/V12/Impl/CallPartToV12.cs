/*
 * Adapts a call part written through the V14 exchange interface onto a V12 call part. The Add*
 * setters only record values in the shared part buffer (PartData) or in the call-specific buffer
 * and return true. The two reference methods are the exception: they create their V12 reference at
 * once and wrap it. Every value reaches the V12 side only when UpdateAndFlushData runs, in a fixed
 * order. Results there are combined with a non-short-circuit &=, so each write still runs after an
 * earlier one fails.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    /// <summary>
    /// Listing IUpdateAndFlushData again makes this class re-implement it. A cast of a
    /// CallPartToV12 to that interface, even one held as a PartToV12, therefore runs the flush
    /// below and not the base one.
    /// </summary>
    class CallPartToV12 : PartToV12, IExchangeCallPartV14, IUpdateAndFlushData
    {
        private IExchangeCallPartV12 m_ExchangeCallPart;
        /// <summary>
        /// Holds the call-specific values until flush; any field left null is not written.
        /// </summary>
        private CallPartDataV14 m_CallPartData = new CallPartDataV14();

        public CallPartToV12(IExchangeCallPartV12 exchangeCallPart, IDependencyV12 dependency) : base(exchangeCallPart, dependency)
        {
            if (exchangeCallPart == null)
            {
                throw new ArgumentNullException(nameof(exchangeCallPart));
            }
            m_ExchangeCallPart = exchangeCallPart;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool result = true;

            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;

            return result;
        }

        /// <summary>
        /// The V12 callee reference is created right away. A second call creates another V12
        /// reference and replaces the stored wrapper, so only the latest wrapper gets its data
        /// flushed.
        /// </summary>
        public IExchangeReferenceV14 AddCalleeReference()
        {
            m_CallPartData.CodeBlockReference = new ReferenceToV12(m_ExchangeCallPart.AddCalleeReference(), Dependency);

            return m_CallPartData.CodeBlockReference;
        }

        public IExchangeReferenceV14 AddInstanceReference()
        {
            m_CallPartData.DataBlockReference = new ReferenceToV12(m_ExchangeCallPart.AddInstanceReference(), Dependency);

            return m_CallPartData.DataBlockReference;
        }

        /// <summary>
        /// Entries are stored as ConnectionToCallPartParameterDataV14 in the base's negated list.
        /// UpdateAndFlushConnections recognises that type and sends them to the V12 call part's
        /// parameter-connection method instead of the plain pin method.
        /// </summary>
        public bool AddNegationForParameterConnection(string pinName)
        {
            bool result = true;

            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV14()
            {
                ConnectionName = pinName,
            });

            return result;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool result = true;

            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV14()
            {
                ConnectionName = pinName,
            });

            return result;
        }

        public bool AddDisplayName(string displayString)
        {
            bool result = true;

            m_CallPartData.DisplayName = displayString;

            return result;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // Both buffers are checked before anything is written. The part buffer gets false
            // here, whereas the plain part's flush passes true.
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();

            // The common part fields go out in the same order as in the plain part's flush, but
            // without the gate, which this flush does not write.
            if (PartData.CommentId != null)
            {
                result &= m_ExchangeCallPart.AddCommentId((int)PartData.CommentId);
            }

            if (!string.IsNullOrEmpty(PartData.CommentString))
            {
                result &= m_ExchangeCallPart.AddCommentString(PartData.CommentString);
            }

            if (PartData.Layer != null)
            {
                result &= m_ExchangeCallPart.AddLayer((Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer)PartData.Layer);
            }

            if (PartData.DisableENO != null)
            {
                result &= m_ExchangeCallPart.AddDisableENO((bool)PartData.DisableENO);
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
                ViewInfoDataV14 viewInfoDataPart14 = PartData.ViewInfo;
                result &= m_ExchangeCallPart.AddViewInfo(viewInfoDataPart14.Start, viewInfoDataPart14.Heigth,
                                                         viewInfoDataPart14.Width, viewInfoDataPart14.XPos,
                                                         viewInfoDataPart14.YPos);
            }

            if (m_CallPartData.BlockInterfaceInfoIdentRefId != null)
            {
                result &= m_ExchangeCallPart.AddBlockInterfaceInfoIdentRefId(
                    (int)m_CallPartData.BlockInterfaceInfoIdentRefId);
            }

            // The call type is written on every flush and is always Undef; no setter in this class
            // changes it.
            result &=
                m_ExchangeCallPart.AddCallType(
                    Legacy.RepairCallBoxUsage.CallBoxUsage
                          .Undef);

            // Both references were created on the V12 part when they were added. Their own data is
            // written only now, after the block interface ref id and the call type.
            if (m_CallPartData.CodeBlockReference != null)
            {
                result &= ((IUpdateAndFlushData)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }

            if (m_CallPartData.DataBlockReference != null)
            {
                result &= ((IUpdateAndFlushData)m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }

            // Null and empty display names are both skipped.
            if (!string.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                result &= m_ExchangeCallPart.AddDisplayName(m_CallPartData.DisplayName);
            }

            return result;
        }
    }
}
