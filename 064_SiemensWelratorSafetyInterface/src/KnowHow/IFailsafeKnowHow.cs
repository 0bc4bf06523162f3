/*
 * Declares failsafe know-how queries: which data types and tree operations may be used, how a
 * block is classified as a failsafe type or subtype, its compare relevance and function text,
 * interface type suppliers, failsafe address creation, system component versions and work-memory
 * reducing factors. Several queries come as overloads taking a core object, an offline block, or a
 * block together with the program or block table and the runtime groups that place it in context.
 * It derives from IServiceProvider, so further services can be requested through it.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.U400;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs.Library;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IFailsafeKnowHow : IServiceProvider
    {
        bool CanUseDataType(TypeClass dataType);
        FailsafeBlockType GetS7FBlkType(ICoreObject coreBlock);
        FailsafeBlockType GetS7FBlkType(IOfflineBlockBase coreBlock);
        FailsafeBlockType GetS7FBlkType(IBlock blk, 
                                        IFailsafeProgram program,
                                        IEnumerable<IFRuntimegroup> runtimeGroups);
        FailsafeBlockType GetS7FBlkType(IOfflineBlockBase blk,
                                        IFailsafeProgram program,
                                        IEnumerable<IFRuntimegroup> runtimeGroups);
        FailsafeBlockType GetS7FBlkType(IBlock blk,
                                        IFailsafeBlockTable table,
                                        IEnumerable<IFRuntimegroup> runtimeGroups);
        MultiLanguageString GetFBlkFunction(IBlock blk,
                                            IFailsafeBlockTable table,
                                            IEnumerable<IFRuntimegroup> runtimeGroups);
        bool CanUseTreeOp(GateType commandID);
        bool HasEnEno(GateType treeID);
        FailsafeCompareRelevance GetCompareRelevance(IBlock block);

        IInterfaceTypeSupplier GetBlockItfTypeSupplier(ICoreObject fBlock);
        IInterfaceTypeSupplier GetBlockItfTypeSupplier(IOfflineBlockBase fBlock);
        string MapLibNameToHwcnName(string libName);

        bool IsFailsafeProgLanguage(Lang.BlockHandling.DOLExternal.ProgrammingLanguage lang);
        FailsafeBlockSubtype GetS7FSubBlockType(IOfflineBlockBase block,
                                                IFailsafeProgram prog); 

        /// <summary>
        /// Byte and bit address give the location within the operand range; the block core object
        /// is optional and defaults to null.
        /// </summary>
        IFailsafeAddress CreateFailsafeAddress(OperandRange range, int byteAddress, int bitAddress, ICoreObject blockCore = null);
        /// <summary>
        /// This overload locates the address by driver address type instead of byte and bit, and
        /// the block core object is required.
        /// </summary>
        IFailsafeAddress CreateFailsafeAddress(OperandRange range, FCompDriverAddrType driverAddrType, ICoreObject blockCore);

        IFailsafeSystemComponentsInfo GetSystemComponentsInfo(IUnspecificCpu fCpu);

        Dictionary<string, float> GetWorkMemoryReducingFactors();
    }
}
