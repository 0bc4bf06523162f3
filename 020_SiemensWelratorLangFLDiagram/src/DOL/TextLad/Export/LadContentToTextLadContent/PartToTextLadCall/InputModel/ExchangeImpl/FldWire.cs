/*
 * Gathers the data of one wire as the exchange interface sets it: an optional UId, an optional
 * powerline flag, and a list of connections to references, part pins or call-part parameters. The
 * same object serves as the writer (Exchange) and the reader (IWireData Access). Part and
 * parameter connections need a non-empty pin name; otherwise a wire error is logged with the
 * wire's UId and nothing is added. Purge drops the connection list.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl
{
    internal class FldWire :
        IExchangePartToTextLadCallWire,
        IWireData,
        IPurgeData,
        IPartFldElement<IExchangePartToTextLadCallWire, IWireData>
    {
        /// <summary>
        /// Protected so that derived classes can also use the factory and the error logger.
        /// </summary>
        protected IPartFldElementServices Services
        {
            get;
        }

        /// <summary>
        /// Stays null until AddUId runs, so an error logged before that carries a null UId.
        /// </summary>
        public int? UId
        {
            get;
            private set;
        }

        public bool? IsPowerline
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts as an empty list; Purge sets it to null, so connection calls are only valid
        /// before Purge.
        /// </summary>
        public IList<IConnectionBaseData> Connections
        {
            get;
            private set;
        } = new List<IConnectionBaseData>();

        IExchangePartToTextLadCallWire IPartFldElement<IExchangePartToTextLadCallWire, IWireData>.Exchange => this;

        IWireData IPartFldElement<IExchangePartToTextLadCallWire, IWireData>.Access => this;

        public FldWire(IPartFldElementServices services)
        {
            Services = services ?? throw new ArgumentNullException("services");
        }

        /// <summary>
        /// Always succeeds; a second call overwrites the earlier value.
        /// </summary>
        public bool AddUId(int uId)
        {
            UId = uId;
            return true;
        }

        public bool AddIsPowerline(bool isPowerline)
        {
            IsPowerline = isPowerline;
            return true;
        }

        /// <summary>
        /// The reference id is not checked; any int is stored as a plain connection.
        /// </summary>
        public bool AddConnectionToReference(int referenceUId)
        {
            Connections.Add(new ConnectionBaseData(referenceUId));
            return true;
        }

        /// <summary>
        /// A null or empty pin name logs an UnexpectedValue wire error and returns false without
        /// adding anything. Otherwise the connection is stored with false as the third flag, which
        /// separates it from AddConnectionToCallPartParameter.
        /// </summary>
        public bool AddConnectionToPart(string pinName, int partUId)
        {
            if (string.IsNullOrEmpty(pinName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogWireError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(UId));
                return false;
            }
            Connections.Add(new ConnectionToPartData(partUId, pinName, false));
            return true;
        }

        /// <summary>
        /// Uses the same validation as AddConnectionToPart and passes true as the third flag. For
        /// example, ("IN", 5) stores part 5, pin IN, with the flag true, while ("", 5) logs an
        /// error and returns false.
        /// </summary>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId)
        {
            if (string.IsNullOrEmpty(pinName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogWireError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(UId));
                return false;
            }
            Connections.Add(new ConnectionToPartData(partUId, pinName, true));
            return true;
        }

        /// <summary>
        /// Unlike FldNet.Purge, this drops the list reference instead of clearing it, leaves UId
        /// and IsPowerline set, and always returns true.
        /// </summary>
        public bool Purge()
        {
            Connections = null;
            return true;
        }
    }
}
