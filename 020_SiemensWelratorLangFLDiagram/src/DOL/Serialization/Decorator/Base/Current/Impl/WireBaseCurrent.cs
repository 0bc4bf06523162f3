/*
 * Decorates a wire exchange object. The Add methods record a wire's UId, powerline flag,
 * connections, view info and layer in a WireDataCurrent, Create obtains the inner exchange object
 * from the constructor's factory, FlushData copies the recorded data to it through
 * WireDataCurrent.CopyTo, and Purge releases both. Create must run before FlushData; otherwise the
 * flush logs WireDoesNotExist and returns false. Add calls and the getters after Purge throw
 * NullReferenceException because the data object is gone. Flushing here is reached only through
 * the interface and cannot be overridden, while UpdateData is virtual.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl
{
    [System.Diagnostics.DebuggerDisplay("UId={WireData.UId ?? 0}, Connections={WireData.Connections.Count}, {GetType().FullName}")]
    internal class WireBaseCurrent : IExchangeWireCurrent,
                                     IFlushDataCurrent,
                                     IUpdateDataCurrent,
                                     IIntegerUIdElementCurrent,
                                     IPurgeDataCurrent,
                                     ICreateExchangeToDecorateCurrent
    {
        public
        WireBaseCurrent(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
        {
            // Both arguments are required; the factory runs only when Create is called.
            if (null == netBase)
            {
                throw new ArgumentNullException("netBase");
            }

            if (null == createWireExchangeToDecorate)
            {
                throw new ArgumentNullException("createWireExchangeToDecorate");
            }

            m_NetBase = netBase;

            m_CreateWireExchangeToDecorate = createWireExchangeToDecorate;
        }

        protected NetBaseCurrent NetBase
        {
            get { return m_NetBase; }
        }

        /// <summary>
        /// Null until Create has run, and null again after Purge.
        /// </summary>
        protected IExchangeWireCurrent WireExchangeToDecorate
        {
            get { return m_WireExchangeToDecorate; }
        }

        protected WireDataCurrent WireData
        {
            get { return m_WireData; }
        }

        #region IWireForDocModel

        /**
         * Retrieves the UId of the wire.
         */
        public int? UId
        {
            get { return m_WireData.UId; }
        }

        /**
         * Provides the Connections of the wire.
         */
        public System.Collections.Generic.IList<IBaseConnectionCurrent> Connections
        {
            // Connections appear in the order they were added and are of three kinds: to a
            // reference, to a part pin or to a call-part parameter.
            get { return m_WireData.Connections; }
        }

        /**
         * Checks if the wire can be directly connected to the powerline (left rail).
         */
        public bool? IsPowerline
        {
            get { return m_WireData.IsPowerline; }
        }

        /**
         * Performs operations for updates on the member data of type WireData.
         * @return true, if the operation was successful.
         */
        protected virtual bool UpdateData()
        {
            // Does nothing at this level and reports success; derived classes may override it.
            return true;
        }

        #endregion

        #region IUpdateDataCurrent

        /**
         * @see IUpdateDataCurrent#UpdateData()
         */
        bool IUpdateDataCurrent.UpdateData()
        {
            return UpdateData();
        }

        #endregion

        #region IFlushDataCurrent

        /**
         * @see IFlushDataCurrent.FlushData.
         */
        bool IFlushDataCurrent.FlushData()
        {
            bool retVal = true;

            // A missing inner exchange object means Create was not called or Purge has run. This
            // is logged without further context.
            if (null == m_WireExchangeToDecorate)
            {
                this.NetBase.ErrorFeedback.LogWireError(ErrorKind.WireDoesNotExist, null);
                retVal = false;
            }

            // The && skips CopyTo once the check above has failed, so nothing is written to a null
            // target.
            retVal = retVal && this.m_WireData.CopyTo(m_WireExchangeToDecorate);

            return retVal;

        }

        #endregion

        #region IPurgeDataCurrent

        /**
         * @see IPurgeDataCurrent#Purge();
         */
        bool IPurgeDataCurrent.Purge()
        {
            bool retVal = true;

            // After this, the Add methods and getters throw NullReferenceException. The factory is
            // kept, so Create can supply a new inner object, but FlushData would then throw inside
            // CopyTo on the null data.
            m_WireData = null;

            m_WireExchangeToDecorate = null;

            return retVal;
        }

        #endregion

        #region ICreateExchangeToDecorateCurrent

        /**
        * @see ICreateExchangeToDecorateCurrent.Create
        */
        bool ICreateExchangeToDecorateCurrent.Create()
        {
            bool result = true;

            // Each call replaces the inner exchange object. The result is true regardless of the
            // factory's return value.
            m_WireExchangeToDecorate = m_CreateWireExchangeToDecorate();

            return result;
        }

        #endregion for ICreateExchangeToDecorateCurrent

        #region IExchangeWireCurrent

        #region IExchangeIntegerUIdElementCurrent

        /**
        * Add the UId of the element.
        */
        public bool AddUId(int uId)
        {
            // Overwrites any earlier UId and always reports success, as do the other Add methods.
            m_WireData.UId = uId;
            return true;
        }

        #endregion IExchangeIntegerUIdElementCurrent

        /**
        * Add whether the wire can be directly connected to the powerline (left rail).
        */
        public bool AddIsPowerline(bool isPowerline)
        {
            m_WireData.IsPowerline = isPowerline;
            return true;
        }

        /**
        * Add connection (left) to reference/reference.
        */
        public bool AddConnectionToReference(int referenceUId)
        {
            // Appends without checking for an existing entry, so adding the same reference UId
            // twice gives two connections.
            m_WireData.Connections.Add(new ConnectionToReferenceDataCurrent
                {
                    ReferenceUId = referenceUId
                });

            return true;
        }

        /**
        * Add connection to part/part.
        */
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            // Comment values are stored as given; commentString stays null when the caller omits
            // it.
            m_WireData.Connections.Add(new ConnectionToPartDataCurrent
                {
                    ConnectionName = pinName,
                    PartUId        = partUId,
                    CommentId      = commentId,
                    CommentString  = commentString
                });

            return true;
        }

        /**
        * Add connection to a parameter of a call part.
        */
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            // Stored as its own connection type, so a parameter connection stays distinguishable
            // from a plain pin connection with the same pin name and part.
            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataCurrent
                {
                    ConnectionName = pinName,
                    PartUId        = partUId,
                    CommentId      = commentId,
                    CommentString  = commentString
                });

            return true;
        }

        /**
        * Add viewInfo with start coordinat, heigth, width and xPosition yPosition if startPoint(left) its used.
        */
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            // A new view info object replaces any earlier one, so only the last call's values
            // remain.
            m_WireData.ViewInfo = new ViewInfoDataCurrent
                {
                    Start  = start,
                    Heigth = heigth,
                    Width  = width,
                    XPos   = xpos,
                    YPos   = ypos
                };

            return true;
        }

        /**
        * Add the layer of the wire.
        */
        public bool AddLayer(ElementLayer layer)
        {
            m_WireData.Layer = layer;
            return true;
        }

        #endregion IExchangeWireCurrent

        private NetBaseCurrent m_NetBase;
        /// <summary>
        /// Created eagerly so Add calls work right after construction.
        /// </summary>
        private WireDataCurrent m_WireData = new WireDataCurrent();
        private IExchangeWireCurrent m_WireExchangeToDecorate;
        private Func<IExchangeWireCurrent> m_CreateWireExchangeToDecorate;
    }
}
