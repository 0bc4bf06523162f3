/*
 * Creates, fills and compiles one shared data block for a runtime group. Write builds the block
 * name and two signatures from the group's runtime group ID and DB number, then has the program's
 * block manager create the shared DB in the CPU's safety compiler blocks folder. While the ident
 * manager is registered and bulk mode is active, it adds static interface entries for each used
 * tag whose type maps to a compiled data type. The created block is stored for the Block property,
 * so Block stays null until Write succeeds.
 */
using Siemens.Welrator.Platform.ProjectOrganization;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Common.BlockGeneration.CompileUnit;
using Siemens.Welrator.Safety.Compiler.BlockInterface;
using Siemens.Welrator.Safety.Common.OptionProvider.TraceOption;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// DevSettingService and CompileBlock come from the F_DataBlock base, which also receives the
    /// factories passed to the constructor.
    /// </summary>
    internal class FAlgDB : F_DataBlock
    {
        private readonly IFailsafeRuntimegroup m_Alg;
        /// <summary>
        /// Set by Write; it stays null if the block manager returns no block.
        /// </summary>
        private IFDataBlock m_Block;

        internal FAlgDB(IFailsafeRuntimegroup alg, IClassicCompileFactory compileFactory, IFailsafeDevSetting devSettingService, IFailsafeKnowHowProtection failsafeKnowHowProtection, IFailsafeObjectFactory objectFactory) : base(compileFactory, devSettingService, failsafeKnowHowProtection, objectFactory)
        {
            m_Alg = alg;
        }

        internal IFDataBlock Block
        {
            get { return m_Block; }
        }

        internal bool Write(IFCpu parent)
        {
            var created = false;
            // A freshly constructed NumberFormatInfo formats invariantly, so the ID's digits do
            // not depend on the current culture; for example, ID 3 gives F_EngineRtgDB3_C.
            var nfi = new System.Globalization.NumberFormatInfo();
            var name = "F_EngineRtgDB" + m_Alg.AlgInfo.RuntimegroupID.ToString(nfi) + "_C";
            var version = "Safety11";

            // The X4 format pads to four uppercase hex digits, so AlgDbNr 300 yields FRTC012C.
            var rtcSignature = String.Format("{0}{1:X4}", "FRTC", m_Alg.AlgInfo.AlgDbNr);
            var rtgSignature = String.Format("{0}{1:X4}", "FRTG", m_Alg.AlgInfo.RuntimegroupID);

            // write DB
            var blockManager = m_Alg.ProgramIntern.FailsafeBlockManager;
            var dbCreationInformation = new DbCreationInformation(parent.ProgamBlockFolder.SafetyCompilerBlocksFolder,
                                                                  name,
                                                                  m_Alg.AlgInfo.AlgDbNr, null, rtcSignature, version,
                                                                  rtgSignature);
            m_Block = blockManager.CreateSharedDB(dbCreationInformation);

            // prepare interface
            if (m_Block == null) return created;

            // The registration is disposed before CompileBlock runs.
            using (m_Block.RegisterIdentManager(false))
            {
                if (m_Block.BlockInterface != null)
                {
                    var root = GetMemberView(m_Block);
                    var container = GetSectionContainer(root, Section.Static);
                    // With no interface or no static section, no members are added, but the block
                    // is still compiled and Write returns true.
                    if (container != null)
                    {
                        using (root.UseBulkMode())
                        {
                            foreach (var dbtag in m_Alg.UsedTags.Values)
                            {
                                // A tag that is neither a simple nor a global access keeps Invalid
                                // and is passed that way to GetCompiledDataType.
                                var plcDataType = TypeClass.Invalid;
                                var simpleAccess = dbtag as ISimpleAccess;
                                var member = dbtag as IGlobalAccess;
                                if (simpleAccess != null)
                                {
                                    plcDataType = simpleAccess.Type.TypeClass;
                                }
                                else if (member != null)
                                {
                                    plcDataType = member.Type.TypeClass;
                                }

                                TypeClass xType;
                                TypeClass aType;
                                // A tag whose type is rejected gets no interface entry.
                                if (!F_CompileUnitFactory.GetCompiledDataType(plcDataType, out xType, out aType)) continue;
                                string name1;
                                // With no second type, a single entry with suffix _C is added;
                                // otherwise the xType entry gets _L and an extra aType entry gets
                                // _H.
                                if (aType == TypeClass.Invalid)
                                {
                                    name1 = FInterfaceGenerator.BuildCodedParamName(dbtag, "_C", true);
                                }
                                else
                                {
                                    name1 = FInterfaceGenerator.BuildCodedParamName(dbtag, "_L", true);
                                }
                                Classic.F_Param.AddInterfaceItem(container, name1, xType.ToString(), DevSettingService, null, false, null);

                                if (aType != TypeClass.Invalid)
                                {
                                    name1 = FInterfaceGenerator.BuildCodedParamName(dbtag, "_H", true);
                                    Classic.F_Param.AddInterfaceItem(container, name1, aType.ToString(), DevSettingService, null, false, null);
                                }
                            }
                        }
                    }
                }

            }

            // write block
            CompileBlock(Block, m_Alg.ProgramIntern.MakeArtifactsResetter);

            // This is reached even when the interface could not be filled.
            created = true;
            return created;
        }
    }
}
