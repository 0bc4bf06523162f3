// The program's access to one object (block, F-control, runtime group) of a controller's object model through OMS+,
// over the object the session's proxy tree holds: its name, RID and F-flag, its attributes and the entries of its
// F-data attribute (keyed by OmsSparseArrayKeys, converted as the ES version online says). What it reads and writes goes
// through the framework's OMS+ objects; here their stand-ins reach no controller, so a read or write of an attribute
// fails as "not connected" and surfaces as FOnlineOmsAccessException. The attribute ids 7735 (overall signature) and
// 7844 (F-data) are the ones the background reader reads; the other attribute ids below are the stand-in
// controller's own (distinct from every other id of the stand-ins and the parts), no file giving the device's.
using System;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Block access through an OMS+ proxy object. Attribute setters change the proxy object only; the download writes
    /// it to the device. Each access route gives its session and ES version read and the values of the running program.
    /// </summary>
    internal abstract class OmsObjectAccessBase : FOnlineAccessProxy, IFOmsOnlineAccessProxy
    {
        /// <summary>
        /// The attribute ids are used with GetAttribute and SetAttribute on the proxy object. Each
        /// property asks GetValue for its own .NET type, and a failed conversion surfaces through
        /// HandleOmsResult.
        /// </summary>
        internal const uint OverallSignatureAid = 7735u;
        /// <summary>
        /// This one attribute holds every F-data entry as a Value keyed by OmsSparseArrayKeys.
        /// ReadEntry and SetEntry always go through it, never through a separate attribute per
        /// entry.
        /// </summary>
        internal const uint FailsafeDataAid = 7844u;
        internal const uint CheckSumAid = 9201u;
        internal const uint BlockNumberAid = 9202u;
        internal const uint BlockTypeAid = 9203u;
        internal const uint LanguageAid = 9204u;
        internal const uint CodeModifiedTimeAid = 9205u;
        internal const uint ProducerAid = 9206u;
        internal const uint FamilyAid = 9207u;
        internal const uint FunctionalSignatureAid = 9208u;
        internal const uint FccConfigAid = 9209u;
        internal const uint RtgNumberAid = 9210u;
        internal const uint RidOfRtgSysInfoDbAid = 9211u;
        internal const uint FailsafeCompliantAid = 9212u;
        internal const uint ParentFolderIdAid = 9213u;
        internal const uint BlockFailsafeIfrHashAid = 9214u;
        internal const uint FailsafeControlFailsafeIfrHashAid = 9215u;

        /// <summary>Bit 30 of an object's flags marks a fail-safe object (as the F-classifier reads it).</summary>
        internal const uint FailsafeFlag = 0x40000000u;

        /// <summary>
        /// This is null until the first GetEsVersion call and is set back to null by
        /// RefreshCachedHeader. If ReadEsVersion returns null, nothing is cached, and the next call
        /// reads the version again.
        /// </summary>
        private Version m_EsVersion;

        /// <summary>
        /// DeleteSpecificObjectIfAvailable sets this to null. After that, only
        /// IsSpecificObjectExisting, the FProtectedFlag getter and DeleteSpecificObjectIfAvailable
        /// check for null; the other members dereference it.
        /// </summary>
        protected Object ProxyBlock { get; private set; }

        protected IEsVersionAccess EsVersionAccess { get; }

        protected IProgrammableDevice Device { get; }

        /// <summary>
        /// In this class the service is used only in Dispose, which clears its remembered
        /// legitimation levels.
        /// </summary>
        protected IOmsLegitimationService LegitimationService { get; }

        /// <summary>
        /// Converters are chosen by version. Reads pass GetEsVersion() and writes pass
        /// ConverterVersion, so reads and writes can use different formats while the online version
        /// has major 0.
        /// </summary>
        private IOnlineConverterFactory ConverterFactory { get; }

        /// <summary>
        /// This may be null. ConverterVersion then falls back to the online version.
        /// </summary>
        private IFailsafeReleaseManagementService ReleaseManagementService { get; }

        /// <summary>
        /// proxyBlock may be null, which IsSpecificObjectExisting reports. The services are stored
        /// as given, without null checks.
        /// </summary>
        protected OmsObjectAccessBase(Object proxyBlock, IEsVersionAccess esVersionAccess, IProgrammableDevice device,
            IOmsLegitimationService legitimationService, IOnlineConverterFactory converterFactory,
            IFailsafeReleaseManagementService releaseManagementService)
        {
            ProxyBlock = proxyBlock;
            EsVersionAccess = esVersionAccess;
            Device = device;
            LegitimationService = legitimationService;
            ConverterFactory = converterFactory;
            ReleaseManagementService = releaseManagementService;
        }

        /// <summary>The session the proxy object belongs to.</summary>
        protected abstract ClientSession Session { get; }

        /// <summary>Reads the safety ES version from the device (or card) of the session.</summary>
        protected abstract Version ReadEsVersion();

        /// <summary>The ES version online, read once until the header is refreshed.</summary>
        public override Version GetEsVersion()
        {
            // Only the first call reaches ReadEsVersion; later calls return the cached value until
            // RefreshCachedHeader clears it. A device read that throws leaves the cache empty.
            return m_EsVersion ?? (m_EsVersion = ReadEsVersion());
        }

        /// <summary>
        /// The version the converters are chosen by: the one online, or, while none is set there yet (a first download),
        /// the safety compatibility version of the release management.
        /// </summary>
        private Version ConverterVersion
        {
            get
            {
                Version online = GetEsVersion();
                return online != null && online.Major != 0 ? online : ReleaseManagementService?.SafetyCompatibilityVersion ?? online;
            }
        }

        public override void RefreshCachedHeader()
        {
            // Clearing the cache makes the next GetEsVersion read from the device again, and
            // ConverterVersion follows that new reading.
            m_EsVersion = null;
        }

        #region Object members

        public override string Name
        {
            get { return ProxyBlock.Name; }
            set { ProxyBlock.Name = value; }
        }

        /// <summary>
        /// An object without a Rid gives 0. A null ProxyBlock is not covered and throws.
        /// </summary>
        public override uint Rid => ProxyBlock.Rid?.RID ?? 0;

        public override bool IsSpecificObjectExisting => ProxyBlock != null;

        public override bool FProtectedFlag
        {
            get { return ProxyBlock != null && (ProxyBlock.Flags & FailsafeFlag) != 0; }
            // Only bit 30 changes; all other flag bits are kept. Setting the flag on flags
            // 0x00000005 gives 0x40000005, and clearing it again gives 0x00000005.
            set { ProxyBlock.Flags = value ? ProxyBlock.Flags | FailsafeFlag : ProxyBlock.Flags & ~FailsafeFlag; }
        }

        /// <summary>An object of the object model is unique online by its name (as the block list matches it).</summary>
        public override string UniqueOnlineName => ProxyBlock.Name;

        /// <summary>Deletes the object from the proxy tree (the download removes it from the device); none: nothing.</summary>
        public override void DeleteSpecificObjectIfAvailable()
        {
            // An object without a parent cannot be deleted through DeleteChildObject. It is left
            // as it is, and ProxyBlock keeps its value.
            if (ProxyBlock?.Parent == null)
            {
                return;
            }

            Error error = ProxyBlock.Parent.DeleteChildObject(ProxyBlock);
            // A failure with code -12 is passed over like a successful delete, and any other
            // failure throws. Because the throw comes first, ProxyBlock stays set when the delete
            // fails.
            if (error.Failed && error.CodeNumber != -12)
            {
                HandleOmsResult(error);
            }
            // After this, IsSpecificObjectExisting reports false, and a second call returns at the
            // parent check.
            ProxyBlock = null;
        }

        #endregion

        #region Attributes

        public override uint CheckSum
        {
            get { return GetAttribute<uint>(CheckSumAid); }
            set { SetAttribute(CheckSumAid, value); }
        }

        /// <summary>
        /// The attribute is stored unsigned and is cast to int here.
        /// </summary>
        public override int BlockNumber => (int)GetAttribute<uint>(BlockNumberAid);

        /// <summary>The block class number the object holds.</summary>
        public override BlockClass BlockType => (BlockClass)GetAttribute<uint>(BlockTypeAid);

        public override ProgrammingLanguage Language => (ProgrammingLanguage)GetAttribute<uint>(LanguageAid);

        /// <summary>The stand-in controller counts its time stamps in ticks (100 ns) since 0001, UTC.</summary>
        public override DateTime CodeModifiedTime => new DateTime(GetAttribute<Timestamp>(CodeModifiedTimeAid).Int64Value, DateTimeKind.Utc);

        public override string Producer => GetAttribute<string>(ProducerAid);

        public override string Family => GetAttribute<string>(FamilyAid);

        public override int FunctionalSignature
        {
            get { return GetAttribute<int>(FunctionalSignatureAid); }
            set { SetAttribute(FunctionalSignatureAid, value); }
        }

        public override uint OverallSignature
        {
            // The attribute is a Bitset32, not a plain uint, so both accessors convert through
            // Bitset32.
            get { return GetAttribute<Bitset32>(OverallSignatureAid).UInt32Value; }
            set { SetAttribute(OverallSignatureAid, new Bitset32(value)); }
        }

        public override uint FCCconfig
        {
            get { return GetAttribute<uint>(FccConfigAid); }
            set { SetAttribute(FccConfigAid, value); }
        }

        public override uint RtgNumber
        {
            get { return GetAttribute<uint>(RtgNumberAid); }
            set { SetAttribute(RtgNumberAid, value); }
        }

        public override uint RidOfRtgSysInfoDb
        {
            get { return GetAttribute<uint>(RidOfRtgSysInfoDbAid); }
            set { SetAttribute(RidOfRtgSysInfoDbAid, value); }
        }

        public override bool FailsafeCompliant
        {
            get { return GetAttribute<bool>(FailsafeCompliantAid); }
            set { SetAttribute(FailsafeCompliantAid, value); }
        }

        /// <summary>
        /// The parent folder id is read as uint and cast to int.
        /// </summary>
        public override int GetUploadRelevantParentFolderId => (int)GetAttribute<uint>(ParentFolderIdAid);

        public override byte[] GetBlockFailsafeIfrHash()
        {
            return GetAttribute<byte[]>(BlockFailsafeIfrHashAid);
        }

        public override void SetBlockFailsafeIfrHash(byte[] value)
        {
            SetAttribute(BlockFailsafeIfrHashAid, value);
        }

        /// <summary>
        /// Only a setter exists for this hash; the block hash above has both a reader and a writer.
        /// </summary>
        public override void SetFailsafeControlFailsafeIfrHash(byte[] value)
        {
            SetAttribute(FailsafeControlFailsafeIfrHashAid, value);
        }

        #endregion

        #region F-data entries

        public override IFailsafeProgramInfo FailsafeProgramInfo
        {
            get
            {
                // ReadEntry throws FOnlineOmsAccessException when the object has no F-data
                // attribute or no entry under this key, so there is no null result for a missing
                // entry. The converter is then chosen by the online version.
                byte[] bytes = GetEntry(OmsSparseArrayKeys.KeyFailsafeProgramInfo);
                return ConverterFactory.GetConverter(GetEsVersion()).ConvertStreamToBlObject(bytes);
            }
        }

        public override void SetFailsafeProgramInfo(IFailsafeProgramInfo programInfo, bool consistentUploadEnabled)
        {
            // ConverterVersion is used, so on a controller whose online major is still 0 the entry
            // is written in the format of the release management's compatibility version.
            // consistentUploadEnabled is passed through to the converter.
            SetEntry(OmsSparseArrayKeys.KeyFailsafeProgramInfo, ConverterFactory.GetConverter(ConverterVersion).ConvertBlObjectToStream(programInfo, consistentUploadEnabled));
        }

        public override IFailsafeRtgData RtgData
        {
            get
            {
                // RTG data has a converter factory method of its own, chosen the same way as for
                // the program info: the online version for reading and ConverterVersion for
                // writing.
                byte[] bytes = GetEntry(OmsSparseArrayKeys.KeyFailsafeRtgData);
                return ConverterFactory.GetRtgDataConverter(GetEsVersion()).ConvertStreamToBlObject(bytes);
            }
        }

        public override void SetRtgData(IFailsafeRtgData rtgData, bool consistentUploadEnabled)
        {
            SetEntry(OmsSparseArrayKeys.KeyFailsafeRtgData, ConverterFactory.GetRtgDataConverter(ConverterVersion).ConvertBlObjectToStream(rtgData, consistentUploadEnabled));
        }

        /// <summary>The identity is kept as its parts: role, origin, group, name and version.</summary>
        public override FBlockIdentity FBlockIdentity
        {
            get
            {
                List<int> parts = GetEntry<List<int>>(OmsSparseArrayKeys.KeyFBlockIdentity);
                // The list must hold at least five elements in the order the setter writes them. A
                // shorter list throws ArgumentOutOfRangeException from the indexer.
                return new FBlockIdentity((BlockMainRole)parts[0], (BlockOrigin)parts[1], (BlockGroup)parts[2], (BlockName)parts[3], parts[4]);
            }
            set
            {
                // The order here must match the indexes the getter reads: role, origin, group,
                // name, version.
                SetEntry(OmsSparseArrayKeys.KeyFBlockIdentity,
                    new List<int> { (int)value.Role, (int)value.Origin, (int)value.Group, (int)value.BlockName, value.Version });
            }
        }

        public override uint RidOfCtrl1IDb
        {
            // Unlike RtgNumber and the other attribute properties, this RID is stored as an F-data
            // entry.
            get { return GetEntry<uint>(OmsSparseArrayKeys.KeyIdOfCtrl1Idb); }
            set { SetEntry(OmsSparseArrayKeys.KeyIdOfCtrl1Idb, value); }
        }

        /// <summary>The optimization CRC first, then the code CRC.</summary>
        public override IList<uint> FailsafeOptiAndCodeCrc
        {
            get { return GetEntry<List<uint>>(OmsSparseArrayKeys.KeyFailsafeOptiAndCodeCrc); }
            // Copying into a List<uint> makes T in SetEntry<T> be List<uint>, the same type the
            // getter asks its converter for. A null value throws in the List constructor.
            set { SetEntry(OmsSparseArrayKeys.KeyFailsafeOptiAndCodeCrc, new List<uint>(value)); }
        }

        /// <summary>
        /// Each typed entry goes through GetEntry&lt;T&gt; and SetEntry&lt;T&gt;, with T fixed by
        /// the property's type. Changing a property's type changes the converter and so the stored
        /// bytes.
        /// </summary>
        public ulong CompileSignature
        {
            get { return GetEntry<ulong>(OmsSparseArrayKeys.CompileSignature); }
            set { SetEntry(OmsSparseArrayKeys.CompileSignature, value); }
        }

        public uint InterfaceSignature
        {
            get { return GetEntry<uint>(OmsSparseArrayKeys.InterfaceSignature); }
            set { SetEntry(OmsSparseArrayKeys.InterfaceSignature, value); }
        }

        public int PropagationSignature
        {
            get { return GetEntry<int>(OmsSparseArrayKeys.PropagationSignature); }
            set { SetEntry(OmsSparseArrayKeys.PropagationSignature, value); }
        }

        public byte[] GlobalTreeStorage
        {
            // For byte[], C# picks the non-generic GetEntry and SetEntry overloads, so these
            // entries are stored and returned as raw bytes without any converter.
            get { return GetEntry(OmsSparseArrayKeys.GlobalTreeStorage); }
            set { SetEntry(OmsSparseArrayKeys.GlobalTreeStorage, value); }
        }

        public byte[] OldBlockNameLookupData
        {
            get { return GetEntry(OmsSparseArrayKeys.OldBlockNameLookupData); }
            set { SetEntry(OmsSparseArrayKeys.OldBlockNameLookupData, value); }
        }

        public byte[] OldOriginalBlockNameLookupData
        {
            get { return GetEntry(OmsSparseArrayKeys.OldOriginalBlockNameLookupData); }
            set { SetEntry(OmsSparseArrayKeys.OldOriginalBlockNameLookupData, value); }
        }

        public byte[] PlainTreeStorage
        {
            get { return GetEntry(OmsSparseArrayKeys.PlainTreeStorage); }
            set { SetEntry(OmsSparseArrayKeys.PlainTreeStorage, value); }
        }

        public byte[] FunctionalSignatureStorage
        {
            get { return GetEntry(OmsSparseArrayKeys.FunctionalSignatureStorage); }
            set { SetEntry(OmsSparseArrayKeys.FunctionalSignatureStorage, value); }
        }

        public byte[] FunctionalSignatureCompensationStorage
        {
            get { return GetEntry(OmsSparseArrayKeys.FunctionalSignatureCompensationStorage); }
            set { SetEntry(OmsSparseArrayKeys.FunctionalSignatureCompensationStorage, value); }
        }

        public byte[] CodedTreeStorage
        {
            get { return GetEntry(OmsSparseArrayKeys.CodedTreeStorage); }
            set { SetEntry(OmsSparseArrayKeys.CodedTreeStorage, value); }
        }

        public byte[] CompilerBlockVersion
        {
            get { return GetEntry(OmsSparseArrayKeys.CompilerBlockVersion); }
            set { SetEntry(OmsSparseArrayKeys.CompilerBlockVersion, value); }
        }

        public int BufferLenForCrcCalculation
        {
            get { return GetEntry<int>(OmsSparseArrayKeys.BufferLenForCrcCalculation); }
            set { SetEntry(OmsSparseArrayKeys.BufferLenForCrcCalculation, value); }
        }

        public bool HiddenFromUser
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.HiddenFromUser); }
            set { SetEntry(OmsSparseArrayKeys.HiddenFromUser, value); }
        }

        public bool IsFioStatusBlock
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.FioStatusBlock); }
            set { SetEntry(OmsSparseArrayKeys.FioStatusBlock, value); }
        }

        public uint FioStatusBlockHardwareSignatureDuringGeneration
        {
            get { return GetEntry<uint>(OmsSparseArrayKeys.FioStatusBlockHardwareSignatureDuringGeneration); }
            set { SetEntry(OmsSparseArrayKeys.FioStatusBlockHardwareSignatureDuringGeneration, value); }
        }

        public int FioStatusBlockHardwareSignatureType
        {
            get { return GetEntry<int>(OmsSparseArrayKeys.FioStatusBlockHardwareSignatureType); }
            set { SetEntry(OmsSparseArrayKeys.FioStatusBlockHardwareSignatureType, value); }
        }

        public bool OpensWithoutCreationOfTagsForSimpleAccess
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.OpensWithoutCreationOfTagsForSimpleAccess); }
            set { SetEntry(OmsSparseArrayKeys.OpensWithoutCreationOfTagsForSimpleAccess, value); }
        }

        public bool RelevantForCertification
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.RelevantForCertification); }
            set { SetEntry(OmsSparseArrayKeys.RelevantForCertification, value); }
        }

        public ulong FunctionalSignature64
        {
            get { return GetEntry<ulong>(OmsSparseArrayKeys.FunctionalSignature64); }
            set { SetEntry(OmsSparseArrayKeys.FunctionalSignature64, value); }
        }

        public DateTime KhpCompileTimeOfPlain
        {
            get
            {
                byte[] bytes = GetEntry(OmsSparseArrayKeys.KhpCompileTimeOfPlain);
                return ConverterFactory.GetDateTimeUtcConverter(GetEsVersion()).ConvertStreamToBlObject(bytes);
            }
            // Time stamps use a dedicated UTC DateTime converter rather than the generic one. It
            // is always written with consistentUploadEnabled set to false, like every typed entry.
            set { SetEntry(OmsSparseArrayKeys.KhpCompileTimeOfPlain, ConverterFactory.GetDateTimeUtcConverter(ConverterVersion).ConvertBlObjectToStream(value, false)); }
        }

        public bool KhpStoreConsistent
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.KhpStoreConsistent); }
            set { SetEntry(OmsSparseArrayKeys.KhpStoreConsistent, value); }
        }

        public uint LocalDataByteSize
        {
            get { return GetEntry<uint>(OmsSparseArrayKeys.LocalDataByteSize); }
            set { SetEntry(OmsSparseArrayKeys.LocalDataByteSize, value); }
        }

        public string OriginalBlockName
        {
            get { return GetEntry<string>(OmsSparseArrayKeys.OriginalBlockName); }
            set { SetEntry(OmsSparseArrayKeys.OriginalBlockName, value); }
        }

        public bool HasOverwrittenOriginalBlockName
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.HasOverwrittenOriginalBlockName); }
            set { SetEntry(OmsSparseArrayKeys.HasOverwrittenOriginalBlockName, value); }
        }

        public bool IsInTestLibraryType
        {
            get { return GetEntry<bool>(OmsSparseArrayKeys.IsInTestLibraryType); }
            set { SetEntry(OmsSparseArrayKeys.IsInTestLibraryType, value); }
        }

        public ushort CanSimulatePlcSimCommunication
        {
            get { return GetEntry<ushort>(OmsSparseArrayKeys.CanSimulatePlcSimCommunication); }
            set { SetEntry(OmsSparseArrayKeys.CanSimulatePlcSimCommunication, value); }
        }

        #endregion

        #region OMS access

        /// <summary>
        /// Two checks run here: one for reading the attribute and one for converting it to T.
        /// Either failure throws, so default(T) is never returned in place of a failed read.
        /// </summary>
        protected T GetAttribute<T>(uint aid)
        {
            using (var value = new Value())
            {
                HandleOmsResult(ProxyBlock.GetVariable(new Aid(aid), value));
                T result = default(T);
                HandleOmsResult(value.GetValue(ref result));
                return result;
            }
        }

        protected void SetAttribute<T>(uint aid, T attributeValue)
        {
            // The Value is built from attributeValue and disposed after the write. Only the proxy
            // object changes.
            using (var value = new Value(attributeValue))
            {
                HandleOmsResult(ProxyBlock.SetVariable(new Aid(aid), value));
            }
        }

        /// <summary>The bytes of the F-data entry, as they are stored.</summary>
        protected byte[] GetEntry(OmsSparseArrayKeys key)
        {
            return ReadEntry(ProxyBlock, key);
        }

        /// <summary>The entry, read before the ES version that chooses its converter.</summary>
        private T GetEntry<T>(OmsSparseArrayKeys key)
        {
            byte[] bytes = GetEntry(key);
            // Because the bytes are read first, a missing entry throws before GetEsVersion can
            // start a device read for the version.
            return ConverterFactory.GetDotNetTypesConverter<T>(GetEsVersion()).ConvertStreamToBlObject(bytes);
        }

        private void SetEntry<T>(OmsSparseArrayKeys key, T entry)
        {
            // Writes use ConverterVersion, so the bytes match the format that would be read back
            // once the controller reports that version.
            SetEntry(key, ConverterFactory.GetDotNetTypesConverter<T>(ConverterVersion).ConvertBlObjectToStream(entry, false));
        }

        /// <summary>Puts the bytes into the entry of the F-data attribute (an object without the attribute yet gets it).</summary>
        private void SetEntry(OmsSparseArrayKeys key, byte[] bytes)
        {
            using (var data = new Value())
            {
                // The whole attribute is read first so that the other entries are written back
                // with the new one; without this read they would be lost. The result of this read
                // is not checked, so an object without the attribute starts from the empty new
                // Value.
                ProxyBlock.GetVariable(new Aid(FailsafeDataAid), data);
                // The key replaces any earlier entry under it, and the whole attribute is then
                // written back in one SetVariable call.
                HandleOmsResult(data.SetValue((long)key, new Value(bytes)));
                HandleOmsResult(ProxyBlock.SetVariable(new Aid(FailsafeDataAid), data));
            }
        }

        /// <summary>Reads the bytes of the entry of the object's F-data attribute (as the background reader reads them).</summary>
        internal static byte[] ReadEntry(Object omsObject, OmsSparseArrayKeys key)
        {
            // This is static so that DirectSplHookOmsAccess can read entries of an object it found
            // by RID. There are three failure points: the attribute, the key and the byte
            // conversion. Each one throws FOnlineOmsAccessException.
            using (var data = new Value())
            {
                HandleOmsResult(omsObject.GetVariable(new Aid(FailsafeDataAid), data));
                Value entry = null;
                HandleOmsResult(data.GetValue((uint)key, ref entry));
                byte[] bytes = null;
                HandleOmsResult(entry.GetValue(ref bytes));
                return bytes;
            }
        }

        /// <summary>
        /// This is shared with DirectSplHookOmsAccess. A failed Error becomes
        /// FOnlineOmsAccessException carrying the code number and the complete code, and a
        /// successful one does nothing.
        /// </summary>
        internal static void HandleOmsResult(Error error)
        {
            if (error.Failed)
            {
                throw new FOnlineOmsAccessException(error.CodeNumber, error.CompleteCode);
            }
        }

        #endregion

        public override void Dispose()
        {
            // Disposing does not dispose ProxyBlock. It only tells the legitimation service to
            // free its resources, which clears the levels it had remembered as granted for every
            // user of that service instance.
            LegitimationService?.FreeAdditionalRessources();
        }
    }
}
