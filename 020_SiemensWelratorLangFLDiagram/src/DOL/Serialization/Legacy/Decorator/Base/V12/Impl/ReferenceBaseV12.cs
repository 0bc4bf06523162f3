/*
 * Acts as a decorator for a reference in the V12 legacy format: the IExchangeReferenceV12 Add
 * methods store values in a ReferenceDataV12, and FlushData later writes them one by one to an
 * inner reference exchange built by the factory passed to the constructor. The inner exchange is
 * set only by ICreateExchangeToDecorateV12.Create and FlushData calls it directly, so Create has
 * to run before flushing. FlushData checks the data container instead, logging
 * ReferenceDoesNotExist when Purge has already cleared it. The explicit interface methods forward
 * to virtual members so derived classes can change update, flush and purge.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
    [System.Diagnostics.DebuggerDisplay("UId={ReferenceData.UId ?? 0}, RefId={ReferenceData.RefId ?? 0}, DisplayName={ReferenceData.DisplayString ?? \"\"}, {GetType().FullName}")]
    internal class ReferenceBaseV12 : IExchangeReferenceV12,
                                      IFlushDataV12,
                                      IUpdateDataV12,
                                      IIntegerUIdElementV12,
                                      IPurgeDataV12,
                                      ICreateExchangeToDecorateV12
    {
        /// <summary>
        /// Only stores the factory; the inner exchange is built when Create is called.
        /// </summary>
        public ReferenceBaseV12(NetBaseV12 netBase, Func<IExchangeReferenceV12> createReferenceExchangeToDecorate)
        {
            if (netBase == null)
            {
                throw new System.ArgumentNullException("netBase");
            }
            if (createReferenceExchangeToDecorate == null)
            {
                throw new System.ArgumentNullException("createReferenceExchangeToDecorate");
            }
            m_NetBase = netBase;
            m_CreateReferenceExchangeToDecorate = createReferenceExchangeToDecorate;
        }

        /// <summary>
        /// Has no setter, so derived classes fill the data only through the Add methods; Purge is
        /// the only place that sets the field to null.
        /// </summary>
        protected ReferenceDataV12 ReferenceData
        {
            get
            {
                return m_ReferenceData;
            }
        }

        protected NetBaseV12 NetBase
        {
            get
            {
                return m_NetBase;
            }
        }

        /// <summary>
        /// Shortcut to the error feedback owned by the net base, used to log flush problems.
        /// </summary>
        protected IErrorFeedback ErrorFeedback
        {
            get
            {
                return m_NetBase.ErrorFeedback;
            }
        }

        protected virtual bool FlushData()
        {
            bool result = true;
            // Only true after Purge, since the field is initialized at construction; the error is
            // logged and nothing is written.
            if (m_ReferenceData == null)
            {
                NetBase.ErrorFeedback.LogReferenceError(ErrorKind.ReferenceDoesNotExist);
                result = false;
                return result;
            }
            if (m_ReferenceData.ConversionType != null)
            {
                // Each write is joined with &&, so the first serializer call that returns false
                // stops all later ones; for example, if AddConversionType fails, the display name,
                // layer, ref id and UId are not sent.
                result = result && m_ReferenceExchangeToDecorate.AddConversionType((ConversionType)m_ReferenceData.ConversionType);
            }
            // Sent even when DisplayString is null, unlike the optional conversion type, layer,
            // ref id and UId.
            result = result && m_ReferenceExchangeToDecorate.AddDisplayName(m_ReferenceData.DisplayString);
            if (m_ReferenceData.Layer != null)
            {
                result = result && m_ReferenceExchangeToDecorate.AddLayer((ElementLayer)(m_ReferenceData.Layer));
            }
            if (m_ReferenceData.RefId != null)
            {
                result = result && m_ReferenceExchangeToDecorate.AddIdentRefId((int)m_ReferenceData.RefId);
            }
            if (m_ReferenceData.UId != null)
            {
                result = result && m_ReferenceExchangeToDecorate.AddUId((int)m_ReferenceData.UId);
            }
            return result;
        }

        protected virtual bool UpdateData()
        {
            return true;
        }

        protected virtual bool Purge()
        {
            bool result = true;

            m_ReferenceData = null;
            m_ReferenceExchangeToDecorate = null;

            return result;
        }

        #region IIntegerUIdElementV12 Members
        /// <summary>
        /// Reads the UId held by the data container; after Purge this fails because the container
        /// is null.
        /// </summary>
        public Nullable<int> UId
        {
            get
            {
                return this.m_ReferenceData.UId;
            }
        }
        #endregion

        #region IExchangeReferenceV12 Members
        /// <summary>
        /// Each Add method overwrites one field of the data container and always returns true.
        /// </summary>
        public bool AddUId(int uId)
        {
            m_ReferenceData.UId = uId;
            return true;
        }

        public bool AddIdentRefId(int refId)
        {
            m_ReferenceData.RefId = refId;
            return true;
        }

        public bool AddDisplayName(string displayString)
        {
            m_ReferenceData.DisplayString = displayString;
            return true;
        }

        public bool AddConversionType(Siemens.Welrator.PlcLanguages.FLGraphicEditor.ConversionType conversionType)
        {
            m_ReferenceData.ConversionType = conversionType;
            return true;
        }

        public bool AddLayer(Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer layer)
        {
            m_ReferenceData.Layer = layer;
            return true;
        }

        #endregion

        #region IUpdateDataV12 Members
        /// <summary>
        /// Forwards to the virtual member so an override in a derived class takes effect through
        /// the interface.
        /// </summary>
        bool IUpdateDataV12.UpdateData()
        {
            return UpdateData();
        }
        #endregion

        #region IFlushDataV12 Members
        bool IFlushDataV12.FlushData()
        {
            return FlushData();
        }
        #endregion

        #region IPurgeDataV12 Members
        bool IPurgeDataV12.Purge()
        {
            return Purge();
        }
        #endregion

        #region ICreateExchangeToDecorateV12 Members
        bool ICreateExchangeToDecorateV12.Create()
        {
            bool result = true;
            // Each call builds a fresh inner exchange and replaces the previous one; the factory
            // result is not checked here.
            m_ReferenceExchangeToDecorate = m_CreateReferenceExchangeToDecorate();
            return result;
        }
        #endregion

        private NetBaseV12 m_NetBase;
        private Func<IExchangeReferenceV12> m_CreateReferenceExchangeToDecorate;
        private IExchangeReferenceV12 m_ReferenceExchangeToDecorate;

        /// <summary>
        /// Initialized here so values can be added before Create runs.
        /// </summary>
        private ReferenceDataV12 m_ReferenceData = new ReferenceDataV12();
    }
}
