/*
 * Buffers the V14 description of a call part and later writes it to a call part of the current
 * format. Most Add methods only store values in m_CallPartData or the inherited PartData. The two
 * reference methods instead create the reference on the target at once and keep its wrapper.
 * UpdateAndFlushData, called after all Add calls, writes the stored values to the target in a
 * fixed order and then flushes the reference wrappers.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    class CallPartFromV14 : PartFromV14, IExchangeCallPartV14, IExchangePartV14, IUpdateAndFlushDataFromV14
    {
        #region Members
        private IExchangeCallPartCurrent m_ExchangeCallPart;
        /// <summary>
        /// Call-part-specific values gathered until the flush; the general part values live in the
        /// inherited PartData.
        /// </summary>
        private CallPartDataV14 m_CallPartData = new CallPartDataV14();
        #endregion
        #region Constructor
        public CallPartFromV14(IExchangeCallPartCurrent exchangeCallPart, IDependencyFromV14 dependency)
            : base(exchangeCallPart, dependency)
        {
            if(null == exchangeCallPart)
            {
                throw new ArgumentNullException("exchangeCallPart");
            }
            m_ExchangeCallPart = exchangeCallPart;
        }
        #endregion

        #region IExchangeCallPartV14
        /// <summary>
        /// Only records the value, so a second call overwrites the first. Like the other Add
        /// methods here, it always returns true.
        /// </summary>
        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool successfull = true;
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return successfull;
        }

        public IExchangeReferenceV14 AddCalleeReference()
        {
            // The underlying reference is added to the target immediately. The wrapper's buffered
            // data is written only when UpdateAndFlushData flushes CodeBlockReference.
            IExchangeReferenceV14 exRef = new ReferenceFromV14(m_ExchangeCallPart.AddCalleeReference(), this.Dependency);
            m_CallPartData.CodeBlockReference = exRef;
            return exRef;
        }

        public IExchangeReferenceV14 AddInstanceReference()
        {
            IExchangeReferenceV14 exRef = new ReferenceFromV14(m_ExchangeCallPart.AddInstanceReference(), this.Dependency);
            m_CallPartData.DataBlockReference = exRef;
            return exRef;
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            bool successfull = true;
            // Each call appends an entry, so repeating a pin name adds a duplicate entry.
            this.PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV14() { ConnectionName = pinName });
            return successfull;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool successfull = true;
            this.PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV14() { ConnectionName = pinName });
            return successfull;
        }

        public bool AddDisplayName(string displayString)
        {
            bool successfull = true;
            m_CallPartData.DisplayName = displayString;
            return successfull;
        }
        #endregion

        #region interface: IUpdateAndFlushDataFromV14
        /// <summary>
        /// Every step is combined with &amp;=, which does not short-circuit. Later steps still run
        /// after one fails, and the result is true only if all of them succeed.
        /// </summary>
        bool IUpdateAndFlushDataFromV14.UpdateAndFlushData()
        {
            bool successfull = true;
            // PartData
            this.PartData.CheckConsistency(false);
            // CallPart Data
            m_CallPartData.CheckConsistency();

            successfull &= this.UpdateAndFlushDisabledENOFlag();
            successfull &= this.UpdateAndFlushLayer();

            // PartData
            if (PartData.CommentId.HasValue)
            {
                successfull &= m_ExchangeCallPart.AddCommentId(PartData.CommentId.Value);
            }
            // An empty comment string is skipped just like null.
            if (!String.IsNullOrEmpty(PartData.CommentString))
            {
                successfull &= m_ExchangeCallPart.AddCommentString(PartData.CommentString);
            }
            if (null != PartData.Equation)
            {
                successfull &= m_ExchangeCallPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }
            successfull &= UpdateAndFlushConnections();

            successfull &= UpdateAndFlushTemplateVariables();
           
            if(PartData.UId.HasValue)
            {
                successfull &= m_ExchangeCallPart.AddUId(PartData.UId.Value);
            }
            if(null != PartData.ViewInfo)
            {
                ViewInfoDataV14 viewInfo = PartData.ViewInfo;
                successfull &= m_ExchangeCallPart.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }  

            // CallPartData
            // Optional
            if(m_CallPartData.BlockInterfaceInfoIdentRefId.HasValue)
            {
                successfull &= m_ExchangeCallPart.AddBlockInterfaceInfoIdentRefId(m_CallPartData.BlockInterfaceInfoIdentRefId.Value);
            }
            // These casts rely on the references being the ReferenceFromV14 wrappers created by
            // AddCalleeReference and AddInstanceReference, which are the only places in this class
            // that set them.
            if(m_CallPartData.CodeBlockReference != null)
            {
                successfull &= ((IUpdateAndFlushDataFromV14)m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }
            if(m_CallPartData.DataBlockReference != null)
            {
                successfull &= ((IUpdateAndFlushDataFromV14)m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }
            // An empty display name is not written.
            if(!String.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                successfull &= m_ExchangeCallPart.AddDisplayName(m_CallPartData.DisplayName);
            }
            return successfull;
        }
        #endregion
    }
}
