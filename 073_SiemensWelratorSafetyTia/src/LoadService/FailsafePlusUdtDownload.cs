/*
 * Completes the download of user data types for the failsafe software path. For each completed
 * block whose offline object is a UserTypeData, it copies the failsafe-compliant attributes from
 * the offline UDT to the matching online UDT. Other blocks pass through unchanged, and every call
 * returns an empty action list and a new Error.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OMSPlus.Managed.Private;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SignatureService;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FailsafePlusUdtDownload : FailsafePlusSoftwareDownload
    {
        /// <summary>
        /// Copies the failsafe-compliant attributes from the offline UDT to the online one.
        /// </summary>
        private readonly IFailsafeCompliantUdtAttributesTransfer m_FailsafeCompliantUdtAttributesTransfer;
        internal FailsafePlusUdtDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase, 
            IFailsafeBlockIdentityStorage fBlockIdentityStorage, IFailsafeSignatureService fSignatureService,
            IFailsafeCompliantUdtAttributesTransfer failsafeCompliantUdtAttributesTransfer, IFailsafeDevSetting failsafeDevSetting, ISerialNumberLoadMessageDecision serialNumberLoadMessageDecision)
            : base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase, fBlockIdentityStorage, fSignatureService, failsafeDevSetting, serialNumberLoadMessageDecision)
        {
            m_FailsafeCompliantUdtAttributesTransfer = failsafeCompliantUdtAttributesTransfer;
        }

        /// <summary>
        /// Unlike the base class, this download always allows Openness.
        /// </summary>
        public override bool IsOpennessDownloadAllowed => true;

        public override Error CompleteDownloadBlock(IClientSession clientSession, Rid onlineBlock, ICoreObject offlineBlock, out IList<HookDownloadAction> additionalEntries, IEnumerable<ILoadConnectionDecorator> loadConnections)
        {
            // Picks the first load connection whose ClientSession equals the given session.
            var loadConnection = loadConnections.FirstOrDefault(connection => clientSession.Equals(connection.ClientSession));
            if (offlineBlock.IsTypeOf(typeof(UserTypeData)))
            {
                var fudt = m_FObjectFactory.Create<IUdt>(offlineBlock);
                // The online UDT is disposed as soon as the attributes have been transferred.
                using (var onlineUdt = GetOnlineUdtViaClientSession(onlineBlock, clientSession, loadConnection))
                {
                    m_FailsafeCompliantUdtAttributesTransfer.SetOnlineFromOffAttributes(onlineUdt, fudt);
                }
            }

            // The out list is assigned on every path, so callers always get a list. This override
            // adds no extra download actions.
            additionalEntries = new List<HookDownloadAction>();
            return new Error();
        }
    }
}
