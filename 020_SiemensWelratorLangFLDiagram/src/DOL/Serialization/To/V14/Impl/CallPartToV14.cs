/*
 * Collects the properties of a call part and writes them to a version 14 call-part exchange
 * object. AddDisplayName, AddBlockInterfaceInfoIdentRefId and the inherited base setters only
 * store values in data containers and return true. Nothing reaches the V14 object until
 * UpdateAndFlushData runs. Callee and instance references are created on the V14 side at once, but
 * their data is written only when this part is flushed. Negated and invisible parameter pins are
 * stored as call-part parameter connections, so the shared base flush sends them to the call-part
 * methods.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    using Dependency;
    using ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// IUpdateAndFlushDataToV14 is listed again and implemented explicitly. A call through that
    /// interface, as NetToV14 makes for every entry in its parts list, therefore runs this class's
    /// flush instead of the one in PartToV14.
    /// </summary>
    internal class CallPartToV14 : PartToV14, IExchangeCallPartCurrent, IExchangePartCurrent, IUpdateAndFlushDataToV14
    {
        /// <summary>
        /// This is the same object the base class holds as its part interface. It is kept here with
        /// its call-part type so call-specific members can be reached without a cast.
        /// </summary>
        private IExchangeCallPartV14 m_ExchangeCallPart;
        /// <summary>
        /// Holds the call-specific values until the flush; fields left null or empty are not
        /// written.
        /// </summary>
        private CallPartDataCurrent m_CallPartData = new CallPartDataCurrent();

        public CallPartToV14(IExchangeCallPartV14 exchangeCallPart, IDependencyToV14 dependency) :
            base(exchangeCallPart, dependency)
        {
            if (exchangeCallPart == null)
            {
                throw new ArgumentNullException("exchangeCallPart");
            }

            this.m_ExchangeCallPart = exchangeCallPart;
        }

        /// <summary>
        /// Writes the stored values in a fixed order and returns true only if every write
        /// succeeded. The bool &amp;= does not short-circuit, so later writes still run after a
        /// failure. Unlike the base flush, this one writes no gate value and passes false to the
        /// part consistency check.
        /// </summary>
        bool IUpdateAndFlushDataToV14.UpdateAndFlushData()
        {
            bool isSuccessfull = true;

            this.PartData.CheckConsistency(false);
            this.m_CallPartData.CheckConsistency();

            if (this.PartData.CommentId != null)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddCommentId(this.PartData.CommentId.Value);
            }

            if (string.IsNullOrEmpty(this.PartData.CommentString) == false)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddCommentString(this.PartData.CommentString);
            }

            if (this.PartData.Layer != null)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddLayer(this.PartData.Layer.Value);
            }

            if (this.PartData.DisableENO != null)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddDisableENO(this.PartData.DisableENO.Value);
            }

            if (this.PartData.Equation != null)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddEquation(this.PartData.Equation.Valid, this.PartData.Equation.Equation);
            }

            // Negated and invisible connections, then template variables, are written through the
            // shared base helpers between the equation and the unique id.
            isSuccessfull &= this.UpdateAndFlushConnections();

            isSuccessfull &= this.UpdateAndFlushTemplateVariables();

            if (this.PartData.UId != null)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddUId(this.PartData.UId.Value);
            }

            if(this.PartData.ViewInfo != null)
            {
                ViewInfoDataCurrent viewInfoData = this.PartData.ViewInfo;
                isSuccessfull &= this.m_ExchangeCallPart.AddViewInfo(
                                                                      viewInfoData.Start,
                                                                      viewInfoData.Heigth,
                                                                      viewInfoData.Width,
                                                                      viewInfoData.XPos,
                                                                      viewInfoData.YPos);
            }

            if(this.m_CallPartData.BlockInterfaceInfoIdentRefId != null)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddBlockInterfaceInfoIdentRefId(this.m_CallPartData.BlockInterfaceInfoIdentRefId.Value);
            }

            // Each nested reference flushes its own data into the V14 reference that was created
            // when AddCalleeReference or AddInstanceReference was called.
            if (this.m_CallPartData.CodeBlockReference != null)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)this.m_CallPartData.CodeBlockReference).UpdateAndFlushData();
            }

            if (this.m_CallPartData.DataBlockReference != null)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)this.m_CallPartData.DataBlockReference).UpdateAndFlushData();
            }

            if(string.IsNullOrEmpty(this.m_CallPartData.DisplayName) == false)
            {
                isSuccessfull &= this.m_ExchangeCallPart.AddDisplayName(this.m_CallPartData.DisplayName);
            }

            return isSuccessfull;
        }

        /// <summary>
        /// Only stores the id; it is written to the V14 call part during the flush, and only if
        /// set.
        /// </summary>
        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool isSuccessfull = true;

            this.m_CallPartData.BlockInterfaceInfoIdentRefId = refId;

            return isSuccessfull;
        }

        /// <summary>
        /// Creates the V14 callee reference right away and wraps it, and the caller fills the
        /// wrapper. A second call creates another V14 reference and replaces the stored wrapper, so
        /// only the latest wrapper is flushed.
        /// </summary>
        public IExchangeReferenceCurrent AddCalleeReference()
        {
            this.m_CallPartData.CodeBlockReference = new ReferenceToV14(m_ExchangeCallPart.AddCalleeReference(), this.Dependency);
            return this.m_CallPartData.CodeBlockReference;
        }

        /// <summary>
        /// Works like AddCalleeReference, but the wrapper is stored as the data block reference and
        /// flushed after the callee reference.
        /// </summary>
        public IExchangeReferenceCurrent AddInstanceReference()
        {
            this.m_CallPartData.DataBlockReference = new ReferenceToV14(this.m_ExchangeCallPart.AddInstanceReference(), this.Dependency);
            return this.m_CallPartData.DataBlockReference;
        }

        /// <summary>
        /// Stores the pin as a call-part parameter connection rather than a plain connection. That
        /// runtime type makes the base flush send it through AddNegationForParameterConnection on
        /// the V14 call part.
        /// </summary>
        public bool AddNegationForParameterConnection(string pinName)
        {
            bool isSuccessfull = true;

            ConnectionToPartDataCurrent connectionToPartData = new ConnectionToCallPartParameterDataCurrent
                                                                                                    {
                                                                                                        ConnectionName = pinName
                                                                                                    };
            this.PartData.NegatedConnections.Add(connectionToPartData);

            return isSuccessfull;
        }

        /// <summary>
        /// Same as the negation case, but the entry goes into the invisible list, which the base
        /// flush writes before the negated list.
        /// </summary>
        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool isSuccessfull = true;

            ConnectionToPartDataCurrent connectionToPartData = new ConnectionToCallPartParameterDataCurrent
                                                                                                    {
                                                                                                        ConnectionName = pinName
                                                                                                    };
            this.PartData.InvisibleConnections.Add(connectionToPartData);

            return isSuccessfull;
        }

        /// <summary>
        /// Last call wins; an empty string is stored but skipped by the flush.
        /// </summary>
        public bool AddDisplayName(string displayString)
        {
            bool isSuccessfull = true;

            this.m_CallPartData.DisplayName = displayString;

            return isSuccessfull;
        }
    }
}
