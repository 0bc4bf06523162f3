/*
 * Decorates a reference exchange object. The Add methods store incoming values in a
 * ReferenceDataCurrent, Create obtains the inner exchange object from the factory passed to the
 * constructor, FlushData forwards the stored values to that inner object, and Purge drops both.
 * The expected order is Add calls, Create, FlushData, then Purge. FlushData before Create fails
 * with a NullReferenceException on the first forwarded value, and any Add call or UId read after
 * Purge fails the same way because the data object is gone. Derived classes change behaviour by
 * overriding the protected virtual FlushData, UpdateData and Purge, which the explicit interface
 * members call.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl
{
    [System.Diagnostics.DebuggerDisplay("UId={ReferenceData.UId ?? 0}, RefId={ReferenceData.RefId ?? 0}, DisplayName={ReferenceData.DisplayString ?? \"\"}, {GetType().FullName}")]
    internal class ReferenceBaseCurrent : IExchangeReferenceCurrent,
                                          IFlushDataCurrent,
                                          IUpdateDataCurrent,
                                          IIntegerUIdElementCurrent,
                                          IPurgeDataCurrent,
                                          ICreateExchangeToDecorateCurrent
    {
        public
        ReferenceBaseCurrent(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            // Both arguments are required; the factory is invoked later, only when Create is
            // called.
            if (null == netBase)
            {
                throw new ArgumentNullException("netBase");
            }

            if (null == createReferenceExchangeToDecorate)
            {
                throw new ArgumentNullException("createReferenceExchangeToDecorate");
            }

            m_NetBase = netBase;

            m_CreateReferenceExchangeToDecorate = createReferenceExchangeToDecorate;
        }

        protected ReferenceDataCurrent ReferenceData
        {
            get { return m_ReferenceData; }
        }

        protected NetBaseCurrent NetBase
        {
            get { return m_NetBase; }
        }

        protected IErrorFeedback ErrorFeedback
        {
            // Read from the net base on each access instead of being stored here.
            get { return m_NetBase.ErrorFeedback; }
        }

        /**
        * Performs operations on the member data of type ReferenceData for the derived classes.
        * @return true, if the operation was successful.
        */
        protected virtual bool FlushData()
        {
            bool retVal = true;

            // A purged reference has no data left. This is logged as ReferenceDoesNotExist with no
            // further context and reported as false.
            if (null == m_ReferenceData)
            {
                this.NetBase.ErrorFeedback.LogReferenceError(
                    ErrorKind.ReferenceDoesNotExist,
                    null);
                retVal = false;
                return retVal;
            }

            if (m_ReferenceData.ConversionType.HasValue)
            {
                // The && chain stops forwarding at the first call that returns false, so later
                // values are not written. Values are forwarded in the order conversion type,
                // display name, layer, ref id, UId.
                retVal = retVal &&
                         this.m_ReferenceExchangeToDecorate.AddConversionType(
                             m_ReferenceData.ConversionType.Value);
            }

            // The display string is forwarded even when null.
            retVal = retVal && this.m_ReferenceExchangeToDecorate.AddDisplayName(m_ReferenceData.DisplayString);

            if (m_ReferenceData.Layer.HasValue)
            {
                retVal = retVal && this.m_ReferenceExchangeToDecorate.AddLayer(m_ReferenceData.Layer.Value);
            }

            if (m_ReferenceData.RefId.HasValue)
            {
                retVal = retVal && this.m_ReferenceExchangeToDecorate.AddIdentRefId(m_ReferenceData.RefId.Value);
            }

            if (m_ReferenceData.UId.HasValue)
            {
                retVal = retVal && this.m_ReferenceExchangeToDecorate.AddUId(m_ReferenceData.UId.Value);
            }

            return retVal;
        }

        /**
        * Performs operations for updates on the member data of type ReferenceData.
        * @return true, if the operation was successful.
        */
        protected virtual bool UpdateData()
        {
            // Does nothing at this level and reports success; derived classes may override it.
            return true;
        }

        /**
        * Resets the internal member data of type ReferenceData.
        * @return true, if the operation was successful.
        */
        protected virtual bool Purge()
        {
            bool retVal = true;

            // After this, Add calls and the UId getter throw NullReferenceException. The factory
            // is kept, so Create can still be called.
            m_ReferenceData = null;

            m_ReferenceExchangeToDecorate = null;

            return retVal;
        }

        /**
        * Retrieves the UId of the reference.
        */
        public int? UId
        {
            // Throws NullReferenceException once Purge has cleared the data.
            get { return m_ReferenceData.UId; }
        }

        /**
        * Add the UId of the reference.
        */
        public bool AddUId(int uId)
        {
            // Each Add call overwrites any earlier value and always reports success.
            m_ReferenceData.UId = uId;
            return true;
        }

        /**
        * Add the referenced uid.
        */
        public bool AddIdentRefId(int refId)
        {
            m_ReferenceData.RefId = refId;
            return true;
        }

        /**
        * Add the displayName.
        */
        public bool AddDisplayName(string displayString)
        {
            m_ReferenceData.DisplayString = displayString;
            return true;
        }

        /** Add the conversion type of the reference.
        */
        public bool AddConversionType(ConversionType conversionType)
        {
            m_ReferenceData.ConversionType = conversionType;
            return true;
        }

        /**
        * Add the layer of the reference.
        */
        public bool AddLayer(ElementLayer layer)
        {
            m_ReferenceData.Layer = layer;
            return true;
        }

        /**
        * @see IUpdateDataCurrent.UpdateData.
        */
        bool IUpdateDataCurrent.UpdateData()
        {
            // Each explicit interface member forwards to the protected virtual method, so
            // overrides in derived classes take effect through the interfaces.
            return UpdateData();
        }

        /**
        * @see IFlushDataCurrent.FlushData.
        */
        bool IFlushDataCurrent.FlushData()
        {
            return FlushData();
        }

        /**
        * @see IPurgeDataCurrent.Purge.
        */
        bool IPurgeDataCurrent.Purge()
        {
            return Purge();
        }

        bool ICreateExchangeToDecorateCurrent.Create()
        {
            bool result = true;

            // Each call replaces the inner exchange object with a new one from the factory. The
            // result is true regardless of what the factory returns.
            m_ReferenceExchangeToDecorate = m_CreateReferenceExchangeToDecorate();

            return result;
        }

        private NetBaseCurrent m_NetBase;
        /// <summary>
        /// Created eagerly so Add calls work right after construction.
        /// </summary>
        private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();
        private IExchangeReferenceCurrent m_ReferenceExchangeToDecorate;
        private Func<IExchangeReferenceCurrent> m_CreateReferenceExchangeToDecorate;
    }
}
