/*
 * Collects the output data of one wire, namely its UId, its power-line flag and an ordered list of
 * connections. Each Add method appends or sets one item and returns true, except that an empty pin
 * name is logged as a wire error and returns false. The list mixes four connection shapes:
 * references, part pins, call-part parameters and kind/direction connections. Purge drops the
 * list, so the object must not be filled after it is purged.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.ExceptionService;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
    internal class WireOutput : IWireOutput, IPurgeData
    {
        protected IPartFldElementServices Services { get; private set; }

        /// <summary>
        /// Nullable until AddUid is called, and error reports pass whatever value it holds at that
        /// moment.
        /// </summary>
        public int? UId { get; private set; }
        public bool? IsPowerline { get; private set; }
        /// <summary>
        /// Keeps insertion order, so connections appear in the order the converter added them.
        /// </summary>
        public IList<IConnectionBaseOutput> Connections { get; private set; } = new List<IConnectionBaseOutput>();

        public WireOutput(IPartFldElementServices services)
        {
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }
        
        public bool AddUid(int uid)
        {
            UId = uid;
            return true;
        }

        public bool AddIsPowerline(bool isPowerline)
        {
            IsPowerline = isPowerline;
            return true;
        }

        public bool AddConnectionToReference(int referenceUId)
        {
            // A reference end is stored only by the referenced UId, with no pin name.
            Connections.Add(new ConnectionBaseData(referenceUId));
            return true;
        }

        public bool AddConnectionToPart(string pinName, int partUId, int commentId)
        {
            if (string.IsNullOrEmpty(pinName))
            {
                // Error info carries the current UId, which is null if AddUid has not been called
                // yet.
                Services.ErrorLogger.FLDErrorFeedback.LogWireError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(UId));
                return false;
            }
            // The false flag marks a plain part pin. AddConnectionToCallPartParameter stores the
            // same shape with true.
            Connections.Add(new ConnectionToPartData(partUId, pinName, false));
            return true;
        }
        
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId)
        {
            if (string.IsNullOrEmpty(pinName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogWireError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(UId));
                return false;
            }
            Connections.Add(new ConnectionToPartData(partUId, pinName, true));
            return true;
        }
        
        public bool AddConnection(ParameterKind kind, ParameterDirection direction, int partUid)
        {
            // The name is left empty, and the connection is identified by kind, direction and part
            // UId.
            var connection = new TextLadCallPartConnection(string.Empty, kind, direction, partUid);
            Connections.Add(connection);
            return true;
        }
        
        public bool AddNameConnection(string name, ParameterDirection direction, int partUid)
        {
            // Always stores ParameterKind.Name, so a named connection is distinguished by its
            // name.
            var connection = new TextLadCallPartConnection(name, ParameterKind.Name, direction, partUid);
            Connections.Add(connection);
            return true;
        }

        public bool Purge()
        {
            // After this call, any further Add of a connection throws NullReferenceException.
            Connections = null;
            return true;
        }
    }
}
