using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    /// <summary>
    /// Access to one online block, covering header data, passwords, signatures, test mode and
    /// safety mode operands. Callers must dispose it.
    /// </summary>
    public interface IFOnlineAccessProxy : IDisposable
    {
        System.Version GetEsVersion();

        System.DateTime CodeModifiedTime { get; }

        string Producer { get; }

        string Family { get; }

        string Name { get; set; }

        string UniqueOnlineName { get; }

        bool FProtectedFlag { get; set; }

        bool IsSpecificObjectExisting { get; }

        void DeleteSpecificObjectIfAvailable();

        byte[] GetPassword();

        /// <summary>
        /// The version may be passed lazily, so that it is read only when the password is actually
        /// needed.
        /// </summary>
        Lazy<byte[]> GetLazyPassword(Lazy<int> lazyVersion = null);

        int Signature { get; }

        System.DateTime Timestamp { get; }

        uint Rid { get; }

        bool FailsafeCompliant { get; set; }

        /// <summary>
        /// The hash is read and written through methods, so that it is not exposed as a byte array
        /// property.
        /// </summary>
        byte[] GetBlockFailsafeIfrHash();

        void SetBlockFailsafeIfrHash(byte[] value);

        void SetFailsafeControlFailsafeIfrHash(byte[] value);

        /// <summary>
        /// Setting this changes only the proxy's value. Writing it to the device happens elsewhere.
        /// </summary>
        uint FCCconfig { get; set; }

        uint OverallSignature { get; set; }

        IFailsafeProgramInfo FailsafeProgramInfo { get; }

        /// <summary>
        /// The flag turns on consistent upload for this write.
        /// </summary>
        void SetFailsafeProgramInfo(IFailsafeProgramInfo programInfo, bool consistentUploadEnabled);

        int FunctionalSignature { get; set; }

        IFailsafeRtgData RtgData { get; }

        void SetRtgData(IFailsafeRtgData rtgData, bool consistentUploadEnabled);

        uint RtgNumber { get; set; }

        uint RidOfRtgSysInfoDb { get; set; }

        uint CheckSum { get; set; }

        int BlockNumber { get; }

        BlockClass BlockType { get; }

        ProgrammingLanguage Language { get; }

        /// <summary>
        /// Gets the testmode flag value.
        /// </summary>
        bool TestMode { get; }

        /// <summary>
        /// Indicates whether deactivation of safety-mode is allowed or not.
        /// </summary>
        bool IsDeactivationAllowed { get; }

        /// <summary>
        /// Gets the fastest ctrl1idb Online block number.
        /// </summary>
        int FastestCtrl1Idb { get; }

        /// <summary>
        /// Gets the failsafe version.
        /// Prefer <see cref="LazyVersion"/> over using this getter directly.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// Lazy initialization for getter method <see cref="Version"/>.
        /// </summary>
        Lazy<int> LazyVersion { get; }

        /// <summary>
        /// Read separately from TestMode, from its own operand.
        /// </summary>
        int QTestmode { get; }

        /// <summary>
        /// Each Read method returns a list of values whose order follows the operand set. Index
        /// with care.
        /// </summary>
        IList<object> ReadOperands4DeactivateSafetyMode();

        IList<object> ReadOperands4TestMode();

        /// <summary>
        /// Writes the given value into the test mode operand.
        /// </summary>
        bool WriteValueInTestMode(int value);

        /// <summary>
        /// Values needed to validate the program.
        /// </summary>
        IList<object> ReadOperands4ProgramValidation();

        uint MaximumCyclicTime { get; }

        uint MaxTimSfc { get; }

        uint FDiff { get; }

        /// <summary>
        /// Tells which failsafe block kind this is. Settable, so a classification can be corrected.
        /// </summary>
        FBlockExtensions.FBlockIdentity FBlockIdentity { get; set; }

        uint RidOfCtrl1IDb { get; set; }

        bool SafetyModeBlockQ { get; }

        bool HasDeactivatedSafetyModeTimeout { get; }

        /// <summary>
        /// Both times are in milliseconds.
        /// </summary>
        int SafetyModeBlockConfiguredTimeoutMs { get; }

        int SafetyModeBlockRemainingTimeMs { get; }

        /// <summary>
        /// A list that holds the optimization CRC and the code CRC values.
        /// </summary>
        IList<uint> FailsafeOptiAndCodeCrc { get; set; }

        /// <summary>
        /// Writes the given value into the input of the safety mode block.
        /// </summary>
        bool WriteSafetyModeBlockInInput(uint value);

        /// <summary>
        /// Rereads the header, so that cached properties pick up the current state of the PLC.
        /// </summary>
        void RefreshCachedHeader();

        int GetUploadRelevantParentFolderId { get; }

        /// <summary>
        /// Returns false when there is no module data. The out value is then not meaningful.
        /// </summary>
        bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos);
    }
}
