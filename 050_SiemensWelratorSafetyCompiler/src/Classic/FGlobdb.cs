/*
 * Reads and writes the static section of a failsafe global data block as a fixed,
 * version-dependent sequence of interface members. Read walks that section by position with
 * ReadItem, caching signatures, mode words, timestamps, number ranges and module, runtime-group
 * and communication entries in fields, and syncing number ranges with the CPU's F program
 * settings. Write rebuilds the section by name in the same slot order from those fields, then
 * compiles the block, marks it failsafe and patches a CRC-derived compensation value into its MC7
 * bytes. UpdateValues patches members that already exist by name from the same fields and
 * recompiles the same way, so Read must run first to set the block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Common.Classic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Model;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Fields act as a cache between Read and the later Write or UpdateValues calls; most are
    /// filled by position from the block and emitted again by name.
    /// </summary>
    internal class FGlobDB : F_Block, IFailsafeGlobDB
    {
        /// <summary>
        /// FailsafeCodedFalse is written as VKE0_C and as each PW1OK, PW2OK and PW3OK word;
        /// FailsafeCodedTrue is written only as VKE1_C.
        /// </summary>
        internal const int FailsafeCodedFalse = -1;
        internal const int FailsafeCodedTrue = -31542;

        /// <summary>
        /// Bit with value 2 in the control mask: PermanentSafetyMode tests it, while
        /// WriteFlibControlMask and UpdateControlmaskValue set or clear it from
        /// CanSafetyModeDisabled.
        /// </summary>
        private const int FlibcontrolmaskPermsafety = 2;
        /// <summary>
        /// Number of password words GetPw returns and WritePasswordToBlock emits; Read allocates
        /// one more word than this.
        /// </summary>
        private const int MaxPwdlen = 30;

        /// <summary>
        /// Read from slot 0, but Write replaces it with VersionCurrent before emitting anything, so
        /// the version checks in Write follow the current layout rather than the one that was read.
        /// </summary>
        private int m_VersionNr;
        /// <summary>
        /// Full program signature; for layouts up to V52 Read assembles it from two 16-bit halves,
        /// and CalculateSigDatSig XORs it with the packed timestamp.
        /// </summary>
        private int m_SignaturGesamt;
        private int m_SignaturHigh;
        private int m_InitSignatur;
        private int m_FlibControlMask;
        private int m_AdrComp;
        private int m_DbId;
        private int m_Testmode;
        private int m_Qtestmode;
        private int m_ModeX;
        private int m_TestMX;
        private int m_ErrorX;
        /// <summary>
        /// Generation time in whole seconds since 1970-01-01 UTC, read from sig.tsGen and written
        /// to F_PROG_DAT and tsGen; CalculateSigDatSig and LastGenTime both derive dates from it.
        /// </summary>
        private long m_LastGenCTime;
        private DateTime m_LastGen;
        private int m_ComplistCrc;
        private int m_MakroVers;
        private int m_TisStatus;
        private int m_FcoVers;
        /// <summary>
        /// The DB and FB range bounds are read from nr_bereich as 16-bit unsigned values; the FC
        /// bounds are only ever taken from the F program settings.
        /// </summary>
        private int m_BereichDBvon;
        private int m_BereichDBbis;
        private int m_BereichFBvon;
        private int m_BereichFBbis;
        private int m_BereichFCvon;
        private int m_BereichFCbis;
        /// <summary>
        /// Local data length from nr_bereich; ReadNumberArea replaces a read zero with 512.
        /// </summary>
        private int m_MaxLocalData;
        /// <summary>
        /// Password as 16-bit words, built by GetKeyFromObjectFrame from the CPU program's password
        /// bytes, or left as the zeroed array Read allocates.
        /// </summary>
        private int[] m_Pwd;
        private string m_CommentProgSig;
        private string m_CommentMode;
        private string m_CommentError;
        private string m_CommentVKE0;
        private string m_CommentVKE1;
        private string m_CommentProgDat;
        /// <summary>
        /// Keyed by connection id, so two entries with the same id leave only the last one read.
        /// </summary>
        private readonly Dictionary<int, ComConnectInfo> m_ComConnectInfo;
        /// <summary>
        /// Filled either from object-frame runtime groups by CreateAlgInfos or from the block's
        /// entries by ReadAlgInfo; within one Read only one of the two sources adds entries.
        /// </summary>
        protected readonly List<IFailsafeAlgInfo> m_RuntimegroupInfos;
        /// <summary>
        /// Set at the start of Read; UpdateValues does nothing while it is still null.
        /// </summary>
        protected IFDataBlock m_DataBlock;

        public FGlobDB(PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker, IHFCapableOnlineService onlineService,
            IClassicCompileFactory compileFactory, IFailsafeDevSetting devSettingService,
            IFailsafeKnowHowProtection knowHowProtection, IFailsafeObjectFactory objectFactory) : base(
            compileFactory,
            devSettingService,
            knowHowProtection,
            objectFactory)
        {
            // The syntax checker is handed to every ReadItem call and to the module and algorithm
            // infos that read their own entries.
            SyntaxChecker = syntaxChecker;
            OnlineService = onlineService;
            m_ComConnectInfo = new Dictionary<int, ComConnectInfo>();
            m_RuntimegroupInfos = new List<IFailsafeAlgInfo>();
        }

        internal PlcLanguages.PLInterface.ISyntaxCheck SyntaxChecker { get; }
        /// <summary>
        /// May be null; IsOnline then reports every block as offline, which enables the persistence
        /// paths in Read.
        /// </summary>
        private IHFCapableOnlineService OnlineService { get; }
        public IFDataBlock Block => m_DataBlock;

        #region IFailsafeGlobDB Members

        #region IGlobDB Members

        /// <summary>
        /// Backs the same signature that Write emits as F_PROG_SIG and UpdateValues re-applies.
        /// </summary>
        public int FProgSignature
        {
            get => m_SignaturGesamt;
            set => m_SignaturGesamt = value;
        }

        #endregion

        /// <summary>
        /// Starts at -1 and is read from MODE_C, but Write sets it back to -1 before emitting, so
        /// the read value never reaches the block.
        /// </summary>
        private int m_Mode = -1;

        private int m_TestM = -1;

        private int m_Error = -1;

        /// <summary>
        /// Write-only property; the value is emitted as INIT_SIG by Write and by UpdateValues.
        /// </summary>
        public int InitSignature
        {
            set => m_InitSignatur = value;
        }

        /// <summary>
        /// These range getters return the values as of the last sync in ReadNumberArea,
        /// WriteNumberAreas or UpdateNumberAreaValues.
        /// </summary>
        public int Nummernbereich_DB_von => m_BereichDBvon;

        public int Nummernbereich_DB_bis => m_BereichDBbis;

        public int Nummernbereich_FB_von => m_BereichFBvon;

        public int Nummernbereich_FB_bis => m_BereichFBbis;

        public int MaxLocalData => m_MaxLocalData;

        /// <summary>
        /// The stored value is whole seconds since 1970-01-01 UTC. The getter converts it to local
        /// time and also refreshes m_LastGen. The setter converts a local value, such as the one
        /// the getter returns, to UTC before subtracting a UTC epoch; other values are read as
        /// UTC. Sub-second parts are truncated.
        /// </summary>
        public DateTime LastGenTime
        {
            get
            {
                // Seconds are scaled to 100-nanosecond ticks; for example a stored 86400 yields
                // 1970-01-02 00:00 UTC before conversion to local time.
                var epoch = TimeSpan.FromTicks(m_LastGenCTime*10000000);
                var uExpTime = new DateTime(1970, 1, 1).Add(epoch);
                uExpTime = DateTime.SpecifyKind(uExpTime, DateTimeKind.Utc);
                TimeZone local = TimeZone.CurrentTimeZone;
                m_LastGen = local.ToLocalTime(uExpTime);
                return m_LastGen;
            }
            set
            {
                m_LastGen = value;
                var start = new DateTime(1970, 1, 1);
                start = DateTime.SpecifyKind(start, DateTimeKind.Utc);
                TimeSpan date = (value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value) - start;
                m_LastGenCTime = date.Ticks/ 10000000;
            }
        }

        /// <summary>
        /// Example: a mask of 3 gives 3 &amp; 2 == 2, so true; a mask of 1 gives 0, so false.
        /// </summary>
        public bool PermanentSafetyMode => (m_FlibControlMask & FlibcontrolmaskPermsafety) == FlibcontrolmaskPermsafety;

        public int FLibControlMask => m_FlibControlMask;

        public int GlobDBVersion
        {
            get => m_VersionNr;
            protected set => m_VersionNr = value;
        }

        /// <summary>
        /// Decides in WriteFlibControlMask and UpdateControlmaskValue whether the permanent-safety
        /// bit is cleared or set.
        /// </summary>
        public bool CanSafetyModeDisabled { get; set; }

        #endregion

        /// <summary>
        /// Called first in Write so that every later version branch there uses the current layout.
        /// </summary>
        protected void SetVersionNrToCurrentVersion()
        {
            m_VersionNr = GlobdbVersions.VersionCurrent;
        }

        /// <summary>
        /// The parent's member 0 holds a count N and members 1 to N hold module entries; for a
        /// count of 2 the entries at indices 1 and 2 are read. Each entry gets a fresh module data
        /// info from the know-how factory, bound to the failsafe info core object, and is added to
        /// the program only when its own Read returns true.
        /// </summary>
        protected void ReadBgInfo(PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker, IFailsafeProgram prog,
            IMember parent, IFDataBlock db, bool createPersistence)
        {
            var failsafeInfoFromObjectframe = false;
            var coreContext = (((IHasFcpu) db).FCpu.ExtractEncapsulatedCoreObject()).Context;
            var programIntern = (IFailsafeInternProgram)prog;
            IFailsafeInfo failsafeInfo = null;

            // Object-frame data is consulted only when persisting an offline block; if it already
            // lists module infos for the CPU, the block's entries are walked but not imported.
            if (createPersistence && !IsOnline(db))
            {
                IFailsafeData failsafeData = CompileFactory.LoadFailsafeData();
                if (failsafeData != null)
                {
                    failsafeInfo = failsafeData.GetFailsafeInfo(((IHasFcpu) db).FCpu);
                    if (failsafeData.GetModuleInfos(((IHasFcpu) db).FCpu).Any())
                    {
                        failsafeInfoFromObjectframe = true;
                    }
                }
            }

            var counter = 0;
            // Index 0 is the entry count, so the entries themselves start at index 1.
            ReadItem(syntaxChecker, parent, counter, out int tmpX, out _);
            counter++;
            for (var i = 0; i < tmpX; i++)
            {
                IMember varItem = ReadItem(syntaxChecker, parent, counter, out int tmp, out _);
                counter++;

                if (varItem != null && createPersistence && !failsafeInfoFromObjectframe)
                {
                    var moduledataInfo =
                        CompileFactory.LoadKnowHowFactory().
                            GetAddressModuleKnowHow(prog.GetControllerTarget()).CreateFailsafeModuledataInfo(
                                ((IHasFcpu) db).FCpu);
                    // Both the factory result and the failsafe info must exist; otherwise the
                    // entry is skipped silently.
                    if (moduledataInfo != null && failsafeInfo != null)
                    {
                        var isignal = failsafeInfo.CoreObject;
                        moduledataInfo.Create(coreContext, isignal);
                        if (moduledataInfo.Read(syntaxChecker, varItem))
                        {
                            programIntern.AddBgInfo(moduledataInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Packs the CPU program's password bytes pairwise, first byte high, into m_Pwd: bytes
        /// 0x12, 0x34, 0xAB, 0xCD give words 0x1234 and 0xABCD. Without a password m_Pwd is left
        /// untouched and false is returned, which Read uses to decide whether to visit the block's
        /// pw struct.
        /// </summary>
        private bool GetKeyFromObjectFrame(IFCpu cpu)
        {
            var valueExtracted = false;

            if (cpu.FailsafeProgram.HasPassword)
            {
                var of_key_bytes = cpu.FailsafeProgram.Password.ToByteArray();
                m_Pwd = new int[of_key_bytes.Length/2];

                var counter = 0;
                for (var i = 0; i < of_key_bytes.Length; i += 2)
                {
                    m_Pwd[counter++] = (of_key_bytes[i] << 8) | of_key_bytes[i + 1];
                }

                valueExtracted = true;
            }

            return valueExtracted;
        }

        /// <summary>
        /// Member 0 of varsData holds the entry count; each following entry has three children read
        /// in the order id, type, crc, and each complete entry is stored by id in m_ComConnectInfo.
        /// </summary>
        protected void ReadComConnectInfo(PlcLanguages.PLInterface.ISyntaxCheck checker, IMember varsData)
        {
            var success = true;
            var counter = 0;
            IMember varItemPres = ReadItem(checker, varsData, counter, out int tmpX, out _);
            if (varItemPres == null)
            {
                success = false;
            }

            counter++;
            for (var i = 0; i < tmpX; i++)
            {
                IMember varItem = ReadItem(checker, varsData, counter, out int tmp, out _);
                if (varItem != null)
                {
                    var counter2 = 0;

                    if (ReadItem(checker, varItem, counter2, out int id, out _) == null)
                    {
                        success = false;
                    }

                    counter2++;

                    if (ReadItem(checker, varItem, counter2, out int type, out _) == null)
                    {
                        success = false;
                    }

                    counter2++;

                    if (ReadItem(checker, varItem, counter2, out int crc, out _) == null)
                    {
                        success = false;
                    }

                    if (success)
                    {
                        var connectInfo = new ComConnectInfo(id, type, crc);
                        m_ComConnectInfo[connectInfo.Id] = connectInfo;
                    }
                }

                counter++;
            }
        }

        /// <summary>
        /// Slots are read by position in the order Write emits them, so inserting or removing a
        /// member in Write needs a matching counter change here. For the current layout: 0
        /// DB_VERSION, 1 F_PROG_SIG, 2 INIT_SIG, 3 control mask, 4 ADR_CV2, 5 to 7 the mode words,
        /// 14 DB_ID, 24 VersionInfo, 25 sig, 26 pw, 28 nr_bereich, 29 module entries, 30 the
        /// runtime-group count followed by the entries.
        /// </summary>
        public virtual void Read(IFailsafeProgram prog, IFDataBlock db, bool createPersObj)
        {
            var counter = 0;
            var failsafeInfoFromObjectframe = false;

            ICoreContext coreContext = ((IHasFcpu) db).FCpu.ExtractEncapsulatedCoreObject().Context;
            IFCpu fCpu = ((IHasFcpu) db).FCpu;
            var programIntern = prog as IFailsafeInternProgram;
            IMemberView interfaceGlobDb = GetMemberView(db);
            PlcLanguages.PLInterface.ISyntaxCheck checker = null;
            ICoreObject failsafeInfoCore = null;

            // Assigned before any reading, so Block is set even when the static section cannot be
            // found.
            m_DataBlock = db;
            // When persisting an offline block, an existing failsafe info object is reused;
            // otherwise one is created and the flag turns true, which later makes ReadNumberArea
            // push the block's ranges into the settings instead of pulling them.
            if (createPersObj && !IsOnline(db))
            {
                failsafeInfoCore = prog.GetFailsafeInfoObject();
                if (failsafeInfoCore == null)
                {
                    failsafeInfoCore = CreateFailsafeInfo(prog, db, coreContext, fCpu);
                    failsafeInfoFromObjectframe = true;
                }
            }

            IMember sect = GetSection(interfaceGlobDb);

            if (sect != null)
            {
                // Loaded once here and used later by CreateAlgInfos.
                IFailsafeData failsafeData = CompileFactory.LoadFailsafeData();

                IMember varItemPres = ReadItem(SyntaxChecker, sect, counter, out m_VersionNr, out _);
                counter++;

                ReadItem(SyntaxChecker, sect, counter, out m_SignaturGesamt, out m_CommentProgSig);
                counter++;

                // Layouts up to V52 carry a high signature word at slot 2, shifting every later
                // slot by one; V53 skips slot 2 unread, and V54 and later read INIT_SIG there.
                if (m_VersionNr <= GlobdbVersions.VersionV52)
                {
                    ReadItem(SyntaxChecker, sect, counter, out m_SignaturHigh, out _);
                    // Example: a high word of 0x1234 and a low word of 0x5678 give a signature of
                    // 0x12345678.
                    m_SignaturGesamt = (m_SignaturHigh << 16) | m_SignaturGesamt;
                    counter++;
                }

                if (m_VersionNr >= GlobdbVersions.VersionV54)
                {
                    ReadItem(SyntaxChecker, sect, counter, out m_InitSignatur, out _);
                }

                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_FlibControlMask, out _);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_AdrComp, out _);
                counter++;

                ReadItem(SyntaxChecker, sect, counter, out m_Mode, out _);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_TestM, out _);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_Error, out _);
                counter++;

                // These six slots are skipped unread: VKE0_C and VKE1_C, then RESERVE_6 to
                // RESERVE_8, then CTRL1_DB_FAST, because Write recomputes all of them.
                counter += 2;
                counter += 3;
                counter++;


                ReadItem(SyntaxChecker, sect, counter, out m_DbId, out _);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_Testmode, out _);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_Qtestmode, out _);
                counter++;

                // MODE, TESTM and ERROR are the boolean counterparts of the coded words and are
                // written back unchanged by Write.
                ReadItem(SyntaxChecker, sect, counter, out m_ModeX, out m_CommentMode);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_TestMX, out m_CommentMode);
                counter++;
                ReadItem(SyntaxChecker, sect, counter, out m_ErrorX, out m_CommentError);
                counter++;

                // V52 and later add four slots, VKE0, VKE1, F_PROG_DAT and SIG_DAT_SIG; only their
                // comments are kept, because the date is taken from sig.tsGen and SIG_DAT_SIG is
                // recalculated on write.
                if (m_VersionNr >= GlobdbVersions.VersionV52)
                {
                    ReadItem(SyntaxChecker, sect, counter, out _, out m_CommentVKE0);
                    counter++;

                    ReadItem(SyntaxChecker, sect, counter, out _, out m_CommentVKE1);
                    counter++;

                    ReadItem(SyntaxChecker, sect, counter, out _, out m_CommentProgDat);
                    counter++;

                    ReadItem(SyntaxChecker, sect, counter, out _, out _);
                    counter++;
                }

                // VersionInfo struct; its children are visited but not kept, and Write emits zeros
                // there.
                varItemPres = ReadItem(SyntaxChecker, sect, counter, out _, out _);
                if (varItemPres != null)
                {
                    ReadVersionNumbers(varItemPres);
                }

                counter++;

                // sig struct, which holds the generation time and the values written back into
                // sig.
                varItemPres = ReadItem(SyntaxChecker, sect, counter, out _, out _);
                if (varItemPres != null)
                {
                    ReadSignaturesAndTimestamps(varItemPres);
                }

                counter++;

                // The array is zeroed with one extra word; when persisting and the CPU program has
                // a password, m_Pwd is replaced from it and the block's pw struct is not visited,
                // otherwise ReadPassword walks it.
                m_Pwd = new int[MaxPwdlen + 1];
                if (!createPersObj || !GetKeyFromObjectFrame(((IHasFcpu) db).FCpu))
                {
                    ReadPassword(sect, counter);
                }

                counter++;

                // Skips the testmdat struct, which Write rewrites with a single zero.
                counter++;

                varItemPres = ReadItem(SyntaxChecker, sect, counter, out _, out _);
                if (varItemPres != null)
                {
                    // Receives whether the failsafe info was just created, which selects the
                    // direction of the range sync.
                    ReadNumberArea(varItemPres, failsafeInfoCore, fCpu, failsafeInfoFromObjectframe);
                }

                counter++;

                varItemPres = ReadItem(SyntaxChecker, sect, counter, out _, out _);
                if (varItemPres != null)
                {
                    ReadBgInfo(SyntaxChecker, prog, varItemPres, db, createPersObj);
                }

                counter++;

                // When runtime groups from the object frame produce alg infos, the block's entries
                // below are still counted but ReadAlgInfo ignores them.
                var alginfoFromOf = false;
                if (createPersObj && !IsOnline(db))
                {
                    alginfoFromOf = CreateAlgInfos(db, failsafeInfoCore, failsafeData);
                }

                // A count followed by that many consecutive entries; with a count of 3 in the
                // current layout the entries sit at slots 31, 32 and 33.
                ReadItem(SyntaxChecker, sect, counter, out int tmpV, out _);
                counter++;
                for (var i = 0; i < tmpV; i++)
                {
                    ReadAlgInfo(db, createPersObj, sect, counter, alginfoFromOf, coreContext,
                        failsafeInfoCore, programIntern);
                    counter++;
                }

                // Only V54 and later layouts place the communication struct directly after the
                // last runtime-group entry.
                if (m_VersionNr >= GlobdbVersions.VersionV54)
                {
                    varItemPres = ReadItem(SyntaxChecker, sect, counter, out _, out _);
                    if (varItemPres != null)
                    {
                        ReadComConnectInfo(checker, varItemPres);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the member view is null, in which case Read only records the block and
        /// any failsafe info it created.
        /// </summary>
        private IMember GetSection(IMemberView interfaceGlobDb)
        {
            IMember section = null;

            if (interfaceGlobDb != null)
            {
                section = (IMember) GetSectionContainer(interfaceGlobDb, Section.Static);
            }

            return section;
        }

        /// <summary>
        /// Creates a failsafe info under the CPU's core object and fetches it back through the
        /// program. If the CPU has no F program settings yet, creates them and, once they exist,
        /// seeds 1000 to 2000 for the DB, FB and FC ranges, 1024 bytes of local data and automatic
        /// block numbering.
        /// </summary>
        private ICoreObject CreateFailsafeInfo(IFailsafeProgram prog, IFDataBlock db, ICoreContext context,
            IFCpu controllerTarget)
        {
            FailsafeInfo.CreateInstance(context, ((IFObject) controllerTarget).ExtractEncapsulatedCoreObject());
            ICoreObject failsafeInfoCore = prog.GetFailsafeInfoObject();

            if ((failsafeInfoCore != null) && !((IHasFcpu) db).FCpu.HasFProgramSettings)
            {
                FailsafeProgramSettings.CreateInstance(context, failsafeInfoCore);

                // Checked again because creating the settings object is what makes
                // HasFProgramSettings true; the defaults are only set when it does.
                if (((IHasFcpu) db).FCpu.HasFProgramSettings)
                {
                    ((IHasFcpu) db).FCpu.FProgramSettings.BlockRanges.DataBlocks = new BlockRange(1000, 2000);

                    ((IHasFcpu) db).FCpu.FProgramSettings.BlockRanges.FunctionBlocks = new BlockRange(1000, 2000);

                    ((IHasFcpu) db).FCpu.FProgramSettings.BlockRanges.Functions = new BlockRange(1000, 2000);

                    ((IHasFcpu) db).FCpu.FProgramSettings.LocaldataLength = 1024;

                    ((IHasFcpu) db).FCpu.FProgramSettings.BlockNumberAssignmentMode =
                        BlockNumberAssignment.Automatic;
                }
            }

            return failsafeInfoCore;
        }

        //erstellt alginfos aus den Attributes der TIA
        //diese werden von hier nicht gefuellt!
        private bool CreateAlgInfos(IFDataBlock db, ICoreObject allFInfo, IFailsafeData failsafeData)
        {
            var wasSuccesfull = false;
            if (allFInfo != null && failsafeData != null)
            {
                IEnumerable<IFRuntimegroup> runtimeGroups = failsafeData.GetRuntimegroupInfos(((IHasFcpu) db).FCpu);
                if (runtimeGroups != null && runtimeGroups.Any())
                {
                    wasSuccesfull = true;
                    foreach (IFRuntimegroup runtimegroup in runtimeGroups)
                    {
                        IFailsafeAlgInfo algInfo = CompileFactory.CreateAlgInfo(runtimegroup);
                        m_RuntimegroupInfos.Add(algInfo);
                    }
                }
            }
            return wasSuccesfull;
        }

        /// <summary>
        /// The pw struct's first child is the password text struct, whose thirty members are
        /// visited in order; the values are read and discarded.
        /// </summary>
        private void ReadPassword(IMember sect, int index)
        {
            IMember varItemPassword = null;
            IMember varItem2 = ReadItem(SyntaxChecker, sect, index, out _, out _);

            if (varItem2 != null)
            {
                varItemPassword = ReadItem(SyntaxChecker, varItem2, 0, out _, out _);
                if (varItemPassword != null)
                {
                    const int pwdLength = 30;
                    for (var i = 0; i < pwdLength; i++)
                    {
                        ReadItem(SyntaxChecker, varItemPassword, i, out _, out _);
                    }
                }
            }
        }

        /// <summary>
        /// Children follow the order of WriteSignaturesAndTimestamps: tsGen is read as a 64-bit
        /// value, then SIG_COMPL, VER_COMP, TIS_Stat and VER_FCO.
        /// </summary>
        private void ReadSignaturesAndTimestamps(IMember varsItem)
        {
            var counter = 0;

            ReadItemL(SyntaxChecker, varsItem, counter, out m_LastGenCTime, out _);
            counter++;

            ReadItem(SyntaxChecker, varsItem, counter, out m_ComplistCrc, out _);
            counter++;

            ReadItem(SyntaxChecker, varsItem, counter, out m_MakroVers, out _);
            counter++;

            ReadItem(SyntaxChecker, varsItem, counter, out m_TisStatus, out _);
            counter++;

            ReadItem(SyntaxChecker, varsItem, counter, out m_FcoVers, out _);
        }

        /// <summary>
        /// Visits Data, VBGInfo and VDriver in order and keeps none of them.
        /// </summary>
        private void ReadVersionNumbers(IMember varsItem)
        {
            var counter = 0;

            ReadItem(SyntaxChecker, varsItem, counter, out _, out _);
            counter++;

            ReadItem(SyntaxChecker, varsItem, counter, out _, out _);
            counter++;

            ReadItem(SyntaxChecker, varsItem, counter, out _, out _);
        }

        /// <summary>
        /// Acts only for an existing entry on an offline block being persisted when no
        /// runtime-group infos were created. The info is bound to the failsafe info and registered
        /// with the program before it reads its entry, and the read uses the block's version.
        /// </summary>
        private void ReadAlgInfo(IFDataBlock db, bool createPersObj, IMember sect, int index, bool alginfoFromOF,
            ICoreContext context,
            ICoreObject allFInfo, IFailsafeInternProgram progIntern)
        {
            IMember varItemPres = ReadItem(SyntaxChecker, sect, index, out _, out _);
            if (varItemPres != null)
            {
                if (createPersObj && !alginfoFromOF && !IsOnline(db))
                {
                    IFailsafeAlgInfo info = CompileFactory.CreateAlgInfo(null);
                    info.Create(context, allFInfo, createPersObj);
                    progIntern.AddAlgInfo(info);
                    info.Read(SyntaxChecker, varItemPres, m_VersionNr, context, createPersObj);

                    m_RuntimegroupInfos.Add(info);
                }
            }
        }

        //liest den nummernbereich aus der globdb und schreibt ihn in die globdb
        //und bei nichtOnlineobjekten auch in die attributes der TIA
        internal void ReadNumberArea(IMember varsItem, ICoreObject allFInfo, IFCpu controllerTarget,
            bool createdAlgInfo)
        {
            //nummernbereich
            var v = 0;
            // Children by index: 0 DB_von, 1 DB_bis, 2 FB_von, 3 FB_bis, 4 and 5 reserves, 6
            // maxlokal.
            ReadItem(SyntaxChecker, varsItem, v, out int tmp, out _);
            // The ushort cast reads the 16-bit value as unsigned, so a read -24536 becomes 41000.
            m_BereichDBvon = (ushort) tmp;
            v++;

            ReadItem(SyntaxChecker, varsItem, v, out tmp, out _);
            m_BereichDBbis = (ushort) tmp;
            v++;

            ReadItem(SyntaxChecker, varsItem, v, out tmp, out _);
            m_BereichFBvon = (ushort) tmp;
            v++;

            ReadItem(SyntaxChecker, varsItem, v, out tmp, out _);
            m_BereichFBbis = (ushort) tmp;
            v++;

            v++; //reserve_merkvon
            // Skips reserve_merkbis as well, so maxlokal is read at index 6.
            v++;
            ReadItem(SyntaxChecker, varsItem, v, out m_MaxLocalData, out _);
            // The 512 default is applied before the sync, so when settings overwrite the block
            // values, the settings' local data length replaces it.
            if (m_MaxLocalData == 0)
            {
                m_MaxLocalData = 512;
            }

            // The direction of the sync depends on createdAlgInfo. When it is false, the settings
            // overwrite the values just read, including the FC range. When it is true, the block
            // values are written into the settings, where the FC range, never read from the
            // block, keeps its current settings value.
            if (allFInfo != null && controllerTarget.HasFProgramSettings)
            {
                if (!createdAlgInfo)
                {
                    NumberAreaFromOFToGlobdb(controllerTarget.FProgramSettings);
                }
                else
                {
                    m_BereichFCvon = controllerTarget.FProgramSettings.BlockRanges.Functions.LowerBound;
                    m_BereichFCbis = controllerTarget.FProgramSettings.BlockRanges.Functions.UpperBound;
                    NumberAreaFromGlobdbToOF(controllerTarget.FProgramSettings);
                }
            }
        }

        /// <summary>
        /// Pushes all cached ranges and the local data length into the settings, replacing what
        /// they held.
        /// </summary>
        private void NumberAreaFromGlobdbToOF(IFProgramSettings attribSet)
        {
            attribSet.BlockRanges.DataBlocks = new BlockRange(m_BereichDBvon, m_BereichDBbis);

            attribSet.BlockRanges.FunctionBlocks = new BlockRange(m_BereichFBvon, m_BereichFBbis);

            attribSet.BlockRanges.Functions = new BlockRange(m_BereichFCvon, m_BereichFCbis);

            attribSet.LocaldataLength = m_MaxLocalData;
        }

        /// <summary>
        /// Copies all seven values from the settings, replacing whatever was read from the block.
        /// </summary>
        private void NumberAreaFromOFToGlobdb(IFProgramSettings attribSet)
        {
            m_BereichDBvon = attribSet.BlockRanges.DataBlocks.LowerBound;
            m_BereichDBbis = attribSet.BlockRanges.DataBlocks.UpperBound;
            m_BereichFBvon = attribSet.BlockRanges.FunctionBlocks.LowerBound;
            m_BereichFBbis = attribSet.BlockRanges.FunctionBlocks.UpperBound;
            m_BereichFCvon = attribSet.BlockRanges.Functions.LowerBound;
            m_BereichFCbis = attribSet.BlockRanges.Functions.UpperBound;
            m_MaxLocalData = attribSet.LocaldataLength;
        }

        //schreibt in das Interface
        protected void WriteComConnectInfo(IMember vars)
        {
            // A new NumberFormatInfo carries invariant defaults, so the struct names do not depend
            // on the current culture.
            IFormatProvider provider = new NumberFormatInfo();

            IMember subStruct0 = AddInterfaceItem(vars, "ComConnectInfo", TypeClass.Struct, DevSettingService,
                0, false);
            if (subStruct0 != null)
            {
                int connectNr = m_ComConnectInfo.Count;
                AddInterfaceItem(subStruct0, "ComConAnz", TypeClass.Int, DevSettingService, connectNr, false);

                if (connectNr > 0)
                {
                    var counter = 0;

                    foreach (ComConnectInfo connectInfo in m_ComConnectInfo.Values)
                    {
                        var fmt = string.Format(provider, "ComCon{0}", counter++);
                        IMember subStruct1 = AddInterfaceItem(subStruct0, fmt, TypeClass.Struct, DevSettingService, 0,
                            false);

                        if (subStruct1 != null)
                        {
                            int curValue = connectInfo.Id;
                            AddInterfaceItem(subStruct1, "id", TypeClass.Dword, DevSettingService, curValue, false);
                            curValue = connectInfo.Type;
                            AddInterfaceItem(subStruct1, "comType", TypeClass.Dword, DevSettingService, curValue, false);
                            curValue = connectInfo.Crc;
                            AddInterfaceItem(subStruct1, "crc32", TypeClass.Dword, DevSettingService, curValue, false);
                        }
                    }
                }
                else // no connections, but define signature binning
                {
                    var connectInfo = new ComConnectInfo(1, 2, 3);
                    if (connectInfo.Type != connectInfo.Crc)
                    {
                        connectInfo.Crc = connectInfo.Id;
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside an ident-manager scope and emits the static members by name in the slot
        /// order Read expects. After the section, the block is compiled, marked failsafe in its
        /// loadable binary and only then gets the start-value compensation, because that step
        /// rewrites the MC7 bytes and checksum of the binary produced before it.
        /// </summary>
        public virtual void Write(IFailsafeInternProgram prog, IFDataBlock db)
        {
            using (db.RegisterIdentManager(false))
            {
                SetVersionNrToCurrentVersion();

                // DB_ID is written from the current block number, not from the m_DbId that Read
                // captured.
                int bloc = db.BlockNumber;

                // Records this block's number as the global DB number in the CPU's F program
                // settings.
                if (((IHasFcpu) db).FCpu.HasFProgramSettings)
                {
                    ((IHasFcpu) db).FCpu.FProgramSettings.GlobDBNr = (uint) db.BlockNumber;
                }

                IMemberView interfaceGlobDb = GetMemberView(db);
                var sect = (IMember) GetSectionContainer(interfaceGlobDb, Section.Static);

                if (sect != null)
                {
                    using (interfaceGlobDb.UseBulkMode())
                    {
                        AddInterfaceItem(sect, "DB_VERSION", TypeClass.Word, DevSettingService, m_VersionNr,
                            false);
                        AddInterfaceItem(sect, "F_PROG_SIG", TypeClass.Dword, DevSettingService, m_SignaturGesamt,
                            true);
                        // Because Write has just set VersionCurrent, the V54 branch is taken and
                        // INIT_SIG carries m_InitSignatur as set.
                        if (m_VersionNr <= GlobdbVersions.VersionV53)
                        {
                            AddInterfaceItem(sect, "RESERVE_2", TypeClass.Word, DevSettingService, 0, false);
                        }
                        else if (m_VersionNr >= GlobdbVersions.VersionV54)
                        {
                            if (m_VersionNr < GlobdbVersions.VersionV54SP1)
                            {
                                // set it to starting value
                                m_InitSignatur = 0;
                            }
                            AddInterfaceItem(sect, "INIT_SIG", TypeClass.Word, DevSettingService, m_InitSignatur, false);
                        }

                        WriteFlibControlMask(sect);

                        AddInterfaceItem(sect, "ADR_CV2", TypeClass.Int, DevSettingService, m_AdrComp, false);

                        // The coded mode, test and error words are reset to -1 on every write,
                        // whatever Read found.
                        m_Mode = -1;
                        AddInterfaceItem(sect, "MODE_C", TypeClass.Int, DevSettingService, m_Mode, false);
                        m_TestM = -1;
                        AddInterfaceItem(sect, "TESTM_C", TypeClass.Int, DevSettingService, m_TestM, false);
                        m_Error = -1;
                        AddInterfaceItem(sect, "ERROR_C", TypeClass.Int, DevSettingService, m_Error, false);
                        AddInterfaceItem(sect, "VKE0_C", TypeClass.Int, DevSettingService, FailsafeCodedFalse,
                            false);
                        AddInterfaceItem(sect, "VKE1_C", TypeClass.Int, DevSettingService, FailsafeCodedTrue,
                            false);
                        AddInterfaceItem(sect, "RESERVE_6", TypeClass.Word, DevSettingService, 0, false);
                        AddInterfaceItem(sect, "RESERVE_7", TypeClass.Word, DevSettingService, 0, false);
                        AddInterfaceItem(sect, "RESERVE_8", TypeClass.Word, DevSettingService, 0, false);

                        // Slot 13, which Read skips.
                        WriteFastestCtrl1Db(prog, sect);

                        AddInterfaceItem(sect, "DB_ID", TypeClass.Word, DevSettingService, bloc, false);
                        AddInterfaceItem(sect, "TESTMODE", TypeClass.Word, DevSettingService, m_Testmode, false);
                        AddInterfaceItem(sect, "Q_TESTMO", TypeClass.Word, DevSettingService, m_Qtestmode, false);

                        // The boolean flags keep the values read from the block; VKE0 is written
                        // as false and VKE1 as true.
                        AddInterfaceItem(sect, "MODE", TypeClass.Bool, DevSettingService, m_ModeX, true);
                        AddInterfaceItem(sect, "TESTM", TypeClass.Bool, DevSettingService, m_TestMX, true);
                        AddInterfaceItem(sect, "ERROR", TypeClass.Bool, DevSettingService, m_ErrorX, true);
                        AddInterfaceItem(sect, "VKE0", TypeClass.Bool, DevSettingService, 0, true);
                        AddInterfaceItem(sect, "VKE1", TypeClass.Bool, DevSettingService, 1, true);
                        // The seconds value goes into the Date_and_time member; SIG_DAT_SIG is
                        // derived from the same seconds value and from the signature.
                        AddInterfaceItem(sect, "F_PROG_DAT", TypeClass.Date_and_time, DevSettingService,
                            m_LastGenCTime, true);
                        WriteSigDatSig(sect);

                        // These structs fill slots 24 to 28, which Read visits in the same order.
                        IMember subStruct0 = AddInterfaceItem(sect, "VersionInfo", TypeClass.Struct, DevSettingService,
                            0, false);

                        WriteVersions(subStruct0);

                        subStruct0 = AddInterfaceItem(sect, "sig", TypeClass.Struct, DevSettingService, 0, false);
                        WriteSignaturesAndTimestamps(subStruct0);

                        subStruct0 = AddInterfaceItem(sect, "pw", TypeClass.Struct, DevSettingService, 0, false);
                        WritePasswords(db, subStruct0);

                        subStruct0 = AddInterfaceItem(sect, "testmdat", TypeClass.Struct, DevSettingService, 0, false);
                        if (subStruct0 != null)
                        {
                            AddInterfaceItem(subStruct0, "Data", TypeClass.Int, DevSettingService, 0, false);
                        }

                        subStruct0 = AddInterfaceItem(sect, "nr_bereich", TypeClass.Struct, DevSettingService, 0,
                            false);
                        WriteNumberAreas(prog, subStruct0);
                    }
                }

                // VersionCurrent is above V54SP4, so these two words follow the bulk-mode members.
                if (m_VersionNr >= GlobdbVersions.VersionV54SP4)
                {
                    AddInterfaceItem(sect, "START_CRCCALC_VAL1", TypeClass.Word, DevSettingService, 0, false);
                    AddInterfaceItem(sect, "START_CRCCALC_VAL2", TypeClass.Word, DevSettingService, 15, false);
                }
            }

            CompileBlock(db, prog.MakeArtifactsResetter);
            SetFailsafeInLoadableBinary(db, GetFaisafeProtectionBit(true));
            CalcAndInsertStartValSigCompensation(db);
        }

        /// <summary>
        /// Picks the runtime group with the smallest MaxCycleTime and writes its Ctrl1Nr; on ties
        /// the first one wins, and an empty list writes 0. Cycle times 100, 50, 50 with numbers 3,
        /// 4, 5 give 4.
        /// </summary>
        private void WriteFastestCtrl1Db(IFailsafeInternProgram prog, IMember sectionNavi)
        {
            long nr1 = 0;
            var faster = int.MaxValue;
            foreach (IFailsafeAlgInfo algInfo in prog.AlgInfo)
            {
                if (algInfo.MaxCycleTime < faster)
                {
                    faster = algInfo.MaxCycleTime;
                    nr1 = algInfo.Ctrl1Nr;
                }
            }
            AddInterfaceItem(sectionNavi, "CTRL1_DB_FAST", TypeClass.Word, DevSettingService, nr1, false);
        }

        /// <summary>
        /// Writes three zero members, Data, VBGInfo and VDriver, matching the three children
        /// ReadVersionNumbers visits.
        /// </summary>
        private void WriteVersions(IMember varsItem)
        {
            if (varsItem != null)
            {
                AddInterfaceItem(varsItem, "Data", TypeClass.Dword, DevSettingService, 0, false);

                long number = 0;
                AddInterfaceItem(varsItem, "VBGInfo", TypeClass.Word, DevSettingService, number, false);

                number = 0;
                AddInterfaceItem(varsItem, "VDriver", TypeClass.Word, DevSettingService, number, false);
            }
        }

        /// <summary>
        /// Refreshes the ranges from the settings first, so the written values reflect the settings
        /// rather than the block as read; both reserve words are written as zero.
        /// </summary>
        private void WriteNumberAreas(IFailsafeInternProgram prog, IMember varsItem)
        {
            if (varsItem != null)
            {
                if (prog.GetControllerTarget().HasFProgramSettings)
                {
                    NumberAreaFromOFToGlobdb(prog.GetControllerTarget().FProgramSettings);
                }

                long number = m_BereichDBvon;
                AddInterfaceItem(varsItem, "DB_von", TypeClass.Int, DevSettingService, number, false);
                number = m_BereichDBbis;
                AddInterfaceItem(varsItem, "DB_bis", TypeClass.Int, DevSettingService, number, false);
                number = m_BereichFCvon;
                AddInterfaceItem(varsItem, "FB_von", TypeClass.Int, DevSettingService, number, false);
                number = m_BereichFCbis;
                AddInterfaceItem(varsItem, "FB_bis", TypeClass.Int, DevSettingService, number, false);
                number = 0;
                AddInterfaceItem(varsItem, "reserve_merkvon", TypeClass.Int, DevSettingService, number, false);
                number = 0;
                AddInterfaceItem(varsItem, "reserve_merkbis", TypeClass.Int, DevSettingService, number, false);
                number = m_MaxLocalData;
                AddInterfaceItem(varsItem, "maxlokal", TypeClass.Int, DevSettingService, number, false);
            }
        }

        /// <summary>
        /// Refreshes m_Pwd from the CPU program when it has a password, then writes the same
        /// thirty-word array three times, under txt, PWD2 and PWD3, each followed by its OK word.
        /// </summary>
        private void WritePasswords(IFDataBlock db, IMember varsItem)
        {
            if (varsItem != null)
            {
                GetKeyFromObjectFrame(((IHasFcpu) db).FCpu);
                WritePasswordToBlock("txt", "PW1OK", varsItem);
                WritePasswordToBlock("PWD2", "PW2OK", varsItem);
                WritePasswordToBlock("PWD3", "PW3OK", varsItem);
            }
        }

        /// <summary>
        /// tsGen, SIG_COMPL, VER_COMP and TIS_Stat come from the fields; VER_FCO is the fixed
        /// 0x0B000001 rather than the value that was read.
        /// </summary>
        private void WriteSignaturesAndTimestamps(IMember varsItem)
        {
            if (varsItem != null)
            {
                AddInterfaceItem(varsItem, "tsGen", TypeClass.Dword, DevSettingService, m_LastGenCTime,
                    false);

                long number = m_ComplistCrc;
                AddInterfaceItem(varsItem, "SIG_COMPL", TypeClass.Word, DevSettingService, number, false);
                number = m_MakroVers;
                AddInterfaceItem(varsItem, "VER_COMP", TypeClass.Dword, DevSettingService, number, false);
                number = m_TisStatus;
                AddInterfaceItem(varsItem, "TIS_Stat", TypeClass.Int, DevSettingService, number, false);
                number = 11 << 24 | 1;
                AddInterfaceItem(varsItem, "VER_FCO", TypeClass.Dword, DevSettingService, number, false);
            }
        }

        /// <summary>
        /// Recomputed from the current signature and timestamp on each write, so changing either
        /// one changes this member.
        /// </summary>
        private void WriteSigDatSig(IMember sectionNavi)
        {
            long sigDatSig = CalculateSigDatSig();

            AddInterfaceItem(sectionNavi, "SIG_DAT_SIG", TypeClass.Dword, DevSettingService, sigDatSig, false);
        }

        /// <summary>
        /// Each date field of the UTC timestamp becomes two-digit BCD with the tens in the high
        /// nibble, so minute 47 becomes 0x47 and hour 13 becomes 0x13. Year modulo 100, month, day
        /// and hour fill one 32-bit word; minute, second and weekday fill bytes 3, 2 and 0 of
        /// another. Both words are XORed into the program signature.
        /// </summary>
        private long CalculateSigDatSig()
        {
            var epoch = TimeSpan.FromTicks(m_LastGenCTime*10000000);
            var uExpTime = new DateTime(1970, 1, 1).Add(epoch);
            uExpTime = DateTime.SpecifyKind(uExpTime, DateTimeKind.Utc);
            var tmp = (byte) (uExpTime.Year%100);
            byte y10 = (byte) (tmp/10*16 + tmp%10);
            tmp = (byte) uExpTime.Month;
            byte month = (byte) (tmp/10*16 + tmp%10);
            tmp = (byte) uExpTime.Day;
            byte day = (byte) (tmp/10*16 + tmp%10);
            tmp = (byte) uExpTime.Hour;
            byte hour = (byte) (tmp/10*16 + tmp%10);
            tmp = (byte) uExpTime.Minute;
            byte min = (byte) (tmp/10*16 + tmp%10);
            tmp = (byte) uExpTime.Second;
            byte sec = (byte) (tmp/10*16 + tmp%10);
            // DayOfWeek counts Sunday as 0, so Sunday is encoded as 1 and Saturday as 7.
            tmp = (byte) ((int) uExpTime.DayOfWeek + 1);
            byte wtag = (byte) (tmp/10*16 + tmp%10);
            long fProgSigTemp = m_SignaturGesamt;
            var value = (uint) ((y10 << 24) | (month << 16) | (day << 8) | hour);
            long sigDatSigTemp0 = fProgSigTemp ^ value;
            var value2 = (uint) ((min << 24) | (sec << 16) | wtag);
            long sigDatSigTemp1 = sigDatSigTemp0 ^ value2;
            return sigDatSigTemp1;
        }

        /// <summary>
        /// For V54SP1 and later the mask gets the permanent-safety bit set or cleared and bit 0
        /// set; older layouts write RESERVE_3 as zero. Examples: mask 0 with disabling not allowed
        /// gives 3; mask 0x10003 with disabling allowed gives 1, because the AND also clears the
        /// upper 16 bits.
        /// </summary>
        private void WriteFlibControlMask(IMember sectionNavi)
        {
            if (m_VersionNr >= GlobdbVersions.VersionV54SP1)
            {
                if (CanSafetyModeDisabled)
                {
                    m_FlibControlMask &= 0xFFFF & ~FlibcontrolmaskPermsafety;
                }
                else
                {
                    m_FlibControlMask |= FlibcontrolmaskPermsafety;
                }
                m_FlibControlMask |= 1; // bind to CPU_INFO in library

                AddInterfaceItem(sectionNavi, "FLIBControlMask", TypeClass.Word, DevSettingService,
                    m_FlibControlMask, false);
            }
            else
            {
                AddInterfaceItem(sectionNavi, "RESERVE_3", TypeClass.Word, DevSettingService, 0, false);
            }
        }

        /// <summary>
        /// Writes a struct of thirty double words named X0 to X29 from GetPw, then the OK word as
        /// coded false.
        /// </summary>
        private void WritePasswordToBlock(string name1, string name2, IMember varsItem)
        {
            const int maxPwdLen = 30;
            var values = GetPw();

            IMember structure0 = AddInterfaceItem(varsItem, name1, TypeClass.Struct, DevSettingService, 0, false);

            if (structure0 != null)
            {
                for (var i = 0; i < maxPwdLen; i++)
                {
                    AddInterfaceItem(structure0, "X" + i, TypeClass.Dword, DevSettingService, values[i], false);
                }
            }
            AddInterfaceItem(varsItem, name2, TypeClass.Word, DevSettingService, FailsafeCodedFalse, false);
        }

        /// <summary>
        /// Always returns exactly thirty words: a longer m_Pwd, such as Read's 31-word array, is
        /// cut to thirty, and a shorter one is padded with zeros.
        /// </summary>
        private int[] GetPw()
        {
            // force 30 valus with (Pwd[30])
            var pw = new int[MaxPwdlen];
            int count = m_Pwd != null ? m_Pwd.Length : 0;
            if (count > 0)
            {
                if (count > MaxPwdlen)
                {
                    count = MaxPwdlen;
                }
                var i = 0;
                for (; i < count; i++)
                {
                    pw[i] = m_Pwd[i];
                }
                for (; i < MaxPwdlen; i++)
                {
                    pw[i] = 0;
                }
            }
            else
            {
                pw[0] = 0;
                pw[1] = 0;
                pw[2] = 0;
                pw[3] = 0;
                pw[4] = 0;
                pw[5] = 0;
                pw[6] = 0;
                pw[7] = 0;
            }
            return pw;
        }

        /// <summary>
        /// Needs Block from an earlier Read. Patches each direct child of the static section by
        /// name from the cached fields, then compiles and updates the block even when the view or
        /// section could not be found.
        /// </summary>
        public void UpdateValues(IFailsafeProgram prog)
        {
            var progIntern = prog as IFailsafeInternProgram;

            if (Block != null)
            {
                IMemberView interfaceGlobDb = GetMemberView(Block);
                if (interfaceGlobDb != null)
                {
                    // read all members in section "STATIC" but not vars
                    var sect = (IMember) GetSectionContainer(interfaceGlobDb, Section.Static);
                    if (sect != null)
                    {
                        foreach (IMember member in sect.Children)
                        {
                            if (member != null)
                            {
                                UpdateMemberValue(prog, member, progIntern);
                            }
                        }
                    }
                }

                CompileAndUpdateAttributes(progIntern);
            }
        }

        /// <summary>
        /// Dispatches first on the name length and then on one distinguishing character, with an
        /// exact comparison before each update; in F_PROG_SIG, index 7 is 'S'. Names without a
        /// case, such as MODE_C, VKE0 or pw, keep their current values.
        /// </summary>
        private void UpdateMemberValue(IFailsafeProgram prog, IMember member, IFailsafeInternProgram progIntern)
        {
            var memberName = member.Name;
            if (memberName != null)
            {
                switch (memberName.Length)
                {
                    case 10:
                        switch (memberName[7])
                        {
                            case 'I':
                                if (memberName == "DB_VERSION")
                                {
                                    SetValue(m_VersionNr, member);
                                }
                                break;

                            case 'S':
                                if (memberName == "F_PROG_SIG")
                                {
                                    SetValue(m_SignaturGesamt, member);
                                }
                                break;

                            case 'D':
                                if (memberName == "F_PROG_DAT")
                                {
                                    SetValue(m_LastGenCTime, member);
                                }
                                break;

                            case 'i':
                                if (memberName == "nr_bereich")
                                {
                                    UpdateNumberAreaValues(prog, member);
                                }
                                break;
                        }
                        break;

                    case 8:
                        switch (memberName[0])
                        {
                            case 'I':
                                if (memberName == "INIT_SIG")
                                {
                                    SetValue(m_InitSignatur, member);
                                }
                                break;

                            case 'T':
                                if (memberName == "TESTMODE")
                                {
                                    SetValue(m_Testmode, member);
                                }
                                break;

                            case 'Q':
                                if (memberName == "Q_TESTMO")
                                {
                                    SetValue(m_Qtestmode, member);
                                }
                                break;
                        }
                        break;

                    case 5:
                        switch (memberName[0])
                        {
                            case 'D':
                                if (memberName == "DB_ID")
                                {
                                    // Uses the block's current number, like Write.
                                    SetValue(Block.BlockNumber, member);
                                }
                                break;

                            case 'T':
                                if (memberName == "TESTM")
                                {
                                    SetValue(m_TestMX, member);
                                }
                                break;

                            case 'E':
                                if (memberName == "ERROR")
                                {
                                    SetValue(m_ErrorX, member);
                                }
                                break;
                        }
                        break;

                    case 15:
                        if (memberName == "FLIBControlMask")
                        {
                            UpdateControlmaskValue(member);
                        }
                        break;

                    case 13:
                        if (memberName == "CTRL1_DB_FAST")
                        {
                            UpdateCtrl1Value(progIntern, member);
                        }
                        break;

                    case 4:
                        if (memberName == "MODE")
                        {
                            SetValue(m_ModeX, member);
                        }
                        break;

                    case 11:
                        if (memberName == "SIG_DAT_SIG")
                        {
                            UpdateSigDatSigValue(member);
                        }
                        break;

                    case 3:
                        if (memberName == "sig")
                        {
                            UpdateSigValues(member);
                        }
                        break;

                    case 2:
                        break;
                }
            }
        }

        /// <summary>
        /// Repeats the tail of Write, compiling, marking failsafe and inserting the compensation in
        /// that order, and then lets the program handle proxies with special accesses.
        /// </summary>
        private void CompileAndUpdateAttributes(IFailsafeInternProgram progIntern)
        {
            CompileBlock(Block, progIntern.MakeArtifactsResetter);
            SetFailsafeInLoadableBinary(Block, GetFaisafeProtectionBit(true));
            CalcAndInsertStartValSigCompensation(Block);
            progIntern?.HandleProxiesWithSpecialAccesses();
        }

        /// <summary>
        /// Uses the same fastest-cycle selection as WriteFastestCtrl1Db, so both paths agree on the
        /// number.
        /// </summary>
        private void UpdateCtrl1Value(IFailsafeInternProgram progIntern, IMember member)
        {
            long nr1 = 0;
            var faster = int.MaxValue;
            foreach (IFailsafeAlgInfo algInfo in progIntern.AlgInfo)
            {
                if (algInfo.MaxCycleTime < faster)
                {
                    faster = algInfo.MaxCycleTime;
                    nr1 = algInfo.Ctrl1Nr;
                }
            }
            SetValue(nr1, member);
        }

        /// <summary>
        /// Refreshes the cached ranges from the settings first; only the five named children are
        /// updated and the reserve words stay as they are.
        /// </summary>
        private void UpdateNumberAreaValues(IFailsafeProgram prog, IMember member)
        {
            if (prog.GetControllerTarget().HasFProgramSettings)
            {
                NumberAreaFromOFToGlobdb(prog.GetControllerTarget().FProgramSettings);
            }

            foreach (IMember childMember in member.Children)
            {
                if (childMember != null)
                {
                    if (childMember.Name == "DB_von")
                    {
                        SetValue(m_BereichDBvon, childMember);
                    }
                    else if (childMember.Name == "DB_bis")
                    {
                        SetValue(m_BereichDBbis, childMember);
                    }
                    else if (childMember.Name == "FB_von")
                    {
                        SetValue(m_BereichFCvon, childMember);
                    }
                    else if (childMember.Name == "FB_bis")
                    {
                        SetValue(m_BereichFCbis, childMember);
                    }
                    else if (childMember.Name == "maxlokal")
                    {
                        SetValue(m_MaxLocalData, childMember);
                    }
                }
            }
        }

        /// <summary>
        /// Children are matched by name, so their order within sig does not matter here; VER_FCO is
        /// set to the same fixed value that Write uses.
        /// </summary>
        private void UpdateSigValues(IMember member)
        {
            foreach (IMember childMember in member.Children)
            {
                if (childMember != null)
                {
                    switch (childMember.Name)
                    {
                        case "tsGen":
                            SetValue(m_LastGenCTime, childMember);
                            break;

                        case "SIG_COMPL":
                            SetValue(m_ComplistCrc, childMember);
                            break;

                        case "VER_COMP":
                            SetValue(m_MakroVers, childMember);
                            break;

                        case "TIS_Stat":
                            SetValue(m_TisStatus, childMember);
                            break;

                        case "VER_FCO":
                            SetValue(11 << 24 | 1, childMember);
                            break;
                    }
                }
            }
        }

        private void UpdateSigDatSigValue(IMember member)
        {
            var sigDatSig = CalculateSigDatSig();
            // The cast keeps the low 32 bits of the XOR result.
            SetValue((int) sigDatSig, member);
        }

        /// <summary>
        /// Same mask handling as WriteFlibControlMask but without the version check; it only runs
        /// when the section already has an FLIBControlMask member.
        /// </summary>
        private void UpdateControlmaskValue(IMember member)
        {
            if (CanSafetyModeDisabled)
            {
                m_FlibControlMask &= 0xFFFF & ~FlibcontrolmaskPermsafety;
            }
            else
            {
                m_FlibControlMask |= FlibcontrolmaskPermsafety;
            }
            m_FlibControlMask |= 1; // bind to CPU_INFO in library

            SetValue(m_FlibControlMask, member);
        }

        private void SetValue(long value, IMember member)
        {
            // The value is turned into a string that matches the member's operand type, so the
            // same long can fill Word, Dword, Int or Bool members.
            var newValue = F_Param.GetValueString(value, member.TypeData.OperandType);
            member.SetValue(newValue, true);
        }

        /// <summary>
        /// Chains Crc16.Calc over three parts, each call seeded with the previous result: header
        /// byte 6 masked with 0x40 together with header byte 2, then the MC7 length modulo 65536
        /// high byte first, then all MC7 bytes except the last four. A result of 0x1235 stores
        /// 0x091A (half of it) in the fourth- and third-last bytes and 0x0001 (the remainder) in
        /// the last two, both high byte first.
        /// </summary>
        private void CalcAndInsertStartValSigCompensation(IFDataBlock db)
        {
            if (db != null)
            {
                var loadableBin = db.LoadableBlockBinary as ILoadableBinary;
                if (loadableBin != null)
                {
                    byte[] mc7 = loadableBin.MC7;
                    if (mc7 != null)
                    {
                        int mc7Len = mc7.Length;
                        ushort startVal =
                            Crc16.Calc(new[] {(byte) (loadableBin.Header[6] & 0x40), loadableBin.Header[2]}, 2, 0);

                        // Example: an MC7 length of 70000 gives 4464, which is 0x1170, fed to the
                        // CRC as the bytes 0x11 and 0x70.
                        var byteVal = (ushort) (mc7Len%0x10000);
                        startVal = Crc16.Calc(new[] {(byte) (byteVal >> 8), (byte) (byteVal)}, 2, startVal);

                        startVal = Crc16.Calc(mc7, mc7Len - 4, startVal);

                        if (mc7Len >= 4)
                        {
                            var value0 = (ushort) (startVal/2);
                            var value1 = (ushort) (startVal%2);

                            mc7[mc7Len - 3] = (byte) (value0%0x100);
                            mc7[mc7Len - 4] = (byte) (value0/0x100);
                            mc7[mc7Len - 1] = (byte) (value1%0x100);
                            mc7[mc7Len - 2] = (byte) (value1/0x100);
                        }

                        // The patched bytes are stored back with the unchanged header and extra
                        // data, and the binary checksum is then recalculated to cover them.
                        loadableBin.SetBinaryData(loadableBin.Header, mc7, loadableBin.AddInfo, loadableBin.ASSSB);
                        loadableBin.RecalculateChecksum(true);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the program's used modules and writes a bg_info struct with the count bgAnz
        /// followed by one BGRn struct per module; the index advances only for non-null entries, so
        /// the BGR names stay consecutive.
        /// </summary>
        protected void WriteBgInfos(IFailsafeInternProgram prog, IMember varsParent)
        {
            var blockGroupInfos = new List<IFailsafeModuledataInfo>();
            prog.GetUsedModules(blockGroupInfos);

            int iCount = blockGroupInfos.Count;

            var blockGroupCount = 0;

            IMember subStruct0 = AddInterfaceItem(varsParent, "bg_info", TypeClass.Struct, DevSettingService, 0,
                false);

            if (subStruct0 != null)
            {
                AddInterfaceItem(subStruct0, "bgAnz", TypeClass.Int, DevSettingService, iCount, false);

                if (iCount > 0)
                {
                    foreach (IFailsafeModuledataInfo bgInfo in blockGroupInfos)
                    {
                        if (bgInfo != null)
                        {
                            WriteBgInfo(bgInfo, blockGroupCount, subStruct0);
                            blockGroupCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the module's channel and byte counts as Int members and splits ObjType into two
        /// 16-bit halves: 0x00012345 gives objTypeLow 0x2345 and objTypeHigh 1, while 0x0000FFFF
        /// gives -1 and 0 because of the short cast. Entries whose VbgInfo is at least 0x14 also
        /// get channel masks, the 1v1 byte count, two flags and the DInt channel counts.
        /// </summary>
        private void WriteBgInfo(IFailsafeModuledataInfo bgInfo, int index, IMember parent)
        {
            string name = "BGR" + index.ToString(CultureInfo.InvariantCulture);
            IMember structure0 = AddInterfaceItem(parent, name, TypeClass.Struct, DevSettingService, 0, false);
            if (structure0 != null)
            {
                AddInterfaceItem(structure0, "idbnr", TypeClass.Int, DevSettingService, bgInfo.IDBNr, false);
                AddInterfaceItem(structure0, "lAdr", TypeClass.Int, DevSettingService, bgInfo.LogicalAdress, false);
                AddInterfaceItem(structure0, "anzChRI", TypeClass.Int, DevSettingService, bgInfo.AnzChannelRealIn,
                    false);
                AddInterfaceItem(structure0, "anzChXI", TypeClass.Int, DevSettingService, bgInfo.AnzChannelBoolIn,
                    false);
                AddInterfaceItem(structure0, "anzByte4XIn", TypeClass.Int, DevSettingService,
                    bgInfo.AnzBoolByteIn, false);
                AddInterfaceItem(structure0, "anzChII", TypeClass.Int, DevSettingService, bgInfo.AnzChannelIntIn,
                    false);
                AddInterfaceItem(structure0, "anzChRO", TypeClass.Int, DevSettingService, bgInfo.AnzChannelRealOut,
                    false);
                AddInterfaceItem(structure0, "anzChXO", TypeClass.Int, DevSettingService, bgInfo.AnzChannelBoolOut,
                    false);
                AddInterfaceItem(structure0, "anzByte4XOut", TypeClass.Int, DevSettingService,
                    bgInfo.AnzBoolByteOut, false);
                AddInterfaceItem(structure0, "anzChIO", TypeClass.Int, DevSettingService, bgInfo.AnzChannelIntOut,
                    false);
                AddInterfaceItem(structure0, "anzByteBgIn", TypeClass.Int, DevSettingService,
                    bgInfo.AnzByteInWithProfisafe, false);
                AddInterfaceItem(structure0, "anzByteBgOut", TypeClass.Int, DevSettingService,
                    bgInfo.AnzByteOutWithProfisafe, false);

                AddInterfaceItem(structure0, "moduleCRC", TypeClass.Int, DevSettingService, bgInfo.ModuleSignature,
                    false);
                var typeScaled = (short) (bgInfo.ObjType);
                AddInterfaceItem(structure0, "objTypeLow", TypeClass.Int, DevSettingService, typeScaled, false);
                typeScaled = (short) (bgInfo.ObjType >> 16);
                AddInterfaceItem(structure0, "objTypeHigh", TypeClass.Int, DevSettingService, typeScaled, false);

                if (bgInfo.VbgInfo >= 0x14)
                {
                    AddInterfaceItem(structure0, "ChannelMaskIn", TypeClass.Dword, DevSettingService,
                        bgInfo.ChannelMaskIn, false);
                    AddInterfaceItem(structure0, "ChannelMaskOut", TypeClass.Dword, DevSettingService,
                        bgInfo.ChannelMaskOut,
                        false);
                    AddInterfaceItem(structure0, "anzByte4XIn1v1", TypeClass.Word, DevSettingService,
                        bgInfo.CountBoolByteIn1v1, false);
                    var el = 0;
                    // useFParVersion1 is written as 1 exactly when FParVersion2 is true, and
                    // useChannelPass as 1 for any nonzero ChannelPassivation.
                    if (bgInfo.FParVersion2)
                    {
                        el = 1;
                    }
                    AddInterfaceItem(structure0, "useFParVersion1", TypeClass.Bool, DevSettingService, el, false);
                    el = 0;
                    if (bgInfo.ChannelPassivation != 0)
                    {
                        el = 1;
                    }
                    AddInterfaceItem(structure0, "useChannelPass", TypeClass.Bool, DevSettingService, el, false);
                    AddInterfaceItem(structure0, "anzChDII", TypeClass.Int, DevSettingService, bgInfo.AnzChannelDIntIn,
                        false);
                    AddInterfaceItem(structure0, "anzChDIO", TypeClass.Int, DevSettingService, bgInfo.AnzChannelDIntOut,
                        false);
                }
            }
        }

        /// <summary>
        /// Treats the block as offline whenever no online service was provided.
        /// </summary>
        protected bool IsOnline(IOfflineBlockBase block)
        {
            return (OnlineService != null && OnlineService.IsOnlineObject(block));
        }

        /// <summary>
        /// Id and Type are fixed at construction; only Crc can be changed afterwards.
        /// </summary>
        private class ComConnectInfo
        {
            private readonly int m_Id;
            private readonly int m_ComType;

            internal ComConnectInfo(int id, int type, int crc)
            {
                m_Id = id;
                m_ComType = type;
                Crc = crc;
            }

            internal int Id => m_Id;
            internal int Type => m_ComType;
            internal int Crc { get; set; }
        }

        /// <summary>
        /// Member names matching the literals that Write and UpdateMemberValue use, including the
        /// struct and child names of sig, pw, nr_bereich, bg_info and VersionInfo.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        protected static class GlobdbParnames
        {
            internal const string Dbversion = "DB_VERSION";
            internal const string Progsig = "F_PROG_SIG";
            internal const string Initsig = "INIT_SIG";
            internal const string FlibControlmask = "FLIBControlMask";
            internal const string Adrcv2 = "ADR_CV2";
            internal const string ModeC = "MODE_C";
            internal const string TestmC = "TESTM_C";
            internal const string ErrorC = "ERROR_C";
            internal const string Vke0C = "VKE0_C";
            internal const string Vke1C = "VKE1_C";
            internal const string Ctrl1DB = "CTRL1_DB_FAST";
            internal const string DbId = "DB_ID";
            internal const string Testmode = "TESTMODE";
            internal const string Qtestmode = "Q_TESTMO";
            internal const string Mode = "MODE";
            internal const string Testm = "TESTM";
            internal const string Error = "ERROR";
            internal const string Vke0 = "VKE0";
            internal const string Vke1 = "VKE1";
            internal const string FprogDat = "F_PROG_DAT";
            internal const string SigDatSig = "SIG_DAT_SIG";

            internal const string Sig = "sig";
            internal const string SigTsgen = "tsGen";
            internal const string SigSigCompl = "SIG_COMPL";
            internal const string SigVersCompl = "VER_COMP";
            internal const string SigTis = "TIS_Stat";
            internal const string SigFcomp = "VER_FCO";

            internal const string Password = "pw";
            internal const string PwTxt = "txt";

            internal const string NrBereich = "nr_bereich";

            internal const string BgInf = "bg_info";
            internal const string BginfAnz = "bgAnz";

            internal const string AlgAnz = "alg_anz";

            internal const string NrDbFrom = "DB_von";
            internal const string NrDbTo = "DB_bis";
            internal const string NrFbFrom = "FB_von";
            internal const string NrFbTo = "FB_bis";
            internal const string NrMerkFrom = "reserve_merkvon";
            internal const string NrMerkTo = "reserve_merkbis";
            internal const string NrMaxLok = "maxlokal";

            internal const string Versioninfo = "VersionInfo";
            internal const string VersBginfo = "VBGInfo";
            internal const string VersDriver = "VDriver";
        }

        /// <summary>
        /// The version checks compare these values numerically, so their order matters;
        /// VersionCurrent at 0x0B00 is above every V5 value, so each greater-or-equal check in
        /// Write passes and the up-to-V53 check fails.
        /// </summary>
        internal static class GlobdbVersions
        {
            public const int VersionV0 = 0x0100; // fuer F_Lib V1.x.x
            public const int VersionV52 = 0x0200;
            public const int VersionV52SP2 = 0x0202;
            public const int VersionV53 = 0x0203;
            public const int VersionV54 = 0x0400; // V5.4
            public const int VersionV54SP1 = 0x0401; // V5.4SP1
            public const int VersionV54SP2 = 0x0402; // V5.4SP2
            public const int VersionV54SP4 = 0x0404; // V5.4SP4
            private const int VersionV11 = 0x0B00;
            private const int VersionV11SP0 = (VersionV11 + 0x00); // V11 SP0
            public const int VersionCurrent = VersionV11SP0;
        }
    }
}
