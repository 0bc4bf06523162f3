/*
 * Stores and restores the block numbers of one runtime group as an "ALG<index>" struct inside a
 * parent interface member, and carries the group's communication objects. Write emits a fixed,
 * ordered list of items, most of them taken from the wrapped IFRuntimegroup. Read walks the same
 * items by position and parks the values in private fields. SetReadValues then finds the matching
 * blocks on the group's CPU and writes the numbers and block links back into the group. Most
 * public properties read and write the wrapped group directly, so m_Runtimegroup must be set by
 * the constructor, Create or CoreObject before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    // F-Compiler specific class
    internal class FAlgInfo : IFailsafeAlgInfo, IBusinessLogicObject
    {
        /// <summary>
        /// Item names used only by Write. Read finds the same items by position, so the order of
        /// AddInterfaceItem calls in Write must match the index sequence in Read. DataexAnz and
        /// WarmstartAnz share a name but sit in different structs.
        /// </summary>
        private static class AlginfoParnames
        {
            internal const string Fcall             = "fcall";
            internal const string CycIdb            = "cyc_idb";
            internal const string Algdb             = "algdb";
            internal const string Ctrl1idb          = "ctl1_idb";
            internal const string Ctrl2idb          = "ctl2_idb";
            internal const string MerkVon           = "reserve1_merk_von";
            internal const string MerkBis           = "reserve2_merk_bis";
            internal const string PrxNr             = "prxNr";
            internal const string PrxTyp            = "prxTyp";
            internal const string PrxIdb            = "prxIdb";
            internal const string Cyc               = "cycTime";
            internal const string Locdata           = "locdata";
            internal const string Gentime           = "tsGen";
            internal const string Dataex            = "datExchange";
            internal const string DataexAnz         = "count";
            internal const string Warmstart         = "warmstart";
            internal const string WarmstartAnz      = "count";
        }

        private IClassicCompileFactory CompileFactory { get; }

        private IFRuntimegroup m_Runtimegroup;

        /// <summary>
        /// Filled here only by Initialize, which leaves it either empty or holding one entry for
        /// the group's communication. AlgComms hands out this same list.
        /// </summary>
        private readonly List<FailsafeRuntimegroupCommunication> m_AlgComms;

        /// <summary>
        /// Staging values filled by Read and its helpers. SetReadValues copies most of them into
        /// the runtime group, while m_CycIdb and m_LocaldataMissing stay here and Write emits them
        /// as they are.
        /// </summary>
        private int m_LocaldataMissing;
        private int m_CycTime;
        private int m_FirstPrxNr;
        private int m_FirstProxyType;
        private int m_FirstProxyIDB;
        private int m_Ctrl1Nr;
        private int m_Ctrl2Nr;
        private int m_CycIdb;
        private int m_FcallNr;
        private int m_FalgDB;

        /// <summary>
        /// These properties hold no state of their own; each accessor goes straight to the wrapped
        /// runtime group.
        /// </summary>
        public int ProxyNr { get => m_Runtimegroup.MainBlocks.ProgramBlockNumber; set => m_Runtimegroup.MainBlocks.ProgramBlockNumber = value; }
        public int ProxyType { get => m_Runtimegroup.MainBlocks.ProgramblockType; set => m_Runtimegroup.MainBlocks.ProgramblockType = value; }
        /// <summary>
        /// Readable only inside the class, where Write emits it as the prxIdb item.
        /// </summary>
        public int ProxyIDB { private get => m_Runtimegroup.MainBlocks.ProgramBlockIdbNumber; set => m_Runtimegroup.MainBlocks.ProgramBlockIdbNumber = value; }

        public int FCallNr { get => m_Runtimegroup.CallBlockNumber; set => m_Runtimegroup.CallBlockNumber = value; }

        public int AlgDbNr { get => m_Runtimegroup.RuntimegroupDbNumber; set => m_Runtimegroup.RuntimegroupDbNumber = value; }
        public int MaxCycleTime => m_Runtimegroup.MaximumCycletime;
        public int RuntimegroupID => m_Runtimegroup.RuntimegroupID;
        public int Ctrl1Nr { get => m_Runtimegroup.ControlBlocks.Ctrl1IdbNrStore; set => m_Runtimegroup.ControlBlocks.Ctrl1IdbNrStore = value; }
        public int Ctrl2Nr { get => m_Runtimegroup.ControlBlocks.Ctrl2IdbNrStore; set => m_Runtimegroup.ControlBlocks.Ctrl2IdbNrStore = value; }

        public List<FailsafeRuntimegroupCommunication> AlgComms => m_AlgComms;

        /// <summary>
        /// Setting wraps the new core object in a fresh IFRuntimegroup but does not rerun
        /// Initialize, so AlgComms keeps the entries built for the previous group.
        /// </summary>
        public ICoreObject CoreObject { get => m_Runtimegroup.ExtractEncapsulatedCoreObject(); set => m_Runtimegroup = CompileFactory.FailsafeObjectFactory.Create<IFRuntimegroup>(value); }

        private FAlgInfo(IClassicCompileFactory compileFactory)
        {
            CompileFactory = compileFactory;
            m_AlgComms = new List<FailsafeRuntimegroupCommunication>();
        }

        /// <summary>
        /// Wraps an existing runtime group and builds the communication list from it at once.
        /// </summary>
        internal FAlgInfo(IClassicCompileFactory compileFactory, IFRuntimegroup rtg): this(compileFactory)
        {
            m_Runtimegroup = rtg;
            Initialize();
        }

        /// <summary>
        /// With createPersObj false the current runtime group is kept, even if it is null.
        /// Initialize then handles a null group by leaving the list empty.
        /// </summary>
        public void Create(ICoreContext context, ICoreObject parent, bool createPersObj)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (createPersObj)
            {
                m_Runtimegroup = CompileFactory.FailsafeObjectFactory.Create<IFRuntimegroup>(
                    Safety.Model.RuntimegroupInfo.CreateInstance(context, parent));
            }
            Initialize();
        }

        /// <summary>
        /// Clearing first means a repeated call rebuilds the list instead of appending a duplicate
        /// communication entry.
        /// </summary>
        private void Initialize()
        {
            m_AlgComms.Clear();
            if (m_Runtimegroup != null && m_Runtimegroup.HasCommunication)
            {
                m_AlgComms.Add(new FailsafeRuntimegroupCommunication(m_Runtimegroup.Communication, CompileFactory));
            }
        }

        public IFRuntimegroup Group
        {
            get { return m_Runtimegroup; }
        }

        /// <summary>
        /// Emits the struct under parent. For example, index 3 gives "ALG3", formatted with the
        /// invariant culture so the name does not change with locale. If the struct cannot be
        /// added, nothing else is written.
        /// </summary>
        public void Write(int index, IMember parent, long versGlobDB, IFailsafeDevSetting devSetting)
        {
            var helper = CompileFactory.CreateClassicBlockHelper();
            var alginfoName = "ALG" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var algStruc = helper.AddInterfaceItem(parent, alginfoName, TypeClass.TypeStruct, devSetting);

            if (algStruc != null)
            {
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Fcall, TypeClass.TypeInt, devSetting, FCallNr);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.CycIdb, TypeClass.TypeInt, devSetting, m_CycIdb);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Algdb, TypeClass.TypeInt, devSetting, AlgDbNr);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Ctrl1idb, TypeClass.TypeInt, devSetting, Ctrl1Nr);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Ctrl2idb, TypeClass.TypeInt, devSetting, Ctrl2Nr);

                // The two reserved words and the tsGen item are added without a value. They still
                // take their positions, which keeps Read's index counting aligned.
                helper.AddInterfaceItem(algStruc, AlginfoParnames.MerkVon, TypeClass.TypeWord, devSetting);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.MerkBis, TypeClass.TypeWord, devSetting);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.PrxNr, TypeClass.TypeInt, devSetting, ProxyNr);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.PrxTyp, TypeClass.TypeWord, devSetting, ProxyType);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.PrxIdb, TypeClass.TypeWord, devSetting, ProxyIDB);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Cyc, TypeClass.TypeWord, devSetting, MaxCycleTime);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Locdata, TypeClass.TypeInt, devSetting, m_LocaldataMissing);
                helper.AddInterfaceItem(algStruc, AlginfoParnames.Gentime, TypeClass.TypeWord, devSetting);

                // The data exchange struct holds a count followed by one word per communication,
                // named RtgCommDb0, RtgCommDb1 and so on. For example, one entry whose DB is 120
                // gives count 1 and RtgCommDb0 = 120. A null entry is written as 0.
                var datexStr = helper.AddInterfaceItem(algStruc, AlginfoParnames.Dataex, TypeClass.TypeStruct, devSetting);
                if (datexStr != null)
                {
                    var anz = AlgComms.Count;
                    helper.AddInterfaceItem(datexStr, AlginfoParnames.DataexAnz, TypeClass.TypeInt, devSetting, anz);
                    for (var i = 0; i < anz; i++)
                    {
                        var par = string.Format("RtgCommDb{0}", i);
                        var dbNr = 0;
                        if (AlgComms[i] != null)
                        {
                            dbNr = AlgComms[i].RuntimegroupCommDbNumber;
                        }
                        helper.AddInterfaceItem(datexStr, par, TypeClass.TypeWord, devSetting, dbNr);
                    }
                }

                // The warmstart struct, with a count of 0, is emitted only when the global DB
                // version is at least 0x402, matching the same gate in Read.
                if (versGlobDB >= 0x402)
                {
                    var warstartStr = helper.AddInterfaceItem(algStruc, AlginfoParnames.Warmstart, TypeClass.TypeStruct, devSetting);
                    if(warstartStr != null)
                    {
                        helper.AddInterfaceItem(warstartStr, AlginfoParnames.WarmstartAnz, TypeClass.TypeInt, devSetting, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Reads items by position, and each version gate adds the next item after the ones before
        /// it. The version-0 items take indices 0 to 10, then local data is 11, the timestamp 12,
        /// data exchange 13 and warmstart 14. Below 0x0100 nothing is read and SetReadValues is not
        /// called, so the group is left untouched.
        /// </summary>
        public void Read(ISyntaxCheck syntaxChecker, IMember parent, int version, ICoreContext context, bool createPersObj)
        {
            var fBlockHelper = CompileFactory.CreateClassicBlockHelper();

            if (version >= 0x0100) //glob db version 0
            {
                var algIndex = ReadGlobdbVersion0Items(fBlockHelper, syntaxChecker, parent, 0);

                if (version >= 0x0200)
                {
                    //localdata
                    fBlockHelper.ReadItem(syntaxChecker, parent, algIndex, out m_LocaldataMissing, out _);
                    ++algIndex;
                }

                if (version >= 0x0202)
                {
                    //timestamp
                    fBlockHelper.ReadItem(syntaxChecker, parent, algIndex, out _ , out _ );
                    // The timestamp value is discarded; reading it only moves the index past it.
                    ++algIndex;
                }

                if (version >= 0x0203)
                {
                    //datex Anzahl rtgs
                    ReadGlobdbVersion53Items(fBlockHelper, context, syntaxChecker, parent, algIndex, createPersObj);
                    ++algIndex;
                }

                // The warmstart count is read and discarded. Nothing is read after it, so algIndex
                // is not advanced.
                if (version >= 0x0402)
                {
                    //Warmstart
                    var warmstart =fBlockHelper.ReadItem(syntaxChecker, parent, algIndex, out _, out _);

                    if(warmstart != null)
                    {
                        //Anzahl
                        fBlockHelper.ReadItem(syntaxChecker, warmstart, 0 , out _ , out _ );
                    }
                }

                SetReadValues();
            }
        }

        /// <summary>
        /// Reads the eleven fixed items starting at index and returns the index just past them,
        /// which is 11 when starting at 0.
        /// </summary>
        private int ReadGlobdbVersion0Items(F_Block fBlockHelper, ISyntaxCheck syntaxChecker, IMember parent, int index)
        {
            //fcall
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_FcallNr, out _);
            // Keeps only the low 16 bits as an unsigned value in the default unchecked context: -1
            // becomes 65535 and 70000 becomes 4464. The control and first proxy numbers get the
            // same treatment; cyc_idb, algdb, proxy type, proxy IDB and cycle time do not.
            m_FcallNr = (ushort)(short)m_FcallNr;
            ++index;

            //cycidb
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_CycIdb, out _);
            ++index;

            //algdb
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_FalgDB, out _);
            ++index;

            //ctl1idb
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_Ctrl1Nr, out _);
            m_Ctrl1Nr = (ushort)(short)m_Ctrl1Nr;
            ++index;

            //ctl2idb
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_Ctrl2Nr, out _);
            m_Ctrl2Nr = (ushort)(short)m_Ctrl2Nr;
            ++index;

            //reserve1_merk_von, reserve2_merk_bis
            ++index;
            // Both reserved words are skipped without reading, but the index still moves past each
            // one, so the proxy items are found at 7, 8 and 9.
            ++index;

            //prxnr
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_FirstPrxNr, out _);
            m_FirstPrxNr = (ushort)(short)m_FirstPrxNr;
            ++index;

            // The proxy type is kept raw; SetReadValues later turns it into a BlockClass.
            fBlockHelper.ReadItem(syntaxChecker, parent, index,out m_FirstProxyType, out _);
            ++index;
                
            //prxidb
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_FirstProxyIDB, out _);
            ++index;

            //cyctime
            fBlockHelper.ReadItem(syntaxChecker, parent, index, out m_CycTime, out _);
            ++index;

            return index;
        }

        /// <summary>
        /// Reads the data exchange struct at index. Child 0 is the count, and child 1 + j is the
        /// entry for the j-th communication. From each entry, the second child gives a DB number,
        /// normalized to 16 bits, which is linked to a new FailsafeRuntimegroupCommunication; the
        /// entry's first child is read and discarded.
        /// </summary>
        private void ReadGlobdbVersion53Items(F_Block fBlockHelper, ICoreContext context, ISyntaxCheck syntaxChecker, IMember parent, int index, bool createPersObj)
        {
            var alginfoStruc = fBlockHelper.ReadItem(syntaxChecker, parent, index, out var intVal, out var errMsg);

            if (alginfoStruc != null)
            {
                var i = 0;
                //datex Anzanhl
                fBlockHelper.ReadItem(syntaxChecker, alginfoStruc, i, out int anz, out errMsg);
                i++;

                for (var j = 0; j < anz; j++)
                {
                    var rtgCommDb = fBlockHelper.ReadItem(syntaxChecker, alginfoStruc, i, out intVal, out errMsg);
                    if (rtgCommDb != null)
                    {
                        var l = 0;
                        // These objects are not added to m_AlgComms. Without createPersObj the
                        // object has no underlying communication, so AddLinkForRtgCommIdbViaNumber
                        // does nothing.
                        var algComm = new FailsafeRuntimegroupCommunication(CompileFactory);
                        if (createPersObj)
                        {
                            algComm.Create(context, m_Runtimegroup);
                        }

                        //comm
                        fBlockHelper.ReadItem(syntaxChecker, rtgCommDb, l, out intVal, out errMsg);
                        ++l;

                        //comm-anz
                        fBlockHelper.ReadItem(syntaxChecker, rtgCommDb, l, out int temp, out errMsg);
                        temp = (ushort)(short)temp;

                        var commDbNr = temp;
                        algComm.AddLinkForRtgCommIdbViaNumber(commDbNr);
                    }
                    // Advanced even when an entry is missing, so later entries keep their
                    // positions.
                    ++i;
                }
            }
        }

        /// <summary>
        /// Links the read numbers to actual blocks on the group's CPU and writes the numbers into
        /// the group. Each link is set only when a matching block is found, but the number is
        /// stored either way.
        /// </summary>
        private void SetReadValues()
        {
            // The proxy type goes through its decimal string, and Enum.TryParse accepts numeric
            // strings, so any integer parses, whether or not it is a defined member.
            // SingleOrDefault yields null when no block of the expected type matches and throws if
            // more than one does.
            if (Enum.TryParse(m_FirstProxyType.ToString(), out BlockClass bc))
            {
                var programStruc = CompileFactory.BlockFinder
                    .FindBlockByAdress(this.m_Runtimegroup.FCpu, bc, m_FirstPrxNr)
                    .OfType<IFBlock>().SingleOrDefault();
                if (programStruc != null)
                {
                    m_Runtimegroup.MainBlocks.MainSafetyBlock = programStruc;
                }

            }
            ProxyNr = m_FirstPrxNr;
            ProxyType = m_FirstProxyType;

            var ctrlInstance = CompileFactory.BlockFinder
                .FindBlockByAdress(m_Runtimegroup.FCpu, Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, m_Ctrl1Nr)
                .OfType<IFInstanceDataBlock>().SingleOrDefault();
            if (ctrlInstance != null)
            {
                m_Runtimegroup.ControlBlocks.Control1Instance = ctrlInstance;
            }
            Ctrl1Nr = m_Ctrl1Nr;

            ctrlInstance = CompileFactory.BlockFinder
                .FindBlockByAdress(m_Runtimegroup.FCpu, Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, m_Ctrl2Nr)
                .OfType<IFInstanceDataBlock>().SingleOrDefault();
            if (ctrlInstance != null)
            {
                m_Runtimegroup.ControlBlocks.Control2Instance = ctrlInstance;
            }
            Ctrl2Nr = m_Ctrl2Nr;

            var proxyInstanceDb = CompileFactory.BlockFinder
                .FindBlockByAdress(m_Runtimegroup.FCpu, Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                    m_FirstProxyIDB)
                .OfType<IFInstanceDataBlock>().SingleOrDefault();
            if (proxyInstanceDb != null)
            {
                m_Runtimegroup.MainBlocks.MainSafetyIDB = proxyInstanceDb;
            }
            ProxyIDB = m_FirstProxyIDB;

            FCallNr = m_FcallNr;
            AlgDbNr = m_FalgDB;
            m_Runtimegroup.MainBlocks.MaxCycleTime = m_CycTime;
        }
    }
}
