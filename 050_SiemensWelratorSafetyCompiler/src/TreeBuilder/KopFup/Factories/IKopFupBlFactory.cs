/*
 * Factory for the KOP/FUP tree builder: it creates networks, plain trees, source block contents,
 * callables and call infos, global access storers and restorers, library block selection
 * strategies and the periphery cover cache. It also exposes the ENO enabled gate set and the
 * development setting, and several of its methods take an ICoverCache or an
 * IBlockReferenceResolver as input.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories {
  internal interface IKopFupBlFactory {
    IFNet CreateFNet(IFRuntimegroup fRuntimegroup, IPlainSourceBlockContent plain, ICompileUnit compileUnit, ICoverCache coverCache, IFailsafeIdentManager failsafeIdentManager, int networkDisplayNumber);
    /// <summary>
    /// Unlike CreateFNet, this method takes plain global accesses but no compile unit, cover cache
    /// or ident manager.
    /// </summary>
    IFNet CreateKhpFNet(IFRuntimegroup fRuntimegroup, IPlainSourceBlockContent plain, int networkDisplayNumber, IPlainGlobalAccesses plainGlobalAccesses);
    ITreeBuilder CreateKopFupTreeBuilder();
    IUsedFModulesResolver CreateUsedFModuleResolver(ICoverCache coverCache);
    IPlainCallInfo CreatePlainCallInfo(ICalledInstanceInfo calledInstanceInfo);
    IPlainCallInfo CreatePlainCallInfo(IFInstanceDataBlock instanceDataBlock);
    IPlainSourceBlockContentsEditable CreatePlainSourceBlockCodeContents();
    IPlainTree CreateKopFupPlainTree(IFRuntimegroup runtimegroup, ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver);
    /// <summary>
    /// Takes an editable callables root of the kind that CreatePlainCallablesRoot returns, which
    /// offers AddCall and AddAccess.
    /// </summary>
    IPlainSourceBlockContent CreateKopFupContent(IFRuntimegroup fRuntimegroup, IFPlainSourceBlock codeBlock, ICoverCache coverCache, IPlainCallablesEdit plainCallablesEditRoot, IBlockReferenceResolver blockReferenceResolver);
    ILibBlockSelectionStrategy GetLibBlockSelectionStrategy(IFInstructionReference instructionReference);
    IEnumerable<ILibBlockSelectionStrategy> CreateLibBlockSelectionStrategies();
    /// <summary>
    /// The visitor is typed with IPlainGlobalAccessesVisitorData and bool; the next method creates
    /// such data for a code block and a cover cache.
    /// </summary>
    IFNodeVisitor<IPlainGlobalAccessesVisitorData, bool> CreatePlainGlobalDataVisitor();
    IPlainGlobalAccessesVisitorData CreatePlainGlobalAccessesVisitorData(IFCodeBlock fBlock, ICoverCache coverCache);
    IGlobalDataRestorer CreateGlobalDataRestorer(ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver);
    IGlobalDataStorer CreateGlobalDataStorer();

    /// <summary>
    /// The three restorers differ in stored item type and in inputs: the block restorer needs none,
    /// the memory restorer the CPU, and the periphery restorer the CPU and the cover cache.
    /// </summary>
    IGlobalAccessRestorer<IBlockAccessStorage> CreateBlockAccessRestorer();

    IGlobalAccessRestorer<IMemoryAccessStorage> CreateMemoryAccessRestorer(IFCpu cpu);

    IGlobalAccessRestorer<IPeripheryAccessStorage> CreatePeripheryAccessRestorer(IFCpu cpu, ICoverCache coverCache);

    /// <summary>
    /// Bound to one code block and a block reference resolver; IGlobalAccessRestorer.Restore takes
    /// the result as its last argument.
    /// </summary>
    IDataMemberStorageResolver CreateDataMemberStorageResolver(IBlockReferenceResolver blockReferenceResolver, IFCodeBlock fBlock);

    /// <summary>
    /// These three overloads, for an FC, an instance DB or a multi-instance data member, match the
    /// first three AddCall overloads of IPlainCallablesEdit.
    /// </summary>
    IPlainCallableEdit CreatePlainCallable(IFFunction fc);

    IPlainCallableEdit CreatePlainCallable(IFInstanceDataBlock idb);

    IPlainCallableEdit CreatePlainCallable(IFDataMember multiInstance);

    IPlainCallablesEdit CreatePlainCallablesRoot(IPlainTree kopFupPlainTree);

    IOptionalParameterDetector CreateOptionalParameterDetector(IFNode fNode);

    /// <summary>
    /// Gets the periphery cache from the current cpu in the fCpu object
    /// </summary>
    ICoverCache CreatePeripheryCache(IFCpu fCpu);

    HashSet<GateDataTypeData> EnoEnabledGates { get; }
    IFailsafeDevSetting DevSetting { get; }
    IUsedFCommunicationResolver CreateUsedFCommunicationResolver();
  }
}
