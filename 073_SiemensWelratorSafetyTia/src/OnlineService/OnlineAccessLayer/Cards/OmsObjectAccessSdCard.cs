// The program's access to one object of the safety program on an SD memory card, through the session of the framework's
// card reader service (OmsObjectAccessBase: the object's attributes and F-data over the framework's OMS+ objects, whose
// stand-ins reach no card). A card holds no running program: its test mode, safety mode, password and operand members
// are not valid there and throw, as for the classic card reader.
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Cards
{
    /// <summary>
    /// Represents the F-object on an SD memory card in the card reader. Only the object's attributes and its F-data
    /// are valid; everything tied to a running controller throws.
    /// </summary>
    internal class OmsObjectAccessSdCard : OmsObjectAccessBase
    {
        private const string NotValid = "Not valid for the SD card.";

        private ICardReaderService CardReaderService { get; }

        public OmsObjectAccessSdCard(Object proxyBlock, IEsVersionAccess esVersionAccess, IFailsafeBlockIdentityStorage blockIdentityStorage,
            ICardReaderService cardReaderService, IProgrammableDevice device, IOmsLegitimationService legitimationService,
            IOnlineConverterFactory converterFactory, IFailsafeReleaseManagementService releaseManagementService)
            : base(proxyBlock, esVersionAccess, device, legitimationService, converterFactory, releaseManagementService)
        {
            CardReaderService = cardReaderService;
        }

        /// <summary>The card's session, as the card reader service gives it for the device.</summary>
        protected override ClientSession Session
        {
            get
            {
                try
                {
                    return CardReaderService.GetSession(Device.ExtractEncapsulatedCoreObject());
                }
                catch (ArgumentException)
                {
                    throw new FOnlineConnectionException("No card reader connection.");
                }
            }
        }

        /// <summary>The card keeps the ES version in its PLC object (as the SD card connection writes it).</summary>
        protected override Version ReadEsVersion()
        {
            return EsVersionAccess.GetEsVersionFromObjectId(Session);
        }

        #region Not valid on a card

        public override bool TestMode => throw new InvalidOperationException(NotValid);

        public override bool IsDeactivationAllowed => throw new InvalidOperationException(NotValid);

        public override int FastestCtrl1Idb => throw new InvalidOperationException(NotValid);

        public override byte[] GetPassword()
        {
            throw new InvalidOperationException(NotValid);
        }

        public override Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion = null)
        {
            throw new InvalidOperationException(NotValid);
        }

        public override int Version => throw new InvalidOperationException(NotValid);

        public override Lazy<int> LazyVersion => throw new InvalidOperationException(NotValid);

        public override int QTestmode => throw new InvalidOperationException(NotValid);

        public override int Signature => throw new InvalidOperationException(NotValid);

        public override DateTime Timestamp => throw new InvalidOperationException(NotValid);

        public override uint MaximumCyclicTime => throw new InvalidOperationException(NotValid);

        public override uint MaxTimSfc => throw new InvalidOperationException(NotValid);

        public override uint FDiff => throw new InvalidOperationException(NotValid);

        public override bool SafetyModeBlockQ => throw new InvalidOperationException(NotValid);

        public override bool HasDeactivatedSafetyModeTimeout => throw new InvalidOperationException(NotValid);

        public override int SafetyModeBlockConfiguredTimeoutMs => throw new InvalidOperationException(NotValid);

        public override int SafetyModeBlockRemainingTimeMs => throw new InvalidOperationException(NotValid);

        public override IList<object> ReadOperands4DeactivateSafetyMode()
        {
            throw new InvalidOperationException(NotValid);
        }

        public override IList<object> ReadOperands4TestMode()
        {
            throw new InvalidOperationException(NotValid);
        }

        public override IList<object> ReadOperands4ProgramValidation()
        {
            throw new InvalidOperationException(NotValid);
        }

        public override bool WriteValueInTestMode(int value)
        {
            throw new InvalidOperationException(NotValid);
        }

        public override bool WriteSafetyModeBlockInInput(uint value)
        {
            throw new InvalidOperationException(NotValid);
        }

        public override bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos)
        {
            throw new InvalidOperationException(NotValid);
        }

        #endregion
    }
}
