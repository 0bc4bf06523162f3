using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Builds and compiles one coded driver values (CDV) data block of a runtime group: a structure "BG&lt;address&gt;"
    /// per used F-module with the coded process values of its channels (I/Q for bool, V_INT/U_INT for int, V_DINT/U_DINT
    /// low and high parts for 32-bit channels) and the coded value status of its channels (QBAD_I/QBAD_O), as
    /// F_CompileUnitFactory looks them up. Modules are added until the block would outgrow the CPU's data block size;
    /// the runtime group then writes this block and goes on in the next one.
    /// </summary>
    internal class FailsafeCodedDriverValuesDataBlock : F_DataBlock
    {
        /// <summary>
        /// The name of a module's structure in the block, formatted with the module's logical address.
        /// </summary>
        internal const string ParnameBg = "BG{0}";

        private readonly List<IFailsafeModuledataInfo> m_Modules = new List<IFailsafeModuledataInfo>();
        private IFailsafeRuntimegroup m_Alg;
        private int m_Index;
        private int m_DbNr;
        private int m_SizeInBits;
        private IFDataBlock m_Block;

        internal FailsafeCodedDriverValuesDataBlock(IClassicCompileFactory compileFactory, IFailsafeDevSetting devSettingService,
            IFailsafeKnowHowProtection failsafeKnowHowProtection, IFailsafeObjectFactory objectFactory)
            : base(compileFactory, devSettingService, failsafeKnowHowProtection, objectFactory)
        {
        }

        internal IFDataBlock Block => m_Block;

        private string Name
        {
            get
            {
                var nfi = new NumberFormatInfo();
                return "F_EngineCdvDB" + m_Alg.AlgInfo.RuntimegroupID.ToString(nfi) + "_" + m_Index.ToString(nfi) + "_C";
            }
        }

        /// <summary>
        /// Starts the block with the given index of the runtime group. A block of the same name keeps its number and is
        /// deleted to be written from scratch (as the group's AlgDB); the block is looked for in the safety compiler's folder, where Write creates it; else the block takes the program's next free number.
        /// </summary>
        internal void Create(IFailsafeRuntimegroup alg, int index)
        {
            m_Alg = alg;
            m_Index = index;
            m_Modules.Clear();
            m_SizeInBits = 0;
            m_Block = null;

            var folder = alg.ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            var db = CompileFactory.BlockFinder.FindBlockByName(folder, BlockClass.BLOCK_DB, Name);
            if (db != null)
            {
                m_DbNr = db.BlockNumber;
                db.Delete();
            }
            else
            {
                m_DbNr = alg.ProgramIntern.GetFreeBlockNr(BlockClass.BLOCK_DB);
            }
        }

        /// <summary>
        /// Adds the module's structure. Returns the program's size error when the structure does not fit any more
        /// (nothing is added then), else null; an added module gets the block's number and the offsets of its areas.
        /// </summary>
        internal string AddBgInfo(IFailsafeRuntimegroup alg, IFailsafeModuledataInfo bgInfo)
        {
            var moduleBits = AlignToWord(GetModuleSizeInBits(bgInfo, null));
            var errtext = alg.ProgramIntern.CheckDBSize(m_SizeInBits + moduleBits);
            if (errtext != null)
            {
                return errtext;
            }

            bgInfo.ChanneldriverDatablockNumber = m_DbNr;
            bgInfo.ChanneldriverDatablockOffset = m_SizeInBits / 8;
            GetModuleSizeInBits(bgInfo, m_SizeInBits);
            m_SizeInBits += moduleBits;
            m_Modules.Add(bgInfo);
            return null;
        }

        /// <summary>
        /// Creates the block in the safety compiler's folder with the structures of the added modules and compiles it.
        /// </summary>
        internal bool Write(IFailsafeInternProgram prog)
        {
            if (m_DbNr == 0 || m_DbNr == -1)
            {
                return false;
            }

            var folder = prog.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            var parent = folder.Cpu as IFCpu;
            var signature = String.Format("{0}{1:X4}", F_Strings.HeaderNames.Cdv, m_DbNr);
            var rtgSignature = String.Format("{0}{1:X4}", "FRTG", m_Alg.AlgInfo.RuntimegroupID);
            var dbCreationInformation = new DbCreationInformation(parent.ProgamBlockFolder.SafetyCompilerBlocksFolder,
                                                                  Name, m_DbNr, null, signature, "Safety11", rtgSignature);
            m_Block = prog.FailsafeBlockManager.CreateSharedDB(dbCreationInformation);
            if (m_Block == null)
            {
                return false;
            }

            using (m_Block.RegisterIdentManager(false))
            {
                if (m_Block.BlockInterface != null)
                {
                    var root = GetMemberView(m_Block);
                    var container = GetSectionContainer(root, Section.Static);
                    if (container != null)
                    {
                        using (root.UseBulkMode())
                        {
                            foreach (var bgInfo in m_Modules)
                            {
                                var name = string.Format(new NumberFormatInfo(), ParnameBg, bgInfo.LogicalAdress);
                                var bg = F_Param.AddInterfaceItem(container, name, TypeClass.Struct.ToString(), DevSettingService, null, false, null);
                                if (bg != null)
                                {
                                    AddModuleMembers(bgInfo, bg);
                                }
                            }
                        }
                    }
                }
            }

            CompileBlock(m_Block, prog.MakeArtifactsResetter);
            return true;
        }

        // The areas of a module's structure in their order: the process values of the inputs (bool, int, 32-bit), of
        // the outputs, then the value status of the input and of the output channels. With an offset given, the
        // module's area offsets (bytes in the block) are set; the size is returned in bits.
        private int GetModuleSizeInBits(IFailsafeModuledataInfo bgInfo, int? moduleOffset)
        {
            var size = 0;
            foreach (var area in GetAreas(bgInfo))
            {
                if (moduleOffset.HasValue)
                {
                    area.SetOffset(bgInfo, (moduleOffset.Value + size) / 8);
                }
                size = AlignToWord(size + area.Count * GetCodedSizeInBits(area.Type));
            }
            return size;
        }

        private void AddModuleMembers(IFailsafeModuledataInfo bgInfo, IMember bg)
        {
            foreach (var area in GetAreas(bgInfo))
            {
                F_CompileUnitFactory.GetCompiledDataType(area.Type, out var codedType1, out var codedType2);
                for (var channel = 0; channel < area.Count; channel++)
                {
                    if (codedType2 == TypeClass.Invalid)
                    {
                        AddInterfaceItem(bg, string.Format(CultureInfo.InvariantCulture, area.Name, area.First + channel, "C"), codedType1, DevSettingService);
                    }
                    else
                    {
                        AddInterfaceItem(bg, string.Format(CultureInfo.InvariantCulture, area.Name, area.First + channel, "L"), codedType1, DevSettingService);
                        AddInterfaceItem(bg, string.Format(CultureInfo.InvariantCulture, area.Name, area.First + channel, "H"), codedType2, DevSettingService);
                    }
                }
            }
        }

        private static IEnumerable<Area> GetAreas(IFailsafeModuledataInfo bgInfo)
        {
            // Bool channels are numbered by their bit in the module's bool bytes (F_CompileUnitFactory.GetChannelNumber).
            yield return new Area("I{0}_{1}", TypeClass.Bool, bgInfo.AnzBoolByteIn * 8, (b, o) => b.ChanneldriverDatablockOffsetPVBoolIn = o);
            yield return new Area("V_INT{0}_{1}", TypeClass.Int, bgInfo.AnzChannelIntIn, (b, o) => b.ChanneldriverDatablockOffsetPVIntIn = o);
            yield return new Area("V_DINT{0}_{1}", TypeClass.Dint, bgInfo.AnzChannelDIntIn, (b, o) => b.ChanneldriverDatablockOffsetPVDIntIn = o);
            yield return new Area("Q{0}_{1}", TypeClass.Bool, bgInfo.AnzBoolByteOut * 8, (b, o) => b.ChanneldriverDatablockOffsetPVBoolOut = o);
            yield return new Area("U_INT{0}_{1}", TypeClass.Int, bgInfo.AnzChannelIntOut, (b, o) => b.ChanneldriverDatablockOffsetPVIntOut = o);
            yield return new Area("U_DINT{0}_{1}", TypeClass.Dint, bgInfo.AnzChannelDIntOut, (b, o) => b.ChanneldriverDatablockOffsetPVDIntOut = o);
            // The value status channels are numbered on through the bool, int and 32-bit channels of a direction.
            var input = bgInfo.AnzBoolByteIn * 8;
            yield return new Area("QBAD_I_{0}_{1}", TypeClass.Bool, input, (b, o) => b.ChanneldriverDatablockOffsetQBADBoolIn = o);
            yield return new Area("QBAD_I_{0}_{1}", TypeClass.Bool, bgInfo.AnzChannelIntIn, (b, o) => b.ChanneldriverDatablockOffsetQBADIntIn = o, input);
            yield return new Area("QBAD_I_{0}_{1}", TypeClass.Bool, bgInfo.AnzChannelDIntIn, (b, o) => b.ChanneldriverDatablockOffsetQBADDIntIn = o, input + bgInfo.AnzChannelIntIn);
            var output = bgInfo.AnzBoolByteOut * 8;
            yield return new Area("QBAD_O_{0}_{1}", TypeClass.Bool, output, (b, o) => b.ChanneldriverDatablockOffsetQBADBoolOut = o);
            yield return new Area("QBAD_O_{0}_{1}", TypeClass.Bool, bgInfo.AnzChannelIntOut, (b, o) => b.ChanneldriverDatablockOffsetQBADIntOut = o, output);
            yield return new Area("QBAD_O_{0}_{1}", TypeClass.Bool, bgInfo.AnzChannelDIntOut, (b, o) => b.ChanneldriverDatablockOffsetQBADDIntOut = o, output + bgInfo.AnzChannelIntOut);
        }

        private static int GetCodedSizeInBits(TypeClass type)
        {
            if (!F_CompileUnitFactory.GetCompiledDataType(type, out var codedType1, out var codedType2))
            {
                return 0;
            }
            return GetSizeInBits(codedType1) + (codedType2 == TypeClass.Invalid ? 0 : GetSizeInBits(codedType2));
        }

        private static int GetSizeInBits(TypeClass type)
        {
            switch (type)
            {
                case TypeClass.Bool:
                    return 1;
                case TypeClass.Byte:
                case TypeClass.Char:
                    return 8;
                case TypeClass.Dint:
                case TypeClass.Dword:
                case TypeClass.Real:
                    return 32;
                default:
                    return 16;
            }
        }

        private static int AlignToWord(int bits)
        {
            return (bits + 15) / 16 * 16;
        }

        private sealed class Area
        {
            private readonly Action<IFailsafeModuledataInfo, int> m_SetOffset;

            internal Area(string name, TypeClass type, int count, Action<IFailsafeModuledataInfo, int> setOffset, int first = 0)
            {
                Name = name;
                Type = type;
                Count = count;
                m_SetOffset = setOffset;
                First = first;
            }

            internal string Name { get; }
            internal TypeClass Type { get; }
            internal int Count { get; }
            internal int First { get; }

            internal void SetOffset(IFailsafeModuledataInfo bgInfo, int offset)
            {
                m_SetOffset(bgInfo, offset);
            }
        }
    }
}
