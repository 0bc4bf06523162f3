/*
 * Handles the download of a global F-I/O status block on top of the failsafe plus software
 * download. Message building adds the PLC password messages after the base ones. When a block
 * download completes, the offline block is converted to a global F-I/O status block if possible,
 * and its attributes are then copied onto the online block, which is opened through the load
 * connection of the calling client session.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using System.Collections.Generic;
    using System.Linq;
    using Automation.ObjectFrame;
    using Automation.OMSPlus.Managed;
    using PlcLanguages.BlockLogic;
    using Safety.Interface;
    using Safety.Interface.FOM;
    using Safety.Interface.SignatureService;

    class FailsafeGlobalFioStatusBlockPlusDownload : FailsafePlusSoftwareDownload
    {
        /// <summary>
        /// Copies attribute values from the offline status block onto the opened online block.
        /// </summary>
        private readonly IGlobalFioStatusBlockAttributesTransfer m_GlobalFioStatusBlockAttributesTransfer;

        internal FailsafeGlobalFioStatusBlockPlusDownload(
            ILoadServiceData loadServiceData,
            DtoSwDownloadBase dtoSwDownloadBase,
            IDtoLoadServiceBase dtoLoadServiceBase,
            IFailsafeBlockIdentityStorage fBlockIdentityStorage,
            IFailsafeSignatureService fSignatureService,
            IGlobalFioStatusBlockAttributesTransfer globalFioStatusBlockAttributesTransfer,
            IFailsafeDevSetting failsafeDevSetting,
            ISerialNumberLoadMessageDecision serialNumberLoadMessageDecision)
            : base(
                loadServiceData,
                dtoSwDownloadBase,
                dtoLoadServiceBase,
                fBlockIdentityStorage,
                fSignatureService,
                failsafeDevSetting,
                serialNumberLoadMessageDecision)
        {
            this.m_GlobalFioStatusBlockAttributesTransfer = globalFioStatusBlockAttributesTransfer;
        }

        /// <summary>
        /// The base messages are built first, then the inactive PLC password message is created
        /// before the password is set.
        /// </summary>
        protected override void BuildNormalLoadMessages()
        {
            base.BuildNormalLoadMessages();
            LoadConditionSetter.CreateInactivePlcPasswordMessage();
            LoadConditionSetter.SetPlcPassword();
        }

        public override Error CompleteDownloadBlock(
            IClientSession clientSession,
            Rid onlineBlock,
            ICoreObject offlineBlockCore,
            out IList<HookDownloadAction> additionalEntries,
            IEnumerable<ILoadConnectionDecorator> loadConnections)
        {
            // The connection is chosen by matching its client session; if none matches, null is
            // passed on unchanged.
            var loadConnection = loadConnections.FirstOrDefault(
                connection =>
                    clientSession.Equals(
                        connection.ClientSession));

            // Attributes are transferred only when the offline block converts to a global F-I/O
            // status block; any other block is skipped.
            if (m_FObjectFactory.TryCreate(
                offlineBlockCore,
                out IGlobalFIOStatusBlock globalFIOStatusBlock))
            {
                SetGlobalFioStatusBlockData(
                    clientSession,
                    onlineBlock,
                    globalFIOStatusBlock,
                    loadConnection);
            }

            // Every path ends with an empty list and a new Error, whether or not a transfer
            // happened.
            additionalEntries = new List<HookDownloadAction>();

            return new Error();
        }

        private void SetGlobalFioStatusBlockData(
            IClientSession clientSession,
            Rid onlineBlock,
            IGlobalFIOStatusBlock globalFIOStatusBlock,
            ILoadConnectionDecorator loadConnection)
        {
            // The using block disposes the online block after the transfer, even if the transfer
            // throws.
            using (var onlineBlock4Set = GetOnlineBlockViaClientSession(
                onlineBlock,
                clientSession,
                loadConnection))
            {
                m_GlobalFioStatusBlockAttributesTransfer.SetOnlineFromOfflineAttributes(
                    onlineBlock4Set,
                    globalFIOStatusBlock);
            }
        }
    }
}
