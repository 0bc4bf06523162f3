/*
 * Wraps an inner connection service so that each connection it opens to a card-reader target is
 * also legitimated before it is handed out. TryConnect first connects through the inner service,
 * then dispatches on the surrogate's type. Client-session surrogates get a write-protection check
 * on the card slot and then the legitimation service. EPROM block-drive surrogates get a block
 * snapshot and then the legitimation service. A connection whose legitimation fails is disposed,
 * and the caller receives null with the failing result, while Close and Dispose pass straight to
 * the inner service.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using ICardReaderService = Siemens.Automation.DomainServices.ICardReaderService;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
    internal class CardReaderLegitimationDecorator : IConnectionLegitimationDecorator, IConnectionServiceInternal
    {
        /// <summary>
        /// Inner service that opens and closes the real connections; this class never opens one
        /// itself, and it disposes this service in its own Dispose.
        /// </summary>
        private readonly IConnectionServiceInternal m_connectionService;
        private readonly ILegitimationService m_realLegitimationService;
        private readonly IConnectionServiceFeedbackContext m_feedbackContext;
        private readonly ICardReaderService m_cardReaderService;

        public CardReaderLegitimationDecorator(IConnectionServiceInternal connectionService, ILegitimationService realLegitimationService, IConnectionServiceFeedbackContext feedbackContext, ICardReaderService cardReaderService)
        {
            if (connectionService == null)
            {
                throw new ArgumentNullException(nameof(connectionService));
            }
            if (realLegitimationService == null)
            {
                throw new ArgumentNullException(nameof(realLegitimationService));
            }
            if (feedbackContext == null)
            {
                throw new ArgumentNullException(nameof(feedbackContext));
            }
            if (cardReaderService == null)
            {
                throw new ArgumentNullException(nameof(cardReaderService));
            }
            m_connectionService = connectionService;
            m_realLegitimationService = realLegitimationService;
            m_feedbackContext = feedbackContext;
            m_cardReaderService = cardReaderService;
        }

        /// <summary>
        /// Entry point without a password prompt: it forwards with requestPasswordFromUser set to
        /// false.
        /// </summary>
        public ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool implicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
        {
            return TryConnect(target, desiredLevel, false, implicitlyTrustedConnection, out connectionSurrogate);
        }

        /// <summary>
        /// The out surrogate is non-null only when both the connection and its legitimation
        /// succeed; a connect failure from the inner service is returned unchanged, with whatever
        /// surrogate the inner service set.
        /// </summary>
        public ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, bool implicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
        {
            var connectResult = m_connectionService.TryConnect(target, implicitlyTrustedConnection, out connectionSurrogate);
            if (connectResult == OnlineErrorState.NoError)
            {
                connectResult = Legitimate(connectionSurrogate, desiredLevel, requestPasswordFromUser);
                if (connectResult != OnlineErrorState.NoError)
                {
                    // Disposing releases the rejected connection before the failing result is
                    // returned, and clearing the reference keeps it from reaching the caller.
                    connectionSurrogate.Dispose();
                    connectionSurrogate = null;
                }
            }
            return connectResult;
        }

        /// <summary>
        /// Chooses the legitimation path from the concrete surrogate interface; a surrogate of any
        /// other type raises ArgumentException out of TryConnect.
        /// </summary>
        private ConnectResult Legitimate(IConnectionSurrogate connectionSurrogate, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser)
        {
            if (connectionSurrogate is IPlusCardReaderConnectionSurrogate)
            {
                var cc = ((IPlusCardReaderConnectionSurrogate) connectionSurrogate).ClientSession;
                return Legitimate(cc, connectionSurrogate.ControllerTarget, desiredLevel, requestPasswordFromUser);
            }
            if (connectionSurrogate is IClassicCardReaderConnectionSurrogate)
            {
                var epromS7BlocksDrive = ((IClassicCardReaderConnectionSurrogate) connectionSurrogate).EpromS7BlockDrive;
                return Legitimate(epromS7BlocksDrive, desiredLevel, requestPasswordFromUser);
            }
            throw new ArgumentException("Unknown connection surrogate type : " + connectionSurrogate.GetType().Name, nameof(connectionSurrogate));
        }

        private ConnectResult Legitimate(ClientSession clientSession, ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser)
        {
            // Only a Write request checks the card. For example, Read skips straight to the
            // legitimation service, while Write on a slot reported read-only returns
            // CardWriteProtectionIsSet without asking for a password.
            if (desiredLevel == NeededProtectionLevel.Write && IsCardWriteProtected(target))
            {
                return new ConnectResult(OnlineErrorState.CardWriteProtectionIsSet);
            }

            if (!m_realLegitimationService.Legitimate(clientSession, desiredLevel, requestPasswordFromUser))
            {
                // The failure is logged first so that its message cell can travel in the result to
                // the caller.
                var messageCell = m_feedbackContext.LogLegitimationFailure();
                return new ConnectResult(OnlineErrorState.LegitimationFailureNeedProgramOrKnowHowProtectionPassword, messageCell);
            }
            return ConnectResult.Success;
        }

        private ConnectResult Legitimate(IEpromS7BlocksDrive epromDrive, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser)
        {
            // The block snapshot is taken before legitimation and outside the try, so an exception
            // from it propagates rather than being turned into a legitimation failure.
            epromDrive.Blocks.SmartReadSnapshot();
            try
            {
                if (!m_realLegitimationService.Legitimate(epromDrive, desiredLevel, requestPasswordFromUser))
                {
                    var messageCell = m_feedbackContext.LogLegitimationFailure();
                    return new ConnectResult(OnlineErrorState.LegitimationFailureNeedProgramOrKnowHowProtectionPassword, messageCell);
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException from the legitimation service is reported as the same
                // password failure, but without logging and so without a message cell.
                return new ConnectResult(OnlineErrorState.LegitimationFailureNeedProgramOrKnowHowProtectionPassword);
            }
            return ConnectResult.Success;
        }

        private bool IsCardWriteProtected(ISwControllerTarget target)
        {
            var controllerTarget = target.ToCoreObject();
            var slotInfo = m_cardReaderService.GetSlotInfo(controllerTarget);
            // A slot for which no info is returned counts as write-protected, so Write is refused
            // when the card state is unknown.
            return slotInfo == null || slotInfo.IsReadOnly;
        }

        /// <summary>
        /// The plain IConnectionServiceInternal entry point asks for Read level only, so card write
        /// protection is never checked on this path.
        /// </summary>
        public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connection)
        {
            return TryConnect(target, NeededProtectionLevel.Read, useImplicitlyTrustedConnection, out connection);
        }

        public void Close(IConnectionSurrogate connectionSurrogate)
        {
            m_connectionService.Close(connectionSurrogate);
        }

        /// <summary>
        /// Disposing the decorator also disposes the inner service.
        /// </summary>
        public void Dispose()
        {
            m_connectionService.Dispose();
        }
    }
}
