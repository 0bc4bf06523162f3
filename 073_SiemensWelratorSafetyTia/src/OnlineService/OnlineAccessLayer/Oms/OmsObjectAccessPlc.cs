// The program's access to one object of a connected controller over its OMS+ connection (OmsObjectAccessBase: the
// object's attributes and F-data over the framework's OMS+ objects, whose stand-ins reach no controller). The values of
// the running safety program (test mode, safety mode, password, F-version and times of its data blocks) are read and
// written on the controller itself, which is not here: those members stand in, reads throwing FOnlineOmsException that
// says so, writes writing nothing (false), the module data reporting none online.
using System;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Represents the F-object bound to an OMS+ connection of a controller.
    /// </summary>
    internal class OmsObjectAccessPlc : OmsObjectAccessBase
    {
        private readonly IConnection m_Connection;

        public OmsObjectAccessPlc(IConnection connection, IProgrammableDevice device, Object proxyBlock, IEsVersionAccess esVersionAccess,
            IFailsafeBlockIdentityStorage blockIdentityStorage, IOmsLegitimationService legitimationService,
            IOnlineConverterFactory converterFactory, IFailsafeReleaseManagementService releaseManagementService)
            : base(proxyBlock, esVersionAccess, device, legitimationService, converterFactory, releaseManagementService)
        {
            m_Connection = connection;
        }

        private IOMSConnection OmsConnection => m_Connection as IOMSConnection;

        protected override ClientSession Session => OmsConnection?.ClientSession;

        protected override Version ReadEsVersion()
        {
            return EsVersionAccess.GetEsVersionRemote(Session);
        }

        #region Values of the running program (stand in: the controller is not here)

        public override bool TestMode => throw NotHere("test mode");

        public override bool IsDeactivationAllowed => throw NotHere("safety mode deactivation permission");

        public override int FastestCtrl1Idb => throw NotHere("fastest control instance DB");

        public override byte[] GetPassword()
        {
            throw NotHere("password");
        }

        public override Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion = null)
        {
            return new Lazy<byte[]>(GetPassword);
        }

        public override int Version => throw NotHere("F-version");

        public override Lazy<int> LazyVersion => new Lazy<int>(() => Version);

        public override int QTestmode => throw NotHere("test mode output");

        public override int Signature => throw NotHere("signature");

        public override DateTime Timestamp => throw NotHere("time stamp");

        public override uint MaximumCyclicTime => throw NotHere("maximum cycle time");

        public override uint MaxTimSfc => throw NotHere("maximum SFC time");

        public override uint FDiff => throw NotHere("time difference");

        public override bool SafetyModeBlockQ => throw NotHere("safety mode block output");

        public override bool HasDeactivatedSafetyModeTimeout => throw NotHere("safety mode timeout");

        public override int SafetyModeBlockConfiguredTimeoutMs => throw NotHere("configured safety mode timeout");

        public override int SafetyModeBlockRemainingTimeMs => throw NotHere("remaining safety mode time");

        public override IList<object> ReadOperands4DeactivateSafetyMode()
        {
            throw NotHere("safety mode operands");
        }

        public override IList<object> ReadOperands4TestMode()
        {
            throw NotHere("test mode operands");
        }

        public override IList<object> ReadOperands4ProgramValidation()
        {
            throw NotHere("program validation operands");
        }

        /// <summary>A write to the running program needs full access; with it, nothing is written (no controller).</summary>
        public override bool WriteValueInTestMode(int value)
        {
            LegitimationService.LegitimateForSpecificLevel(OmsConnection, ServiceLegitimationLevel.FullAccess);
            return false;
        }

        /// <inheritdoc cref="WriteValueInTestMode"/>
        public override bool WriteSafetyModeBlockInInput(uint value)
        {
            LegitimationService.LegitimateForSpecificLevel(OmsConnection, ServiceLegitimationLevel.FullAccess);
            return false;
        }

        /// <summary>No module data is online (no controller).</summary>
        public override bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos)
        {
            failsafeModuleDataInfos = new List<IFailsafeModuledataInfo>();
            return false;
        }

        private static FOnlineOmsException NotHere(string what)
        {
            return new FOnlineOmsException("The running safety program's " + what + " is read from the controller, which is not here.");
        }

        #endregion
    }
}
