/*
 * Registers the builders for technical core objects of the safety domain and decides which core
 * objects are valid to build from. The constructor first adds any custom builders, then adds the
 * built-in builders in a fixed sequence of AddBuilder calls. Each built-in builder receives only
 * the services it uses. One BlocknameLookupStorage is created here and shared by all code-block
 * builders. IsObjectValid throws on null and accepts only objects that are valid and not deleted.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile;
using IInstructionProfileService = Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile.IInstructionProfileService;
using Siemens.Welrator.Safety.Tia.CustomerSpecificSettings;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;
using Siemens.Welrator.Safety.Tia.TagService;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    ///     Class that holds all builder used in safety domain
    /// </summary>
    internal class FailsafeTechnicalCoreObjectBuilderManager
        : FailsafeObjectBuilderManager<ICoreObject>
    {
        #region ctors

        public FailsafeTechnicalCoreObjectBuilderManager(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IIdentManagerProgramXRef identManagerProgramXRef, IFOnlineDlc fOnlineDlc, IHwcnInfo hwcnInfo,
            IClassifier classifier, IFChannelExtensionFactory fChannelExtensionFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IFomNotificationFactory fomNotificationFactory , IIECPLSystemfolderService systemfolderService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory,
            IXRefInformation xRefInformation, IInterfaceCommonFactory interfaceCommonFactory,
            IFailsafeReleaseManagementService failsafeReleaseManagementService,
            ICustomerSpecificSettingsFactory customerSpecificSettingsFactory,
            IIecplInfoPublicFacade iecplFacade, IIecplTargetPublicFacade iecplTargetFacade,
            ISafetyTagService safetyTagService, IBlockService blockService,
            IFomTransientStorage fomTransientStorage, IInstructionProfileService instructionProfileService,
            IEnumerable<IFObjectBuilder<ICoreObject>> customBuilders
            )
        {
            // A single lookup storage, backed by its own DataContractFactory over the release
            // management service, is given to the function block, function and three organisation
            // block builders, so all of them share one set of block name lookups.
            IBlocknameLookupStorage blocknameLookupStorage = new BlocknameLookupStorage(new DataContractFactory(failsafeReleaseManagementService));

            // Custom builders are added before every built-in one, in enumeration order; a null
            // customBuilders makes the foreach throw NullReferenceException.
            foreach (var customBuilder in customBuilders)
            {
                AddBuilder(customBuilder);
            }

            // The CPU builders are registered as the online CPU builder, then FCpuBuilder, then
            // UnspecificCpuBuilder; the online DLC and hardware info are passed to all three.
            AddBuilder(new UnspecificOnlineCpuBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                fOnlineDlc, hwcnInfo));
            AddBuilder(new FCpuBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, hwcnInfo, fOnlineDlc, classifier, interfaceCommonFactory, customerSpecificSettingsFactory, blockService));
            AddBuilder(new UnspecificCpuBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, classifier, fOnlineDlc, blockService, hwcnInfo));
            AddBuilder(new SwUnitBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            // The module and channel builders get the same fChannelExtensionFactory instance, and
            // the module builder additionally receives the know-how, supplement caching and
            // notification factories.
            AddBuilder(new FModuleBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, failsafeKnowHowFactory, classifier, fChannelExtensionFactory, supplementCachingFailsafeObjectFactory, fomNotificationFactory, hwcnInfo));
            AddBuilder(new FChannelBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, fChannelExtensionFactory));
            AddBuilder(new FModuleSignatureBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));

            // Among the communication and runtime group builders, only FRuntimegroupBuilder is
            // given the classifier.
            AddBuilder(new FCommunicationBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FRuntimegroupCommunicationBuilder(failsafeObjectFactory,
                fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FRuntimegroupBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, classifier));
            // The block builders follow: the online block builder first, then the five code-block
            // builders with the interface common factory and the shared lookup storage, then the
            // data block builders, with StandardBlockBuilder after all the failsafe block kinds.
            AddBuilder(new FomOnlineBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));
            AddBuilder(new FFunctionBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                interfaceCommonFactory, blocknameLookupStorage, iecplFacade));
            AddBuilder(new FFunctionBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                interfaceCommonFactory, blocknameLookupStorage, iecplFacade));
            AddBuilder(new FCyclicInterruptOrganisationBlockBuilder(failsafeObjectFactory,
                fomTechnicalCoreObjectsBlFactory, interfaceCommonFactory, blocknameLookupStorage, iecplFacade));
            AddBuilder(new FProgramCycleOrganisationBlockBuilder(failsafeObjectFactory,
                fomTechnicalCoreObjectsBlFactory, interfaceCommonFactory, blocknameLookupStorage, iecplFacade));
            AddBuilder(new FSynchronousInterruptOrganisationBlockBuilder(failsafeObjectFactory,
                fomTechnicalCoreObjectsBlFactory, interfaceCommonFactory, blocknameLookupStorage, iecplFacade));
            // The instance data block builder is the only one given identManagerProgramXRef.
            AddBuilder(new FInstanceDataBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                identManagerProgramXRef, iecplFacade));
            AddBuilder(new FUdtFDataBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));
            AddBuilder(new FArrayDataBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));
            AddBuilder(new FSharedDataBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));
            AddBuilder(new UdtDataBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));
            AddBuilder(new GlobalFIOStatusBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));
            AddBuilder(new StandardBlockBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, iecplFacade));

            // The specific folder builders are listed before the general FolderBuilder, and only
            // ProgramFolderBuilder receives the system folder service.
            AddBuilder(new ProgramFolderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, systemfolderService));
            AddBuilder(new MasterCopyFolderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new ProjectCommonFolderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new TagtableFolderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new UserDataTypeFolderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FolderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            // The tag table builder and UdtBuilder share the safety tag service, and TagBuilder
            // and UdtBuilder share xRefInformation.
            AddBuilder(new TagtableBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, safetyTagService));
            AddBuilder(new TagBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, classifier, xRefInformation));
            AddBuilder(new OnlineBackupBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new CardReaderBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FHWLoadableBinaryBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FSWObjectLoadableBinaryBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            // FProgramSettingsBuilder is the only builder given fomTransientStorage, and it also
            // receives the interface common and know-how factories.
            AddBuilder(new FProgramSettingsBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                interfaceCommonFactory, failsafeKnowHowFactory, fomTransientStorage));
            AddBuilder(new UdtBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                failsafeKnowHowFactory,
                xRefInformation, safetyTagService));
            AddBuilder(new FailsafeBlockInfoBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            // The library instruction builder is the only one given the IECPL target facade rather
            // than the info facade.
            AddBuilder(new FLibInstructionBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory,
                iecplTargetFacade));
            AddBuilder(new FailsafeCompilationBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new GeneralLibraryObjectBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FHeadDeviceItemDataBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new FDeviceDataBaseBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));
            AddBuilder(new StdOfSwitchableFObjectBuilder(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, classifier));
            // InstructionProfileBuilder receives the aliased Tia instruction profile service, and
            // BareFObjectBuilder is added last of all builders.
            AddBuilder(new InstructionProfileBuilder( failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, instructionProfileService));
            AddBuilder(new BareFObjectBuilder( failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory));

        }

        #endregion

        #region override FailsafeObjectBuilderManager

        /// <seealso cref="FailsafeObjectBuilderManager{TType}.IsObjectValid(TType)" />
        protected override bool IsObjectValid(ICoreObject obj)
        {
            // A null object is treated as a caller error and throws instead of returning false.
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Both conditions must hold, so an object that is still valid but marked deleted is
            // rejected, as is any invalid object.
            return obj.IsValid && !obj.IsDeleted;
        }
        #endregion
    }
}
