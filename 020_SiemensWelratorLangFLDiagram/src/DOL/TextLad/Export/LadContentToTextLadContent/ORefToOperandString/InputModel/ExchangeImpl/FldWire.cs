namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
    using PlcLanguages.FLGraphicEditor;
    using Serialization.DataContainer.Current;
    using Serialization.DataContainer.Current.Connection;
    using Serialization.ExchangeInterface.Current;
    using Serialization.Feedback.Interface;
    using System.Collections.Generic;
    using System.Linq;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;

    /// <summary>
    /// Concrete Element for the visitor pattern. Contains information about WIRE elements.
    /// </summary>
    internal class FldWire : IExchangeWireCurrent, IWireData, IPurgeDataTextLad, IFldElement<IExchangeWireCurrent, IWireData>
    {
        /// <summary>
        /// The factory services. It contains access for the logger and factory services
        /// </summary>
        protected IFldElementServices Services { get; }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public int? UId => m_WireData?.UId;

        /// <summary>
        /// Gets a value indicating whether this wire is a power rail. Returns null if connection is not a
        /// power rail.
        /// </summary>
        /// <value>
        ///   <c>true</c> is it is a powerrail; otherwise, <c>false</c>.
        /// </value>
        public bool? IsPowerline => m_WireData?.IsPowerline;

        /// <summary>
        /// Gets the connections this wire has.
        /// </summary>
        /// <value>
        /// The connections.
        /// </value>
        public IList<IConnectionBaseData> Connections { get; private set; }

        /// <summary>
        /// The implementation of the visitor pattern for the access.
        /// </summary>
        public IExchangeWireCurrent Exchange => this;

        /// <summary>
        /// The implementation of the visitor pattern for the exchange.
        /// </summary>
        public IWireData Access => this;

        /// <summary>
        /// The value data
        /// </summary>
        private WireDataCurrent m_WireData = new WireDataCurrent();

        /// <summary>
        /// Initializes a new instance of the <see cref="FldWire" /> class.
        /// </summary>
        /// <param name="services">The factory services.</param>
        public FldWire(IFldElementServices services)
        {
            // Connections is created here while m_WireData is created in its field initializer, so
            // both are non-null from construction until Purge.
            Services = services ?? throw new System.ArgumentNullException(nameof(services));
            // Connections keeps the order in which the adders are called and mixes reference and
            // part entries, so consumers have to tell them apart by their concrete type.
            Connections = new List<IConnectionBaseData>();
        }

        /// <summary>
        /// Adds the unique ident of the connection in the XML.
        /// </summary>
        /// <param name="uId">The unique identifier.</param>
        /// <returns>Always true.</returns>
        public bool AddUId(int uId)
        {
            m_WireData.UId = uId;
            return true;
        }

        /// <summary>
        /// Adds the Is powerline flag. That indicates that this connection is a Powerrail (Powerline).
        /// </summary>
        /// <param name="isPowerline">Indicates wire is a powerline</param>
        /// <returns>Always true.</returns>
        public bool AddIsPowerline(bool isPowerline)
        {
            m_WireData.IsPowerline = isPowerline;
            return true;
        }

        /// <summary>
        /// Add connection from this wire to a reference. Adds edge from this connection to the reference.
        /// </summary>
        /// <param name="referenceUId">The reference unique identifier.</param>
        /// <returns>Always true.</returns>
        public bool AddConnectionToReference(int referenceUId)
        {
            // The referenceUId is not checked against any known reference; whether it resolves is
            // left to whatever consumes Connections later.
            Connections.Add(new ConnectionBaseData(referenceUId));
            return true;
        }

        /// <summary>
        /// Add connection from this wire to a part. Adds edge from this connection to the reference.
        /// </summary>
        /// <param name="pinName">Name of the pin used by this range to set the connection to.</param>
        /// <param name="partUId">The element unique identifier.</param>
        /// <param name="commentId">The ident of the comment. 0 if no comment.</param>
        /// <param name="commentString">[Optional] The string of the comment. If no comment set null.</param>
        /// <returns>True on success.</returns>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            // Only the pin name is validated. partUId and commentId are stored unchecked, and a
            // commentId of 0 means no comment.
            if (string.IsNullOrEmpty(pinName))
            {
                // Wire errors pass UId as the first argument of the extended info, in contrast to
                // the part and reference logs.
                Services.ErrorLogger.FLDErrorFeedback.LogWireError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(UId));
                return false;
            }

            Connections.Add(new ConnectionToPartData(new ConnectionToPartDataCurrent()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            }));
            return true;
        }
        
        /// <summary>
        /// Adds the connection to a part but the variable name is the parameter data of the associated call instance.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <param name="partUId">The element unique identifier.</param>
        /// <param name="commentId">The ident of the comment. 0 if no comment.</param>
        /// <param name="commentString">[Optional] The string of the comment. If no comment set null.</param>
        /// <returns>True on success.</returns>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            if (string.IsNullOrEmpty(pinName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogWireError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(UId));
                return false;
            }

            // The entry is still wrapped in ConnectionToPartData, and only the current container
            // type, ConnectionToCallPartParameterDataCurrent, marks it as a call parameter
            // connection.
            Connections.Add(new ConnectionToPartData(new ConnectionToCallPartParameterDataCurrent()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            }));
            return true;
        }

        /// <summary>
        /// Adds the position on the screen. (Nonsense for textual representation, but still available).
        /// </summary>
        /// <param name="start">if set to <c>true</c> [start].</param>
        /// <param name="heigth">The heigth.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The xpos.</param>
        /// <param name="ypos">The ypos.</param>
        /// <returns>Always true.</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            // The view geometry is ignored because the textual form has no layout.
            return true;
        }

        /// <summary>
        /// Used when exporting layer inforamtion. Currently information not required by the
        /// textual serializer
        /// </summary>
        /// <param name="layer">Type of the layer which holds this element</param>
        /// <returns>Always true.</returns>
        public bool AddLayer(ElementLayer layer)
        {
            return true;
        }

        // IPurgeDataTextLad

        /// <summary>
        /// Purges all references and container in this instance.
        /// This method has to be called after all references are collected, references has been set and
        /// automatisms has been checked.
        /// </summary>
        ///
        /// <returns>True to indicate success of the purge.</returns>
        public bool Purge()
        {
            // Connections becomes null rather than an empty list, so readers after Purge must
            // check for null, and later Add calls throw.
            Connections = null;
            m_WireData = null;
            return true;
        }
    }
}
