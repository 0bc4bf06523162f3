/*
 * Builds the failsafe model's wrapper, logic and query objects on request, each from its arguments
 * plus services fetched through Resolve. RegisterServices maps service interfaces to string keys
 * or to implementation types, and the Create methods then obtain those services when they run.
 * Many created objects receive this factory itself, so they can ask it for further objects.
 * Several methods choose between two or more implementations from a flag on their input: plus
 * versus classic CPU or block, presence of a failsafe info core, or the kind of ident. The folder
 * builder helper, the syntax check and the block interface factory are cached in fields after
 * first use; everything else is resolved or created anew per call, and Dispose releases only the
 * cached syntax check.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.CompileInterface;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical
{
	/// <summary>Business logic factory for the technical core objects.</summary>
	/// <remarks>
	/// Due to convenience, the creation of pseudo framework objects, that do not
	/// belong to the technical core objects is possible to.
	/// </remarks>
	internal class FomTechnicalCoreObjectsBlFactory :
		AbstractFactory, IFomTechnicalCoreObjectsBlFactory, IDisposable
	{
        #region Constructors

        /// <summary>Default constructor.</summary>
        /// <param name="serviceContainer">
        /// See <see cref="IServiceContainer"/>.
        /// </param>
        public FomTechnicalCoreObjectsBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        #endregion

        #region AbstractFactory Implementation

        /// <summary>Register all services.</summary>
        /// <see cref="AbstractFactory.RegisterServices"/>
        protected override void RegisterServices()
        {
            // Each Register call pairs a service interface with a key, either a Dlcs constant or a
            // literal name string; the Create methods below obtain these services through Resolve,
            // for example the syntax check, the hardware info used by module and device objects,
            // and the classifier used by CPU information and runtimegroup main blocks.
            Register<Interface.SyntaxCheck.IFailsafeSyntaxCheck>(Dlcs.FailsafeSyntaxCheck);
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>(Dlcs.GlobalHwcnInfoService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IPasswordManager>(Dlcs.PasswordManager);
            // This service is registered under a literal string key instead of a Dlcs constant;
            // failsafe instruction references and the block reference dispatcher resolve it.
            Register<VELVOTROLibraryService>("BlockLogic.PLCLibraryService");
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            // This and the next registration give an interface together with its implementation
            // type rather than a key name.
            Register<Siemens.Welrator.Safety.Interface.Common.IBlCommonFactory,
                Siemens.Welrator.Safety.Interface.Common.BlCommonFactory>();
            Register<Siemens.Welrator.Safety.Tia.Common.IGlobalCommonFactory,
                Siemens.Welrator.Safety.Tia.Common.GlobalCommonFactory>();
            Register<IIecplTargetPublicFacade>(Dlcs.IecplUtilities);
            // The link navigator is registered by its full type name as a string;
            // CreateConnectionResolvers resolves it once for each connection resolver it builds.
            Register<Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.ILinkNavigator>(
                "Siemens.Simatic.HwConfiguration.Basics.LinkNavigator.LinkNavigator");
        }

        #endregion

        #region IFomTechnicalCoreObjectsBlFactory Implementation

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(Siemens.Automation.ObjectFrame.ICoreObject)"/>.
        /// </summary>
        public ISwUnitFacade CreateSwUnitFacade(ICoreObject programmableDevice)
        {
            // Passes this factory to the facade so it can create further technical objects; the
            // IIecplTargetPublicFacade service is resolved at the moment of the call.
            return new SwUnitFacade(programmableDevice, FailsafeObjectFactory, this, Resolve<IIecplTargetPublicFacade>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateCpuWrapper(Siemens.Automation.ObjectFrame.ICoreObject)"/>.
        /// </summary>
        public IHasUnspecificCpu CreateCpuWrapper(ICoreObject coreObject)
        {
            // Every call returns a new wrapper around the given core object; nothing is cached.
            return new CpuWrapper(coreObject, Resolve<Interface.FOM.IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFCpuWrapper(Siemens.Automation.ObjectFrame.ICoreObject)"/>.
        /// </summary>
        public IHasFcpu CreateFCpuWrapper(ICoreObject coreObject)
        {
            // The failsafe wrapper is built on top of a fresh plain CPU wrapper from
            // CreateCpuWrapper, so both layers refer to the same core object.
            return new FCpuWrapper(CreateCpuWrapper(coreObject));
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFCommunications(Siemens.Simatic.Safety.Tia.FOM.CoreObjects.Technical.Cores.FCpu)"/>.
        /// </summary>
        public IEnumerable<IFCommunication> CreateFCommunications(FCpu fCpu)
        {
            // The returned sequence is an FCommunications instance built from the CPU; how and
            // when it enumerates is decided by that type.
            return new FCommunications(fCpu, Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFailsafeProgram(Simatic.Safety.Interface.FOM.IFCpuModel, Simatic.Safety.Interface.FOM.IFCpu)"/>.
        /// </summary>
        public IFProgram CreateFailsafeProgram(IFCpuModel fCpuModel, IFCpu fCpu)
        {
            // Collects every dependency FProgram needs into one data object: the CPU and its
            // model, this factory, a compilation info model built from the same CPU model, the
            // CPU's encapsulated core object taken at this moment, and fresh block and UDT query
            // objects for this program only.
            FailsafeProgramData data = new FailsafeProgramData
            {
                Fcpu = fCpu,
                FCpuModel = fCpuModel,
                FailsafeObjectFactory = Resolve<IFailsafeObjectFactory>(),
                TechnicalCoreObjectsBlFactory = this,
                CompilationInfoModel = new FailsafeCompilationInfoModel(fCpuModel),
                CpuCore = fCpu.ExtractEncapsulatedCoreObject(),
                BlockQueries = GetBlockQueries(),
                UdtQueries = GetUdtQueries(),
                ReleaseManagementService = Resolve<IFailsafeReleaseManagementService>(),
            };
            return new FProgram(data);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.FolderBuilderHelper"/>.
        /// </summary>
        public IFolderBuilderHelper FolderBuilderHelper
        {
            // Created on first access and reused for this factory's lifetime; unlike the
            // neighbouring properties it is constructed directly and not resolved from the
            // container.
            get { return (m_FolderBuilderHelper ?? (m_FolderBuilderHelper =  new FolderBuilderHelper())); }
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.InterfaceCommonFactory"/>.
        /// </summary>
        public IInterfaceCommonFactory InterfaceCommonFactory
        {
            // Resolved again on every access; the result is not cached in a field.
            get { return (Resolve<IInterfaceCommonFactory>()); }
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.BlCommonFactory"/>.
        /// </summary>
        public Interface.Common.IBlCommonFactory BlCommonFactory
        {
            // Resolved on each access from the registration of IBlCommonFactory to BlCommonFactory
            // made in RegisterServices.
            get { return (Resolve<Interface.Common.IBlCommonFactory>()); }
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateTypeInterface(Siemens.Simatic.Safety.Interface.FOM.IUdt)"/>.
        /// </summary>
        public ITypeInterface CreateTypeInterface(IUdt udt)
        {
            // The UDT interface receives this factory so it can create its sections and members
            // through the methods below.
            return new UdtInterface(udt, this);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockInterface(Siemens.Simatic.Safety.Interface.FOM.IOfflineBlockBase)"/>.
        /// </summary>
        public IBlockInterface CreateBlockInterface(IOfflineBlockBase block)
        {
            return new BlockInterface(block, this);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateInterfaceSection(Siemens.Simatic.Lang.BlockInterface.DOLExternal.Section, Additionals.IBlockRootMemberProvider)"/>.
        /// </summary>
        public IInterfaceSection CreateInterfaceSection(
            Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section, IBlockRootMemberProvider parent)
        {
            // Each new section gets its own text resolver from
            // CreateMultiLanguageBlockTextResolver, so two sections never share one resolver
            // instance from this method.
            return new InterfaceSection(section, parent, this, CreateMultiLanguageBlockTextResolver());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateMultiLanguageBlockTextResolver()"/>.
        /// </summary>
        public IMultiLanguageBlockTextResolver CreateMultiLanguageBlockTextResolver()
        {
            // Delegates to the interface common factory, resolved anew for this call.
            return (Resolve<IInterfaceCommonFactory>().CreateMultiLanguageBlockTextResolver());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFDataMember(IMember)"/>
        /// </summary>
        public IFDataMember CreateFDataMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
        {
            // Both CreateFDataMember overloads go through the cached BlockInterfaceFactory and
            // SyntaxCheck properties, so the first call of either one resolves and stores those
            // two services.
            return BlockInterfaceFactory.CreateFDataMember(member, SyntaxCheck);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFDataMember(IMember, IInterface)"/>
        /// </summary>
        public IFDataMember CreateFDataMember(
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, IInterface @interface)
        {
            // Same as the overload above, but passes the owning interface along so the member is
            // created in its context.
            return BlockInterfaceFactory.CreateFDataMember(member, @interface, SyntaxCheck);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateCpuTypeInformation(ICoreObject)"/>
        /// </summary>
        public ITypeInformation CreateCpuTypeInformation(ICoreObject cpuCore)
        {
            // Unlike CreateCpuInformation below, this delegates to the global common factory's
            // CreateCpuInformation and returns only the type information it produces.
            return Resolve<Tia.Common.IGlobalCommonFactory>().CreateCpuInformation(cpuCore);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateCpuInformation(ICoreObject)"/>
        /// </summary>
        public ICpuInformation CreateCpuInformation(ICoreObject cpuCore)
        {
            // Builds the CPU information directly, with a new block range extractor per call, the
            // resolved hardware info and classifier, and this factory for further object creation.
            return new CpuInformation(
                cpuCore,
                Resolve<HwConfiguration.FHwcn.Safety.IHwcnInfo>(),
                new BlockRangeExtractor(),
                Resolve<IClassifier>(),
                this);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFailsafeIdentManager(IOfflineBlockBase)"/>
        /// </summary>
        public IFailsafeIdentManager CreateFailsafeIdentManager(IOfflineBlockBase failsafeBlock)
        {
            // The ident manager receives the block plus the common factory resolved through its
            // IBlCommonFactory registration.
            return new FailsafeIdentManager(failsafeBlock, Resolve<IBlCommonFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockTimeStamps(IBlock)"/>
        /// </summary>
        public IBlockTimeStamps CreateBlockTimeStamps(IBlock failsafeIecplBlock)
        {
            return new BlockTimeStamps(failsafeIecplBlock);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateCompileUnit(ICompileUnit)"/>
        /// </summary>
        public IFCompileUnit CreateCompileUnit(ICompileUnit compileUnit)
        {
            // The core object is read from compileUnit itself and passed separately, so
            // compileUnit must not be null.
            return new FCompileUnit(compileUnit, compileUnit.CoreObject, Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockReference(Interface.Common.Idents.IIdentWrapper)"/>
        /// </summary>
        public IFBlockReference CreateBlockReference(IIdentWrapper ident)
        {
	        // The order of the checks decides the result. A standard code or data block returns
	        // from the first branch, so the code block and data block branches below are reached
	        // only by failsafe idents. Example: a failsafe FB ident fails the first test because
	        // isFailsafeIdent is true, then matches IdentIsACodeBlock and yields an
	        // FCodeBlockReference; a standard DB ident yields a StandardBlockReference.
	        var identBase = ident.IecplIdent;
            // The failsafe flag is read once and used both by the block test and by the
            // instruction branch.
            bool isFailsafeIdent = identBase.FailSafe;

            // Standard blocks get a reference that can resolve their data block UDT through a new
            // resolver.
            if (IdentIsABlock(ident) && !isFailsafeIdent)
            {
				return new StandardBlockReference(ident, CreateDataBlockUdtResolver(), Resolve<IFailsafeObjectFactory>());
            }
            // Only failsafe FB or FC idents arrive here, since standard blocks already returned
            // above.
            if (IdentIsACodeBlock(ident))
            {
				return new FCodeBlockReference(ident, FailsafeObjectFactory);
            }
            // Only failsafe DB idents arrive here, for the same reason.
            if (IdentIsADataBlock(ident))
            {
				return new FDataBlockReference(ident, FailsafeObjectFactory);
            }
            // Instructions are split on the failsafe flag: failsafe ones also receive the library
            // service and the IIecplTargetPublicFacade service, standard ones only the object
            // factory.
            if (identBase is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction)
            {
	            if (isFailsafeIdent)
	            {
		            return new FInstructionReference(
			            ident, FailsafeObjectFactory, Resolve<VELVOTROLibraryService>(), Resolve<IIecplTargetPublicFacade>());
	            }
	            return new StandardInstructionReference(ident, FailsafeObjectFactory);
            }

			// The as-cast yields null for every other ident kind, so the next branch is entered
			// only for global accesses.
			var globalAccess = identBase as global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
            if (globalAccess != null)
            {
	            // A global access whose member resolves becomes a symbolic reference with a data
	            // member wrapped through CreateFDataMember; when GetMember returns null the access
	            // is treated as absolute.
	            var iecplMember = globalAccess.GetMember();
	            if (iecplMember != null)
	            {
		            return new GlobalAccessReference(ident, CreateFDataMember(iecplMember), CreateDataBlockUdtResolver());
	            }
                return new GlobalAbsoluteAccessReference(ident);
            }
            if (identBase is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
            {
                // The wrapper is cast directly, so a simple-access ident whose wrapper does not
                // implement ISimpleAccessWrapper throws InvalidCastException here.
                return new TagAccessReference((ISimpleAccessWrapper)ident, FailsafeObjectFactory);
            }
            if (identBase is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IMultInstAccess)
            {
	            return new FMultiInstanceBlockReference(ident, FailsafeObjectFactory);
            }
            // Any ident kind not matched above ends here; the message names the wrapper's runtime
            // type, not the inner ident's type.
            throw new InvalidOperationException("Unsupported ident type: " + ident.GetType().FullName);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockReference(Interface.FOM.IFBlock, Interface.Common.Idents.IIdentWrapper)"/>
        /// </summary>
        public IFBlockReference CreateBlockReference(IFBlock block, IIdentWrapper ident)
        {
            // This overload skips the ident dispatch completely and always builds a library block
            // reference from the given block and ident.
            return new FLibBlockReference(block, ident);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockReferenceDispatcher(Interface.FOM.IFBlock)"/>
        /// </summary>
        public IBlockReferenceDispatcher CreateBlockReferenceDispatcher(IFBlock fBlock)
        {
            // The dispatcher receives this factory, so it can call CreateBlockReference for each
            // ident it handles.
            return new BlockReferenceDispatcher(
                this, fBlock, FailsafeObjectFactory, Resolve<VELVOTROLibraryService>(), Resolve<IBlCommonFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockReferences(ICollection{IFBlockReference}, IDictionary{int, IFBlockReference}, BlockReferenceType)"/>
        /// </summary>
        public IFBlockReferences CreateBlockReferences(
            ICollection<IFBlockReference> blockReferences, IDictionary<int,
            IFBlockReference> refIdsToBlockReferences, BlockReferenceType blockReferenceType)
        {
            // The given collection and id map are handed over as they are; this method copies or
            // checks nothing.
            return new FBlockReferences(blockReferences, refIdsToBlockReferences, blockReferenceType);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFHwcnModule(IFModuleModel)"/>
        /// </summary>
        public IFHwcnModule CreateFHwcnModule(IFModuleModel moduleMode)
        {
            // The module receives the resolved hardware info and the dispatching development
            // setting service together with the model.
            return new FHwcnModule(
				Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>(), moduleMode, Resolve<IFailsafeDevSetting>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateModuleModelUpdate(IFModuleModel)"/>
        /// </summary>
        public IFModuleModelUpdate CreateModuleModelUpdate(IFModuleModel moduleModel)
        {
	        // Each update object gets its own new hardware module, built by CreateFHwcnModule for
	        // the same model.
	        return new FModuleModelUpdate(moduleModel, CreateFHwcnModule(moduleModel));
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateModuleDataStructure(IFModuleModel)"/>
        /// </summary>
        public IFModuleDataStructureExtension CreateModuleDataStructure(IFModuleModel moduleModel)
        {
	        return new FModuleDataStructure(moduleModel);
        }

		/// <summary>
		/// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateModuleInformation(IFModuleModel)"/>
		/// </summary>
		public IFModuleInformation CreateModuleInformation(IFModuleModel fModuleModel)
        {
            return new FModuleInformation(fModuleModel);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFModuleAddressLogic(IFModule)"/>
        /// </summary>
        public IFModuleAddressLogic CreateFModuleAddressLogic(IFModule fModule)
        {
            return new FModuleAddressLogic(fModule);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFModuleSignatureLogic(IFModule, IFModuleModel)"/>
        /// </summary>
        public IFModuleSignatureLogic CreateFModuleSignatureLogic(IFModule fModule, IFModuleModel moduleModel)
        {
            return new FModuleSignatureLogic(fModule, moduleModel);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFModuleCrcLogic(IFModule)"/>
        /// </summary>
        public IFModuleCrcLogic CreateFModuleCrcLogic(IFModule fModule)
        {
            return new FModuleCrcLogic(fModule);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFCpuModel(ICoreObject)"/>
        /// </summary>
        public IFCpuModel CreateFCpuModel(ICoreObject cpuCpre)
        {
            // Each call wraps the given core object in a new CPU model; no lookup or cache is
            // involved.
            return new FCpuModel(cpuCpre);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFSdCardModel(Interface.FOM.IFolder)"/>
        /// </summary>
        public IFCpuModel CreateFSdCardModel(IFolder programFolder)
        {
            // A null folder yields null instead of throwing; otherwise the memory card model wraps
            // the folder's encapsulated core object and is returned typed as a CPU model.
            if (programFolder == null) return null;
            return new FMemoryCardModel(programFolder.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFProgramControlBlocks(IFCpuModel, FProgram)"/>
        /// </summary>
        public IFProgramControlBlocks CreateFProgramControlBlocks(IFCpuModel fCpuModel, FProgram fProgram)
        {
            // Both arguments are checked up front, although fProgram is used only when the CPU
            // model has no failsafe info core.
            if (fCpuModel == null) throw new ArgumentNullException("fCpuModel");
            if (fProgram == null) throw new ArgumentNullException("fProgram");

            // When the CPU model has a failsafe info core, control blocks are read through it with
            // a new control model linker; otherwise they are taken from the failsafe program.
            if (fCpuModel.HasFailsafeInfoCore)
            {
                return new FProgramControlBlocksOverFInfo(fCpuModel, CreateControlModelLinker());
            }
            return new FProgramControlBlocksOverFProgram(fProgram);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFProgramFrameLogicBlocks(IFCpuModel)"/>
        /// </summary>
        public IFProgramFrameLogicBlocks CreateFProgramFrameLogicBlocks(IFCpuModel fCpuModel)
        {
            // Only the CPU model is checked; the frame logic blocks are always read over the
            // failsafe info, with the object factory resolved for this call.
            if (fCpuModel == null) throw new ArgumentNullException("fCpuModel");
            return new FProgramFrameLogicBlocksOverFInfo(fCpuModel, Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateRuntimegroupMainBlocks(Interface.FOM.IFRuntimegroup)"/>
        /// </summary>
        public IFRuntimegroupMainBlocks CreateRuntimegroupMainBlocks(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup == null) throw new ArgumentNullException("fRuntimegroup");
            // The main blocks receive the object factory and the classifier, both resolved at this
            // call.
            return new FRuntimegroupMainBlocks(fRuntimegroup, Resolve<IFailsafeObjectFactory>(), Resolve<IClassifier>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateRuntimegroupFrameLogicBlocks(Interface.FOM.IFRuntimegroup)"/>
        /// </summary>
        public IFRuntimegroupFrameLogicBlocks CreateRuntimegroupFrameLogicBlocks(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup == null) throw new ArgumentNullException("fRuntimegroup");
            // Frame logic blocks are built from the runtimegroup alone, with no plus or classic
            // split here.
            return new FRuntimegroupFrameLogicBlocks(fRuntimegroup, Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateRuntimegroupControlBlocks(Interface.FOM.IFRuntimegroup)"/>
        /// </summary>
        public IFRuntimegroupControlBlocks CreateRuntimegroupControlBlocks(IFRuntimegroup fRuntimegroup)
        {
            if (fRuntimegroup == null) throw new ArgumentNullException("fRuntimegroup");
            // The split follows the CPU type: plus CPUs read control blocks through the
            // runtimegroup extension with a new linker, others take them from the CPU's failsafe
            // program. fRuntimegroup.FCpu and its TypeInformation must therefore be set.
            if (fRuntimegroup.FCpu.TypeInformation.IsPlus)
            {
                return new FRuntimegroupControlBlocksOverRtgExtension(fRuntimegroup, CreateControlModelLinker());
            }
            return new FRuntimegroupControlBlocksOverFProgram(fRuntimegroup, fRuntimegroup.FCpu.FailsafeProgram);
        }

        private IControlModelLinker CreateControlModelLinker()
        {
            // A new linker is made for each call; both CreateFProgramControlBlocks and
            // CreateRuntimegroupControlBlocks use this helper.
            return new ControlModelLinker(Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockCrc(Interface.FOM.IFBlock)"/>
        /// </summary>
        public IBlockCrc CreateBlockCrc(IFBlock block)
        {
            // The CRC strategy follows the block's IsPlusBlock flag: plus blocks get PlusCrc, all
            // others ClassicCrc.
            if (block.IsPlusBlock) return new PlusCrc(block);
            return new ClassicCrc(block);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateBlockUsedInFProgram(IBlock)"/>
        /// </summary>
        public IBlockUsedInFProgram CreateBlockUsedInFProgram(IBlock iecplBlock)
        {
            // Defaults to classic. Only when the block and its core object are present and the
            // failsafe factory can wrap that core object is the plus flag read; for example a null
            // iecplBlock gives a BlockUsedInClassicFProgram built with null.
            bool isPlusBlock = false;
            IOfflineBlockBase fBlock;
            // The null-conditional access keeps a null block from throwing before TryCreate is
            // reached.
            if (iecplBlock?.CoreObject != null &&
                Resolve<IFailsafeObjectFactory>().TryCreate(iecplBlock.CoreObject, out fBlock))
            {
                isPlusBlock = fBlock.IsPlusBlock;
            }

            if (isPlusBlock)
            {
                return new BlockUsedInPlusFProgram(iecplBlock);
            }
            return new BlockUsedInClassicFProgram(iecplBlock);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreatePasswordReader(Interface.FOM.IFCpu, Interface.FOM.IFCpuModel)"/>
        /// </summary>
        public IPasswordReader CreatePasswordReader(IFCpu cpu, IFCpuModel cpuModel)
        {

            // Classic CPUs read the password through the CPU model, every other CPU through the
            // CPU object itself; both readers use the resolved password manager.
            if (cpu.TypeInformation.IsClassic)
            {
                return new ClassicPasswordReader(cpuModel, Resolve<IPasswordManager>());
            }
            return new PlusPasswordReader(cpu, Resolve<IPasswordManager>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreatePasswordWriter(Interface.FOM.IFCpu, Interface.FOM.IFCpuModel)"/>
        /// </summary>
        public IPasswordWriter CreatePasswordWriter(IFCpu cpu, IFCpuModel cpuModel)
        {
            // Mirrors CreatePasswordReader: classic CPUs write through the CPU model, all others
            // through the CPU.
            if (cpu.TypeInformation.IsClassic)
            {
                return new ClassicPasswordWriter(cpuModel, Resolve<IPasswordManager>());
            }
            return new PlusPasswordWriter(cpu, Resolve<IPasswordManager>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateProgramBlockRanges(ICoreObject,Interface.FOM.IFCpu)"/>
        /// </summary>
        public IFProgramBlockRanges CreateProgramBlockRanges(ICoreObject coreObject, IFCpu cpu)
        {
            // The block ranges object gets a new merger and a new extractor for each call, next to
            // the given core object and CPU.
            return new FProgramBlockRanges(
                coreObject, cpu, new BlockRangesMerger(), new BlockRangeExtractor(), FailsafeObjectFactory);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.GetBlockQueries()"/>
        /// </summary>
        public IBlockQueries GetBlockQueries()
        {
            // A new query object is returned on every call; CreateFailsafeProgram uses this to
            // give each program its own instance.
            return new BlockQueries();
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateDataBlockUdtResolver()"/>
        /// </summary>
        public IDataBlockUdtResolver CreateDataBlockUdtResolver()
        {
            // Each resolver gets the object factory resolved at creation time.
            return new DataBlockUdtResolver(Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateCompileInterface(Interface.FOM.IOfflineBlockBase)"/>
        /// </summary>
        public ICompileInterface CreateCompileInterface(IOfflineBlockBase block)
        {
            // One update-number data object is handed both to the member creator and to the
            // compile interface, so both work on the same instance.
            ICompileInterfaceUpdateNumberData compileInterfaceUpdateNumberData =
                new CompileInterfaceUpdateNumberData();
            // The member creator comes from a new compile interface database bound to this block,
            // and variable names follow a double-quote convention, the same one
            // CreateUdtCompileInterface uses.
            return new CompileInterface.CompileInterface(
                block,
                new CompileInterfaceDatabase(
                        Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), new MemberComparerContainer())
                    .GetMemberCreator(block, compileInterfaceUpdateNumberData),
                compileInterfaceUpdateNumberData,
                new PlainCodedVariableConventions("\""));
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateUdtCompileInterface(IUdt)"/>
        /// </summary>
        public IUdtCompileInterface CreateUdtCompileInterface(IUdt udt)
        {
            // Unlike CreateCompileInterface, the UDT member creator is constructed directly, and
            // its update-number data object is created inline and not passed to
            // UdtCompileInterface.
            return new UdtCompileInterface(
                new UdtCompileInterfaceMemberCreator(
                    Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(),
                    new MemberComparerContainer(),
                    udt,
                    new CompileInterfaceUpdateNumberData()),
                udt,
                new PlainCodedVariableConventions("\"")
            );
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateMemberDataView(ICoreObject,ViewElements)"/>
        /// </summary>
        public IMemberDataView CreateMemberDataView(ICoreObject coreObject, ViewElements elements)
        {
            // Delegates to MemberViewUtils with the given core object and view elements.
            return MemberViewUtils.CreateMemberDataView(coreObject, elements);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateStructuralView(ICoreObject,ViewElements)"/>
        /// </summary>
        public IMemberStructuralView CreateStructuralView(ICoreObject coreObject, ViewElements elements)
        {
            // Delegates to MemberViewUtils, like CreateMemberDataView, but asks for the structural
            // view.
            return MemberViewUtils.CreateMemberStructuralView(coreObject, elements);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateDevice(ICoreObject)"/>
        /// </summary>
        public IFDeviceDataBase CreateDevice(ICoreObject coreObject)
        {
	        // Devices and head device items are both built with the two connection resolvers from
	        // CreateConnectionResolvers and the resolved hardware info.
	        return new FDeviceDataBase(coreObject, FailsafeObjectFactory, CreateConnectionResolvers(coreObject),
		        Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>());
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateHeadDeviceItemData(ICoreObject)"/>
        /// </summary>
        public IFDeviceDataBase CreateHeadDeviceItemData(ICoreObject coreObject)
        {
			return new FHeadDeviceItemData(coreObject, FailsafeObjectFactory, CreateConnectionResolvers(coreObject),
		        Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>());
		}

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateKnowHowProtectionStorage(IFBlock)"/>
        /// </summary>
        public IKnowHowProtectionStorage CreateKnowHowProtectionStorage(IFBlock fBlock)
        {
            // The interface common factory is resolved once and used for both storages: the coded
            // tree storage converts through a data contract factory built on the release
            // management service, the plain tree storage through a plain converter, and both are
            // bound to fBlock.
            var interfaceCommonFactory = Resolve<IInterfaceCommonFactory>();
            return new KnowHowProtectionStorage(
                interfaceCommonFactory
                    .CreateDataContractCodedTreeStorage<ICodedTreeStorage, CodedTreeStorageBase>(
                        new CodedTreeStorageConverter(fBlock,
                            new DataContractFactory(Resolve<IFailsafeReleaseManagementService>())), fBlock),
                interfaceCommonFactory
                    .CreateDataContractPlainTreeStorage<IPlainTreeStorage, PlainTreeAccessesStorageBase>(
                        new PlainTreeStorageConverter(), fBlock));
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(ICoreObject, out ICoreObject)"/>
        /// </summary>
        public bool TryGetOrCreateFBlockInfo(ICoreObject block, out ICoreObject fBlockInfo)
        {
            // Only blocks that the failsafe object factory can wrap as IFBlock get block info; any
            // other block returns false with a null out value and nothing is created.
            IFBlock fBlock;
            if (FailsafeObjectFactory.TryCreate(block, out fBlock))
            {
                fBlockInfo = GetOrCreateFBlockInfo(block);
                return fBlockInfo != null;
            }

            fBlockInfo = null;
            return false;
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.GetOrCreateFBlockInfo(ICoreObject)"/>
        /// </summary>
        public ICoreObject GetOrCreateFBlockInfo(ICoreObject block)
        {
            // This method does not check that the block is failsafe; when TryGetFBlockInfo finds
            // no info, a new instance is created in the block's own context.
            ICoreObject blockInfo;
            if (!TryGetFBlockInfo(block, out blockInfo))
            {
                blockInfo = FBlockInfo.CreateInstance(block.Context, block); // New created unsaved FBlockInfo
            }
            return blockInfo;
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFBlockLoadableBinary(IBlock,ICoreObject,bool)"/>
        /// </summary>
        public IFBlockLoadableBinary CreateFBlockLoadableBinary(IBlock block,
            ICoreObject coreObject, bool isPlusBlock)
        {
            // The loadable binary takes the plus flag from the caller and does not check it
            // against the block.
            return new FCodeBlockLoadableBinary(FailsafeObjectFactory, block, coreObject, isPlusBlock);
        }

        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.TryGetFBlockInfo(ICoreObject, out ICoreObject)"/>
        /// </summary>
        public bool TryGetFBlockInfo(ICoreObject block, out ICoreObject blockInfo)
        {
            // Returns true only when the block wraps as an IFBlock, that block reports
            // HasBlockInfo, and the extracted core object is not null; every other case leaves
            // blockInfo null.
            blockInfo = null;
            IFBlock fBlock;
            if (FailsafeObjectFactory.TryCreate(block, out fBlock))
            {
                blockInfo = fBlock.HasBlockInfo
                    ? fBlock.BlockInfo.ExtractEncapsulatedCoreObject()
                    : null;
            }
            return blockInfo != null;
        }


        /// <summary>
        /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateTypeLibraryConnection(IFObject)"/>
        /// </summary>
        public ITypeLibraryConnection CreateTypeLibraryConnection(IFObject instanceObject)
        {
            // The connection gets both the instance object and its encapsulated core object, plus
            // the object factory.
            return new TypeLibraryConnection(
                instanceObject.ExtractEncapsulatedCoreObject(), instanceObject, FailsafeObjectFactory);
        }

	    private IEnumerable<IDeviceConnectionResolver> CreateConnectionResolvers(ICoreObject coreObject)
	    {
		    // The head device resolver comes before the generic one in the list; both receive the
		    // same core object, link navigator and hardware info.
		    return new List<IDeviceConnectionResolver>
		    {
				new HeadDeviceConnectionResolver(coreObject, FailsafeObjectFactory,
					Resolve<Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.ILinkNavigator>(),
					Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>()),
				new GenericDeviceConnectionResolver(coreObject, FailsafeObjectFactory,
					Resolve<Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.ILinkNavigator>(),
					Resolve<Siemens.Welrator.HwConfiguration.FHwcn.Safety.IHwcnInfo>())
		    };
	    }

	    private IUdtQueries GetUdtQueries()
	    {
		    // A new UDT query object per call, used only by CreateFailsafeProgram.
		    return new UdtQueries();
	    }

	    /// <summary>
	    /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateIecplTargetPublicFacade()"/>
	    /// </summary>
	    public IIecplTargetPublicFacade CreateIecplTargetPublicFacade()
	    {
		    // Despite its name this creates nothing: it returns the service resolved from the
		    // container.
		    return Resolve<IIecplTargetPublicFacade>();
	    }

	    /// <summary>
	    /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateFEventData(ICoreObject, Lang.Blocks.DOLExternal.IOBEventBase)"/>
	    /// </summary>
	    public IFEventData CreateFEventData(ICoreObject coreObj, Siemens.Welrator.Lang.Blocks.DOLExternal.IOBEventBase eventBase)
	    {
		    // Every event base, whatever its kind, is wrapped as cyclic interrupt event data.
		    return new FCyclicInterruptEventData(coreObj, FailsafeObjectFactory, eventBase);
	    }

	    /// <summary>
	    /// <see cref="IFomTechnicalCoreObjectsBlFactory.CreateDataMembersFinder(ICoreObject)"/>
	    /// </summary>
	    public IDataMembersFinder CreateDataMembersFinder(ICoreObject cpuCore)
	    {
		    // The structure target is looked up as a service on the CPU core; if none is found the
		    // method throws with the core's Id instead of building a finder without a target.
		    if (cpuCore == null) throw new ArgumentNullException("cpuCore");

		    var target = ServiceProviderHelper.AccessService<Siemens.Automation.DomainServices.StructureProvider.IStructureTarget>(
			    cpuCore);
		    if (target == null)
		    {
			    throw new InvalidOperationException(string.Format(
				    "Cannot find IStructureTarget for {0}", cpuCore.Id));
		    }
		    return new DataMembersFinder(BlockInterfaceFactory, SyntaxCheck, target);
	    }

        /// <summary>Decide, if ident is a ident for a DB.</summary>
        /// <param name="ident">A (type) ident.</param>
        /// <returns>True, if ident is a ident for a DB, otherwise false.</returns>
        private bool IdentIsADataBlock(IIdentWrapper ident)
        {
            // True only when the inner ident is a DB block ident.
            return (ident.IecplIdent is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock);
        }

        /// <summary>Decide, if ident is a ident for a code block.</summary>
        /// <param name="ident">A (type) ident.</param>
        /// <returns>True, if ident is a ident for a code block, otherwise false.</returns>
        private bool IdentIsACodeBlock(IIdentWrapper ident)
        {
            // FB and FC idents both count as code blocks.
            return ((ident.IecplIdent is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFBBlock) ||
                (ident.IecplIdent is global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFCBlock));
	    }

        /// <summary>Decide, if ident is a ident for a block.</summary>
        /// <param name="ident">A (type) ident.</param>
        /// <returns>True, if ident is a ident for a block, otherwise false.</returns>
        private bool IdentIsABlock(IIdentWrapper ident)
        {
            // Combines the two tests above; CreateBlockReference uses it together with the
            // failsafe flag to pick standard block references.
            return IdentIsACodeBlock(ident) || IdentIsADataBlock(ident);
        }

        /// <summary>Gets the syntax check.</summary>
        /// <value>The syntax check.</value>
        private ISyntaxCheck SyntaxCheck
        {
            get
            {
                // Resolved on first access and stored; Dispose disposes and clears the field, so
                // an access after Dispose resolves a new instance.
                return m_SyntaxCheck ?? (m_SyntaxCheck = Resolve<Interface.SyntaxCheck.IFailsafeSyntaxCheck>());
            }
        }

        /// <summary>Gets the block interface factory.</summary>
        /// <value>The block interface factory.</value>
        private IBlockInterfaceFactory BlockInterfaceFactory
        {
            get
            {
                // Resolved once and then reused by CreateFDataMember and CreateDataMembersFinder.
                return m_BlockInterfaceFactory ?? (m_BlockInterfaceFactory = Resolve<IBlockInterfaceFactory>());
            }
        }

        /// <summary>
        /// Provides access to the <see cref="IFailsafeObjectFactory"/> of the Dlc.
        /// </summary>
        private IFailsafeObjectFactory FailsafeObjectFactory
        {
            // Not cached: every access resolves the object factory again.
            get { return Resolve<IFailsafeObjectFactory>(); }
        }

		#endregion

		#region Private Variables

		#pragma warning disable 649

        /// <summary>
        /// Filled lazily by the FolderBuilderHelper property.
        /// </summary>
        private IFolderBuilderHelper m_FolderBuilderHelper;

        /// <summary>
        /// Filled lazily by the SyntaxCheck property and cleared by Dispose.
        /// </summary>
        private ISyntaxCheck m_SyntaxCheck;

        /// <summary>
        /// Filled lazily by the BlockInterfaceFactory property; Dispose leaves it untouched.
        /// </summary>
        private IBlockInterfaceFactory m_BlockInterfaceFactory;

		#pragma warning restore 649

		#endregion

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // Only the syntax check is disposed, and only when it was resolved; clearing the field
            // makes a second Dispose call do nothing.
            if (m_SyntaxCheck != null)
            {
                m_SyntaxCheck.Dispose();
                m_SyntaxCheck = null;
            }
        }
    }
}
