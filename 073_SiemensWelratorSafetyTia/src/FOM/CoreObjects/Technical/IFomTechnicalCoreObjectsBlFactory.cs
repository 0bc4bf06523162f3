/*
 * Declares the central factory for the technical core objects of the failsafe model. It exposes
 * three shared helpers and creates wrappers, models, logic objects, interfaces, references,
 * storages and facades for CPUs, programs, blocks, modules, runtime groups and devices. Most
 * create methods take the core object, block or model they build around. Many parameters are
 * marked NotNull, so callers must not pass null there. Members named Get or TryGet return objects
 * without the Create prefix.
 */
using Siemens.Automation.CommonServices.Io.Serialization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Core.Aspects;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Ast;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Tia.FOM.Aml;
using Siemens.Welrator.Safety.Tia.FOM.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Basic;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Basic.Device;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Basic.Folders;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Basic.Idents;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.GlobalConstants.BL.GlobalConstants;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.GlobalConstants.BL.GlobalConstants.PublicApi.DataTransfer;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.SafetyDiversity;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.FIoStructure;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.FIoStructure.Constants;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.ResultMessage;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Storage.Access;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Storage.KnowHowProtection;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Logics;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Logics.Decorator;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Queries;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Security;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Security.BlockProtection;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Security.Components.PasswordReadWrite;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Security.Components.PasswordReadWrite.PasswordCore;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame.Stress;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM.Check.HardwareCheck;
using Siemens.Welrator.Safety.Interface.FOM.Device;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.FIoStructure.Versions.DataHolderLogic;
using Siemens.Welrator.Safety.Tia.FOM.Lang;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.GlobalConstants.BL.GlobalConstants.Queries;
using Siemens.Welrator.PlcLanguages.Public.I18N;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.RuntimeGroups;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.TypeInformation;
using Siemens.Welrator.Safety.Interface.DiagnosticsBuffer;
using Siemens.Welrator.Safety.Interface.NamedValueTypes;
using Siemens.Welrator.Safety.Interface.FOM.DeviceData.Events;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Locator;
using Siemens.Welrator.Hwcn;
using Siemens.Automation.ObjectFrame.Meta.Standard;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Safety.Interface.DataContracts.Events;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.Hardware;
using Siemens.Welrator.Safety.Tia.FOM.Q2R;
using Siemens.Welrator.Safety.Tia.FOM.ExcludableFeatures;
using Siemens.Welrator.SystemDiagnosis;
using Siemens.Welrator.Safety.Interface.FOM.IntegratedTypes;
using NotNull = global::JetBrains.Annotations.NotNullAttribute;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical
{
    internal interface IFomTechnicalCoreObjectsBlFactory
    {
        /// <summary>
        /// These three members are get-only properties, unlike the Create methods below that take
        /// the object they build around.
        /// </summary>
        IFolderBuilderHelper FolderBuilderHelper { get; }
        IInterfaceCommonFactory InterfaceCommonFactory { get; }
        IBlCommonFactory BlCommonFactory { get; }

        /// <summary>
        /// Takes a programmable device core object rather than a CPU core.
        /// </summary>
        ISwUnitFacade CreateSwUnitFacade([NotNull] ICoreObject programmableDevice);

        /// <summary>
        /// Type information and CPU information are separate results built from the same cpuCore.
        /// </summary>
        ITypeInformation CreateCpuTypeInformation([NotNull] ICoreObject cpuCore);

        ICpuInformation CreateCpuInformation([NotNull] ICoreObject cpuCore);

        /// <summary>
        /// Both wrappers take a core object; this one yields IHasUnspecificCpu, the next yields
        /// IHasFcpu.
        /// </summary>
        IHasUnspecificCpu CreateCpuWrapper([NotNull] ICoreObject coreObject);

        IHasFcpu CreateFCpuWrapper([NotNull] ICoreObject coreObject);

        /// <summary>
        /// Takes the concrete FCpu class rather than IFCpu, so only that implementation can be
        /// passed.
        /// </summary>
        IEnumerable<IFCommunication> CreateFCommunications([NotNull] FCpu fCpu);

        /// <summary>
        /// Needs both the CPU model and the CPU, and both are NotNull.
        /// </summary>
        IFProgram CreateFailsafeProgram([NotNull] IFCpuModel fCpuModel, [NotNull] IFCpu fCpu);

        /// <summary>
        /// This method and the next build two views of one IUdt: a type interface and a compile
        /// interface.
        /// </summary>
        ITypeInterface CreateTypeInterface([NotNull] IUdt udt);
        
        IUdtCompileInterface CreateUdtCompileInterface([NotNull] IUdt udt);

        /// <summary>
        /// Takes IOfflineBlockBase, as do CreateFailsafeIdentManager and CreateCompileInterface.
        /// </summary>
        IBlockInterface CreateBlockInterface([NotNull] IOfflineBlockBase iecplBlock);

        /// <summary>
        /// Section is written fully qualified so that the DOLExternal type is used. Only section is
        /// NotNull; parent carries no annotation.
        /// </summary>
        IInterfaceSection CreateInterfaceSection([NotNull] Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section, IBlockRootMemberProvider parent);

        IFDataMember CreateFDataMember(IMember member);

        IFDataMember CreateFDataMember(IMember member, IInterface @interface);

        IFailsafeIdentManager CreateFailsafeIdentManager([NotNull] IOfflineBlockBase failsafeBlock);

        /// <summary>
        /// Takes IBlock, whereas the ident manager above takes IOfflineBlockBase.
        /// </summary>
        IBlockTimeStamps CreateBlockTimeStamps(IBlock failsafeIecplBlock);

        IFCompileUnit CreateCompileUnit(ICompileUnit compileUnit);

        /// <summary>
        /// Overloads build a reference from an ident alone or from a block plus ident; only this
        /// one marks ident NotNull.
        /// </summary>
        IFBlockReference CreateBlockReference([NotNull] IIdentWrapper ident);

        IFBlockReference CreateBlockReference(IFBlock block, IIdentWrapper ident);

        /// <summary>
        /// Binds a dispatcher to the given block. The dispatcher's GetInvalidBlockReferences has no
        /// block parameter, so the block it works on comes from here.
        /// </summary>
        IBlockReferenceDispatcher CreateBlockReferenceDispatcher(IFBlock fBlock);

        /// <summary>
        /// Receives references twice, as a collection and keyed by int id, together with the
        /// reference type they belong to.
        /// </summary>
        IFBlockReferences CreateBlockReferences(ICollection<IFBlockReference> blockReferences, IDictionary<int, IFBlockReference> refIdsToBlockReferences,
            BlockReferenceType blockReferenceType);

        /// <summary>
        /// This method and the next three each wrap an IFModuleModel, so passing the same model
        /// yields several views over one module.
        /// </summary>
        IFHwcnModule CreateFHwcnModule([NotNull] IFModuleModel moduleMode);

        IFModuleModelUpdate CreateModuleModelUpdate([NotNull] IFModuleModel moduleModel);

        IFModuleDataStructureExtension CreateModuleDataStructure([NotNull] IFModuleModel moduleModel);

        IFModuleInformation CreateModuleInformation([NotNull] IFModuleModel fModuleModel);

        IBlockCrc CreateBlockCrc(IFBlock block);

        /// <summary>
        /// Takes IBlock and returns the read-write flag declared by IBlockUsedInFProgram.
        /// </summary>
        IBlockUsedInFProgram CreateBlockUsedInFProgram([NotNull] IBlock iecplBlock);

        /// <summary>
        /// Address and CRC logic need only the IFModule, while signature logic also needs its
        /// IFModuleModel.
        /// </summary>
        IFModuleAddressLogic CreateFModuleAddressLogic([NotNull] IFModule fModule);

        IFModuleSignatureLogic CreateFModuleSignatureLogic([NotNull] IFModule fModule, [NotNull] IFModuleModel moduleMode);

        IFModuleCrcLogic CreateFModuleCrcLogic([NotNull] IFModule fModule);

        /// <summary>
        /// An IFCpuModel comes either from a CPU core object or, via CreateFSdCardModel, from a
        /// program folder.
        /// </summary>
        IFCpuModel CreateFCpuModel([NotNull] ICoreObject cpuCore);
        IFCpuModel CreateFSdCardModel([NotNull] IFolder programFolder);

        /// <summary>
        /// Control blocks take the concrete FProgram class in addition to the CPU model.
        /// </summary>
        IFProgramControlBlocks CreateFProgramControlBlocks([NotNull] IFCpuModel fCpuModel, [NotNull] FProgram fProgram);

        IFProgramFrameLogicBlocks CreateFProgramFrameLogicBlocks([NotNull] IFCpuModel fCpuModel);

        /// <summary>
        /// This method and the next two build the runtime group block sets, each from one
        /// IFRuntimegroup.
        /// </summary>
        IFRuntimegroupMainBlocks CreateRuntimegroupMainBlocks([NotNull] IFRuntimegroup runtimegroup);

        IFRuntimegroupControlBlocks CreateRuntimegroupControlBlocks([NotNull] IFRuntimegroup fRuntimegroup);

        IFRuntimegroupFrameLogicBlocks CreateRuntimegroupFrameLogicBlocks([NotNull] IFRuntimegroup fRuntimegroup);

        /// <summary>
        /// Reader and writer take the same CPU and CPU model pair, matching the two password
        /// members of IFProgramData.
        /// </summary>
        IPasswordReader CreatePasswordReader([NotNull] IFCpu cpu, [NotNull] IFCpuModel cpuModel);

        IPasswordWriter CreatePasswordWriter([NotNull] IFCpu cpu, [NotNull] IFCpuModel cpuModel);

        IFProgramBlockRanges CreateProgramBlockRanges([NotNull] ICoreObject coreObject, [NotNull] IFCpu cpu);

        /// <summary>
        /// Uses the Get prefix and takes no arguments, unlike the create methods.
        /// </summary>
        IBlockQueries GetBlockQueries();
        
        IDataBlockUdtResolver CreateDataBlockUdtResolver();

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring might be more risky than it's worth")]
        ICompileInterface CreateCompileInterface([NotNull] IOfflineBlockBase block);

        /// <summary>
        /// Data view and structural view are both built from a core object and a ViewElements
        /// selection.
        /// </summary>
        IMemberDataView CreateMemberDataView([NotNull] ICoreObject coreObject, ViewElements elements);

        IMemberStructuralView CreateStructuralView([NotNull] ICoreObject coreObject, ViewElements elements);

        /// <summary>
        /// Both device methods return IFDeviceDataBase; the head device item variant is given a
        /// failsafe core object.
        /// </summary>
        IFDeviceDataBase CreateDevice([NotNull] ICoreObject coreObject);

        IFDeviceDataBase CreateHeadDeviceItemData([NotNull] ICoreObject failsafeCoreObject);

        IKnowHowProtectionStorage CreateKnowHowProtectionStorage([NotNull] IFBlock fBlock);

        /// <summary>
        /// There are three ways to reach an FBlock info object. This Try variant reports success
        /// through its bool. GetOrCreateFBlockInfo returns the object directly, and
        /// TryGetFBlockInfo uses the Try form with the name Get.
        /// </summary>
        bool TryGetOrCreateFBlockInfo([NotNull] ICoreObject block, out ICoreObject failsafeBlockInfo);

        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters",
            MessageId = "System.Exception.#ctor(System.String)", Justification = "Won't fix anytime soon")]
        ICoreObject GetOrCreateFBlockInfo([NotNull] ICoreObject block);

        bool TryGetFBlockInfo([NotNull] ICoreObject block, out ICoreObject blockInfo);

        ITypeLibraryConnection CreateTypeLibraryConnection([NotNull] IFObject instanceObject);

        IIecplTargetPublicFacade CreateIecplTargetPublicFacade();
        
        /// <summary>
        /// Only block is NotNull; coreObject may be omitted by annotation, and isPlusBlock is an
        /// explicit switch.
        /// </summary>
        IFBlockLoadableBinary CreateFBlockLoadableBinary([NotNull] IBlock block, ICoreObject coreObject, bool isPlusBlock);

        /// <summary>
        /// IOBEventBase is written fully qualified to the Blocks.DOLExternal namespace, since that
        /// namespace is not imported here.
        /// </summary>
        IFEventData CreateFEventData(ICoreObject coreObj, Siemens.Welrator.Lang.Blocks.DOLExternal.IOBEventBase eventBase);
        
        /// <summary>
        /// Builds an IDataMembersFinder from a CPU core; its TryFindDataMember then looks members
        /// up by path.
        /// </summary>
        IDataMembersFinder CreateDataMembersFinder(ICoreObject cpuCore);
    }
}
