/*
 * Abstract base for the per-access-route view of one block on a connected device, exposing its
 * header values (identity, checksums, signatures, hashes, runtime-group and program data,
 * safety-mode and test-mode state, password) plus a few read/write operations on it. Every member
 * is abstract except RefreshCachedHeader, which is an empty virtual, so each concrete route
 * decides how values are fetched and written. OamConnectionBase obtains one of these proxies per
 * directory entry and wraps it in an online block object, choosing the wrapper from BlockType,
 * Family and Name.
 */
using Siemens.Automation.AdvancedReleaseManagement.FacadeInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.Core.Services;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands.FOperand;
using Siemens.Welrator.Lang.BlockHandling.ClientApi.FExtensions;
using Siemens.Welrator.Lang.BlockHandling.IncrementalModel.ClientApi.OnlineModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.PLAPI.AccessLayer;
using Siemens.Welrator.Lang.Types.OnlineModel;
using Siemens.Welrator.Lang.Types.OnlineModel.Providers;
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using OnlineAccess = Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineAccess;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.ModuleArea;
using Siemens.Welrator.Safety.Flx.Program.Serializer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    /// <summary>
    /// The only behaviour defined here is the empty RefreshCachedHeader, so a route that caches
    /// nothing needs no override of it.
    /// </summary>
    internal abstract class FOnlineAccessProxy : IFOnlineAccessProxy
    {
        public abstract DateTime CodeModifiedTime { get; }
        public abstract string Producer { get; }
        /// <summary>
        /// Family and Name drive block classification in OamConnectionBase: when Family equals
        /// "Safety11" the Name prefix is tested, otherwise the Family prefix itself, so
        /// implementations must return non-null strings here.
        /// </summary>
        public abstract string Family { get; }
        public abstract string Name { get; set; }

        public abstract uint CheckSum { get; set; }
        public abstract FBlockIdentity FBlockIdentity { get; set; }
        public abstract uint RidOfCtrl1IDb { get; set; }
        /// <summary>
        /// The block hash is read and written through methods rather than a property; the
        /// failsafe-control hash has a setter but no matching getter on this type.
        /// </summary>
        public abstract byte[] GetBlockFailsafeIfrHash();
        public abstract void SetBlockFailsafeIfrHash(byte[] value);
        public abstract void SetFailsafeControlFailsafeIfrHash(byte[] value);
        public abstract uint FCCconfig { get; set; }
        public abstract uint OverallSignature { get; set; }
        public abstract IFailsafeRtgData RtgData { get; }
        public abstract void SetRtgData(IFailsafeRtgData rtgData, bool consistentUploadEnabled);
        public abstract uint RtgNumber { get; set; }
        public abstract uint RidOfRtgSysInfoDb { get; set; }
        public abstract IFailsafeProgramInfo FailsafeProgramInfo { get; }
        public abstract void SetFailsafeProgramInfo(IFailsafeProgramInfo programInfo, bool consistentUploadEnabled);
        public abstract int FunctionalSignature { get; set; }
        public abstract bool SafetyModeBlockQ { get; }
        public abstract bool HasDeactivatedSafetyModeTimeout { get; }
        public abstract int SafetyModeBlockConfiguredTimeoutMs { get; }
        public abstract int SafetyModeBlockRemainingTimeMs { get; }
        public abstract IList<uint> FailsafeOptiAndCodeCrc { get; set; }
        /// <summary>
        /// Success is reported as a bool, so a caller must check the result rather than rely on an
        /// exception.
        /// </summary>
        public abstract bool WriteSafetyModeBlockInInput(uint value);
        public abstract bool TestMode { get; }
        public abstract bool IsDeactivationAllowed { get; }

        public abstract int FastestCtrl1Idb { get; }

        public abstract byte[] GetPassword();
        /// <summary>
        /// Both arguments and results are Lazy, so neither the version nor the password is produced
        /// until its Value is first read; lazyVersion defaults to null when omitted.
        /// </summary>
        public abstract Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion = null);
        public abstract int Version { get; }
        public abstract Lazy<int> LazyVersion { get; }
        public abstract int QTestmode { get; }
        public abstract int Signature { get; }
        public abstract DateTime Timestamp { get; }
        public abstract int BlockNumber { get; }

        public abstract uint MaximumCyclicTime { get; }

        public abstract uint MaxTimSfc { get; }

        public abstract uint FDiff { get; }




        public abstract bool IsSpecificObjectExisting { get; }

        public abstract Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockType { get; }
        public abstract ProgrammingLanguage Language { get; }
        public abstract string UniqueOnlineName { get; }

        public abstract bool FProtectedFlag { get; set; }
        public abstract bool FailsafeCompliant { get; set; }
        public abstract uint Rid { get; }

        /// <summary>
        /// The operand reads return untyped object lists, so callers must know the element types
        /// each implementation puts in them.
        /// </summary>
        public abstract IList<object> ReadOperands4DeactivateSafetyMode();

        public abstract IList<object> ReadOperands4TestMode();

        public abstract bool WriteValueInTestMode(int value);

        public abstract IList<object> ReadOperands4ProgramValidation();

        public abstract void DeleteSpecificObjectIfAvailable();

        public abstract int GetUploadRelevantParentFolderId { get; }

        /// <summary>
        /// Follows the Try pattern: the bool result tells whether the out sequence holds usable
        /// data.
        /// </summary>
        public abstract bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos);

        /// <summary>
        /// Every AccessRoute has its own implementation how to get the ES version
        /// </summary>
        public abstract Version GetEsVersion();

        /// <summary>
        /// In case there are outdated values, they can be refreshed using this call.
        /// Two examples are in case of upload or in case of download to the device.
        /// </summary>
        public virtual void RefreshCachedHeader()
        {
        }

        #region IDisposable implementation

        /// <summary>
        /// Proper disposing of obtained resources
        /// </summary>
        public abstract void Dispose();

        #endregion
    }
}
