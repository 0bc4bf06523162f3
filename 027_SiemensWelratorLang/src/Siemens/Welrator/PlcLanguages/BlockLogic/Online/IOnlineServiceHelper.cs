/*
 * Bundles the services and connection state an online operation uses, namely legitimation,
 * feedback, card reader and RID services, a settable consistency size and the current connection.
 * Connect takes a NeededProtectionLevel, such as one from GetProtectionLevel, together with a
 * connection type and a dialog flag, returns an OnlineErrorState, and Disconnect closes the
 * connection again.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal interface IOnlineServiceHelper
    {
        ILegitimationService LegitimationService { get; }
        IFeedbackContext FeedbackContext { get; }
        IFeedbackService FeedbackService { get; }
        ICardReaderService CardReaderService { get; }
        /// <summary>
        /// ConsistencySize is settable, unlike the other properties.
        /// </summary>
        int ConsistencySize { get; set; }
        IConnection Connection { get; }
        IRidService RidService { get; }

        IOnlineObjectProvider GetOnlineObjectProvider(ICoreObject target);
        NeededProtectionLevel GetProtectionLevel(System.Collections.Generic.IList<ICoreObject> objectsToCheck);
        /// <summary>
        /// Both overloads accept an optional parent message cell that defaults to null and return a
        /// bool; one takes an Error and the other an OnlineErrorState.
        /// </summary>
        bool ShowFeedBackMessage(Error errorState, IMessageCell parentMessageCell = null);
        bool ShowFeedBackMessage(OnlineErrorState errorState, IMessageCell parentMessageCell = null);
        OnlineErrorState Connect(NeededProtectionLevel protectionLevel, string connectionType, bool showDialog);
        void Disconnect();
        bool IsPlcInRun();
		bool IsOnlinePlusTarget(ICoreObject target);
    }
}
