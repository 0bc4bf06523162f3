/*
 * Debug commands that deliberately alter failsafe data, and the service registration this class
 * performs after it is attached. The command handlers each take the objects selected in the
 * command and change one thing on them: a data block value, a functional or B-signature, the F
 * attributes, retain-related timestamps and idents, signature compensation values, or the block
 * language. They always return a Success result, even when they change nothing. OnPostAttach
 * registers the services and factories that the handlers and helpers later fetch through Resolve,
 * and then registers the FOM packages. The private helpers carry the shared steps: walking library
 * parts, choosing a signature, detaching business logic, adapting idents and switching F
 * attributes.
 */
extern alias Tags041;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.CommonServices.TestFramework.FaultInsertion;
using Siemens.Automation.CommonServices.TestFramework.FaultInsertion.Contracts;
using Siemens.Automation.CommonServices.Validation;
using Siemens.Automation.CommonServices.Validation.Internal;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Interface;
using Siemens.Automation.OnlineAccess.OnlineCores;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.TestBench;
using Siemens.Automation.IntegratedEngineeringFramework;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.CrossReference.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.TagSystem.InternalOffline;
using Siemens.Welrator.Lang.UnitSystem.DOLExternal;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid;
using Siemens.Welrator.PlcLanguages.Plc.BlockFolder;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.CmReport;
using Siemens.Welrator.Safety.Common.DebugOutput;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Core;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.CrossCutting;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Core.CfcUtility.Contracts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.FPlugin.FContainer.PouArt;
using Siemens.Welrator.Safety.FPlugin.FTag;
using Siemens.Welrator.Safety.FPlugin.Integration.FailsafeBlockBSignature;
using Siemens.Welrator.Safety.FPlugin.Integration.FailsafeBlockIdentity;
using Siemens.Welrator.Safety.FPlugin.Integration.KnowHow;
using Siemens.Welrator.Safety.FPlugin.KnowHowProtection;
using Siemens.Welrator.Safety.FPlugin.Types;
using Siemens.Welrator.Safety.FPlugin.Utilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.CfcUtility.Contracts;
using Siemens.Welrator.Safety.Interface.CmReport;
using Siemens.Welrator.Safety.Interface.CmReport.HierarchyTree;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataFactory;
using Siemens.Welrator.Safety.Interface.Evaluation;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FomTechnicalCoreObjects;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Utilities.Diagnostics;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Naming;
using Siemens.Welrator.Safety.Runtime;
using Siemens.Welrator.Safety.Tia.PLib;
using Siemens.Welrator.Safety.UI;
using Siemens.Welrator.Safety.UI.FBlockEditor;
using Siemens.Welrator.Safety.UI.FSettings.ProtectionLevel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.FPlugin.Integration.Invocation
{
    partial class MethodInvocation : AbstractDlc, IFailsafeFaultInsertionTest

    {
        /// <summary>
        /// Flips the low three bits of the selected interface member's value. For example, a value
        /// of 5 becomes 5 ^ 7 = 2. Running it again restores 5. It acts only when exactly one
        /// command object is selected, and otherwise returns Success without changing anything.
        /// </summary>
        [UsedImplicitly]
        public CommandResult TamperWithDatablockValue(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);

            if (command.CommandObjects != null && command.CommandObjects.Count == 1)
            {
                var gridObject = command.CommandObjects[0] as IInterfaceGridObject;
                if (gridObject == null)
                {
                    // A selection that is not an interface grid object only gets a message box.
                    // The method still returns the Success result.
                    MessageBox.Show("Not a grid object");
                    return result;
                }
                var memberView = gridObject.Member as IMember;

                // Starts at the root of the block interface and walks down one child per
                // access-path part. The last child reached is the member that the grid row shows.
                IContainedMembersBase<IFDataMember> theObject = FailsafeObjectFactory.Create<Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase>(memberView.MemberView.Block).BlockInterface;
                foreach (var name in memberView.AccessPath.AccessParts.Select(x => x.Name))
                {
                    theObject = theObject.GetChildByName(name);
                }

                // The explicit cast throws InvalidCastException if the path ends on an object that
                // is not an IFDataMember. The value is read as a long and written back through the
                // same member.
                var ifd = (IFDataMember)theObject;
                ifd.SetValue(ifd.GetValue<long>() ^ 0x7);

            }
            return result;
        }

        /// <summary>
        /// Sets the stored functional signature of every selected F block to 0. Nothing else on the
        /// block is touched.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ZeroBlockFunctionalSignature(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);

            var selectedBlocks = GetCommandObjects<IFBlock>(command);

            selectedBlocks.ForEach(t => t.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value = 0);

            return result;
        }

        /// <summary>
        /// Switches the failsafe attributes off. It first tries to read the selection as CPUs and
        /// clears every F block in each CPU's failsafe program. If that fails, it tries to read the
        /// selection as F blocks and clears those. If neither reading matches, nothing changes and
        /// Success is still returned.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ResetFAttributes(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);

            IEnumerable<IFCpu> cpus;
            IEnumerable<IFBlock> fblocks;
            if (AreCommandObjectsValid(command.CommandObjects, FailsafeObjectFactory, out cpus))
            {
                foreach (var cpu in cpus)
                {
                    // Each FOM block is unwrapped to its core object because ChangeAllFAttributes
                    // works on core objects.
                    ChangeAllFAttributes(cpu.FailsafeProgram.GetAllFBlocks().Select(t => t.ExtractEncapsulatedCoreObject()), false);
                }
            }
            else if (AreCommandObjectsValid(command.CommandObjects, FailsafeObjectFactory, out fblocks, false))
            {
                ChangeAllFAttributes(fblocks.Select(t => t.ExtractEncapsulatedCoreObject()), false);
            }
            return result;
        }

        /// <summary>
        /// For each selected F function block, this detaches the block-service business logic,
        /// stamps the block as modified, and then adapts its idents. The logic is reset before
        /// UpdateIdents, which fetches the block logic again from the same connector.
        /// </summary>
        [UsedImplicitly]
        public CommandResult SetRetainFlags(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);

            var selectedBlocks = GetCommandObjects<IFFunctionBlock>(command);
            foreach (var commandBlock in selectedBlocks)
            {
                var coreObject = commandBlock.ExtractEncapsulatedCoreObject();
                ResetSplBusinessLogic(coreObject);
                // The time is captured once so that the interface modification time and the
                // modified time hold the same value.
                var timeOfModification = DateTime.UtcNow;
                commandBlock.TimeStamps.InterfaceModificationTime = timeOfModification;
                commandBlock.TimeStamps.Modified = timeOfModification;
                UpdateIdents(coreObject);
            }

            return result;
        }
        /// <summary>
        /// Raises the interface B-signature for the variable "dnCHANNEL_V_0_C" by one on every
        /// selected block. The mapping comes from the coded protection DLC, loaded fresh for each
        /// block.
        /// </summary>
        [UsedImplicitly]
        public CommandResult ChangeBSignatureDnChannelV0(ICommand command)
        {
            var selectedBlocks = GetCommandObjects<IFBlock>(command);
            foreach (var block in selectedBlocks)
            {
                var channelDatatypeComponent = block.BlockInterface.GetVariableByName("dnCHANNEL_V_0_C");
                var mapping = ((IFailsafeCodedProtection)WorkingContext.DlcManager.Load(Dlcs.CodedProtection)).IdentifierMappingFactory.CreateBSignatureMapping(channelDatatypeComponent, FailsafeFixedBSignatureType.InterfaceSignature);
                // Gets the existing B-signature or creates one. The change interface is reached
                // through an "as" cast, so it is only available when the signature object
                // implements it.
                var bsig = mapping.GetOrCreateBSignature();
                var bsigexp = bsig as Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.IPersistedBSignatureChange;
                bsigexp.ChangeBSignatureValue(bsig.BSignatureValue + 1);
            }

            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <summary>
        /// Removes the stored functional signature compensation from all user-created F blocks in
        /// the selected PLC. It needs exactly one selected object. Otherwise it returns without a
        /// message.
        /// </summary>
        [UsedImplicitly]
        public CommandResult RemoveCompensationValuesFromAllBlocks(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);
            if (command.CommandObjects != null && command.CommandObjects.Count == 1)
            {
                var coreObject = command.CommandObjects[0] as ICoreObject;
                if (coreObject != null)
                {
                    // Single() throws unless exactly one CPU comes back for the selected object.
                    // Only extension blocks whose origin is User are included.
                    var allFBlocks = GetCpusFromSelectedObject(coreObject).Single().FailsafeProgram.GetAllFExtensionBlocks()
                        .Where(t => t.Origin == BlockOrigin.User)
                        .Select(t => t.FBlock);
                    foreach (var fBlock in allFBlocks)
                    {
                        var blockSigSupplement = fBlock.GetSupplement<IBlockSignatureSupplementInternal>();
                        Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData.IFunctionalSignatureCompensation fsigComp;
                        // A block is skipped when it has no internal signature supplement or no
                        // compensation to remove.
                        if (blockSigSupplement != null && blockSigSupplement.TryGetFunctionalSignatureCompensation(out fsigComp))
                        {
                            fsigComp.Remove();
                        }
                    }
                }
                else
                    MessageBox.Show("Please select PLC.");
            }

            return result;
        }

        /// <summary>
        /// Gives each user-created F block in the selected PLC a V04 compensation entry, with a
        /// File signature value of 0x7E57, and saves it. The selection rules match
        /// RemoveCompensationValuesFromAllBlocks.
        /// </summary>
        [UsedImplicitly]
        public CommandResult StoreCompensationValuesToAllUserBlocks(ICommand command)
        {
            var result = new CommandResult(CommandReturnCodes.Success);
            if (command.CommandObjects != null && command.CommandObjects.Count == 1)
            {
                var coreObject = command.CommandObjects[0] as ICoreObject;
                if (coreObject != null)
                {
                    var allFBlocks = GetCpusFromSelectedObject(coreObject).Single().FailsafeProgram.GetAllFExtensionBlocks()
                        .Where(t => t.Origin == BlockOrigin.User)
                        .Select(t => t.FBlock);
                    foreach (var fBlock in allFBlocks)
                    {
                        var blockSigSupplement = fBlock.GetSupplement<IBlockSignatureSupplementInternal>();
                        if (blockSigSupplement != null)
                        {
                            // Creates the compensation object if the block has none. After that,
                            // the block is only changed when the object holds no values yet.
                            var fsigComp = blockSigSupplement.GetOrCreateFunctionalSignatureCompensation();
                            // Blocks that already have any compensation values keep them. Running
                            // the command twice therefore leaves the first result in place.
                            if (!fsigComp.FunctionalSignatureCompensationValues.Any())
                            {
                                fsigComp.FunctionalSignatureCompensationValues.Add(
                                   FunctionalSignatureVersion.V04,
                                   (new Dictionary<FSignatureType, uint> { { FSignatureType.File, 0x7E57 } })
                                );
                                // The version that needs compensation is set to the same V04 key
                                // that was just added. Save(true) then persists the entry together
                                // with that version.
                                fsigComp.FunctionalSignatureCompensationNeededForVersion = FunctionalSignatureVersion.V04;
                                fsigComp.Save(true);
                            }
                        }
                    }
                }
                else
                    MessageBox.Show("Please select PLC.");
            }

            return result;
        }

        /// <summary>
        /// Hands off to ChangeBlockLanguage with the Plus language and the flag set to true.
        /// </summary>
        [UsedImplicitly]
        public CommandResult TamperBlockLanguageToTriggerRule98(ICommand command)
        {
            return ChangeBlockLanguage(command, ProgrammingLanguage.Plus, true);
        }

        /// <summary>
        /// Maps string keys to uint arrays for actual values. Being readonly fixes the dictionary
        /// instance, but its entries can still change.
        /// </summary>
        private readonly IDictionary<string, uint[]> m_ActValueLidPaths = new Dictionary<string, uint[]>();
        /// <summary>
        /// The same kind of map, used for initial values.
        /// </summary>
        private readonly IDictionary<string, uint[]> m_InitValueLidPaths = new Dictionary<string, uint[]>();

        /// <summary>
        /// Private, so this constructor cannot be called with new from outside the class.
        /// </summary>
        private MethodInvocation()
        {
        }

        /// <summary>
        /// Registers service interfaces against DLC identifiers, and interface types against their
        /// implementation types. It then adds the FOM packages. The IFailsafeCodedProtection and
        /// IPluginFomFactory services resolved at the end are registered earlier in this method, so
        /// the package calls must stay after the registrations.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<Siemens.Welrator.Safety.Interface.KnowHowProtection.IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<IPackageContainerService>(Dlcs.PackageContainerService);
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            // This library service is registered under a literal name rather than a Dlcs constant.
            // GenerateLibElementSignatureOutput resolves it by its type.
            Register<VELVOTROLibraryService>("BlockLogic.PLCLibraryService");
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<ISystemLibraryCodedProtection>(Dlcs.SystemLibraryCodedProtection);
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IFDriverService>(Dlcs.FDriverService);
            Register<IHwcnBasicsFacade>(Dlcs.HwcnBasicsFacade);
            Register<Siemens.Welrator.Safety.Interface.ConsistencyCheckService.IConsistencyCheckService>(Dlcs.ConsistencyCheckService);
            Register<ISettingsService>(Dlcs.SettingsService);
            Register<ICompileLoadTypeService>(Dlcs.LoadTypeService);
            Register<IIECPLCreateHook>(Dlcs.FailsafeCompilerDescriptionExtensions);
            Register<Siemens.Welrator.Safety.FPlugin.Compile.ICompileProxy>(Dlcs.CompileProxy);
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<Siemens.Welrator.Safety.FPlugin.Library.Factory.ILibraryCodedProtectionFactory, Siemens.Welrator.Safety.FPlugin.Library.Factory.LibraryCodedProtectionFactory>();
            Register<Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping.ILibraryIdentifierMappingFactory, Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping.LibraryIdentifierMappingFactory>();
            Register<Siemens.Welrator.Safety.FPlugin.Library.Supplement.IPluginFomFactory, Siemens.Welrator.Safety.FPlugin.Library.Supplement.PluginFomFactory>();
            Register<Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory.IFailsafeBSignatureFactory, Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory.FailsafeBSignatureFactory>();
            Register<Siemens.Welrator.Safety.Utilities.Common.IDevelopmentSettingSwitchFactory, Siemens.Welrator.Safety.Utilities.Common.DevelopmentSettingSwitchFactory>();
            Register<Siemens.Welrator.Safety.Utilities.Common.IProgramSettingsSwitchFactory, Siemens.Welrator.Safety.Utilities.Common.ProgramSettingsSwitchFactory>();
            Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();
            Register<Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.IFomTechnicalCoreObjectsBlFactory, Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.FomTechnicalCoreObjectsBlFactory>();
            Register<Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.IIdentifierMappingFactory, Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory.IdentifierMappingFactory>();
            Register<IPropagationExpectationFactory, PropagationExpectationFactory>();
            Register<Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.IFCodeGenerationBlFactory, Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.FCodeGenerationBlFactory>();
            Register<IFunctionalSignatureFactory, FunctionalSignatureFactory>();
            Register<Siemens.Welrator.Safety.Compiler.Plus.Factory.IPlusCompileBlFactory, Siemens.Welrator.Safety.Compiler.Plus.Factory.PlusCompileBlFactory>();
            // The alias-qualified name picks the tag service factory type from the Tags041 extern
            // alias. It is registered under the TagServiceDLC identifier.
            Register<Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.ITagServiceFactory>(TagServiceDLC);
            // The coded protection FOM package is registered only when the working context
            // environment differs from its type's default value. The plugin FOM package is
            // registered in every case.
            if (WorkingContext.WorkingContextEnvironment != default(Siemens.Automation.Basics.WorkingContextEnvironment))
            {
                RegisterFomPackage(Resolve<IFailsafeCodedProtection>().CreateCodedProtectionFomPackage());
            }
            RegisterFomPackage(Resolve<Siemens.Welrator.Safety.FPlugin.Library.Supplement.IPluginFomFactory>().CreatePluginFomPackage());
        }

        #region private helper methods
        /// <summary>
        /// Appends one tab-separated row for each Plus F block among the parts of each library
        /// element that has functional signatures. A row holds the name padded to 50 characters,
        /// the type and version GUIDs right-aligned to 36, the library signature and the block's
        /// own signature right-aligned to 12, and whether the two are equal.
        /// </summary>
        private void GenerateLibElementSignatureOutput(IEnumerable<ILibElementInfo> elementInfos, IFCpu cpu, StringBuilder sb)
        {
            var libService = Resolve<VELVOTROLibraryService>();

            foreach (var libElementInfo in elementInfos)
            {
                // Elements with no signature info, or with a null signature list, are skipped
                // without any output.
                if (libElementInfo.FunctionalSignatureInfo != null && libElementInfo.FunctionalSignatureInfo.FunctionalSignatures != null)
                {
                    // Looks up the library type by its version GUID in the context of the CPU's
                    // core object. A null result is reported as a text line and not as an
                    // exception.
                    var element = libService.FindPlcTypeByVersionGuid(new Guid(libElementInfo.VersionGuid), cpu.ExtractEncapsulatedCoreObject());
                    if (element != null)
                    {
                        foreach (var part in GetParts(element.CoreObject))
                        {
                            var fblock = part as Siemens.Welrator.Safety.Interface.FOM.IFBlock;
                            // Parts that are not F blocks, or F blocks that are not Plus blocks,
                            // produce no row.
                            if (fblock != null && fblock.IsPlusBlock)
                            {
                                var signatureValue = fblock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
                                var klbValue = GetFunctionalSignatureFromKLB(fblock.HeaderName, libElementInfo.FunctionalSignatureInfo.FunctionalSignatures);
                                // Comparing klbValue with signatureValue gives True or False in
                                // the last column. A mismatch means the stored block signature
                                // differs from the library's value.
                                sb.AppendFormat("\t{0,-50}\t{1,36}\t{2,36}\t{3,12}\t{4,12}\t{5}{6}",
                                    fblock.Name, libElementInfo.TypeGuid, libElementInfo.VersionGuid, klbValue, signatureValue, klbValue == signatureValue, Environment.NewLine);
                            }
                        }
                    }
                    else
                    {
                        sb.AppendFormat("The element with the version-guid {0} could not be found in the library", libElementInfo.VersionGuid);
                        sb.AppendLine();
                    }
                }
            }
        }

        /// <summary>
        /// Collects the Parts relation of a library core object, counting both project objects and
        /// type package objects. Each part is wrapped as an IOfflineBlockBase. A null link result
        /// gives an empty list.
        /// </summary>
        public IEnumerable<IOfflineBlockBase> GetParts(ICoreObject libInstructionCore)
        {
            IList<IOfflineBlockBase> parts = new List<IOfflineBlockBase>();
            using (var relatedInCores = libInstructionCore.GetLinkedObjects(CoreLibraryObject.InRelations.Parts, GetLinkedObjectsFlags.ReturnProjectObjects | GetLinkedObjectsFlags.ReturnTypePackageObjects))
            {
                if (relatedInCores != null)
                {
                    foreach (var inCore in relatedInCores)
                    {
                        // The list is filled inside the using block, so every part is copied out
                        // before the linked-object collection is disposed.
                        parts.Add(FailsafeObjectFactory.Create<IOfflineBlockBase>(inCore));
                    }
                }
            }
            return parts;
        }

        /// <summary>
        /// With exactly one signature entry, its value is returned whatever its name is. Otherwise
        /// the first entry whose ExtName equals headerName is used. For example, with entries "A"
        /// and "B" and headerName "B", the value of "B" is returned. First throws
        /// InvalidOperationException when no entry matches, and also when the list is empty.
        /// </summary>
        private uint GetFunctionalSignatureFromKLB(string headerName, IList<ILibElementFunctionalSignature> functionalSignatures)
        {
            if (functionalSignatures.Count == 1)
                return functionalSignatures.First().FunctionalSignatureValue;
            return functionalSignatures.First(x => x.ExtName == headerName).FunctionalSignatureValue;
        }

        /// <summary>
        /// Clears the block-service business logic on the core object. The cast throws
        /// InvalidCastException if the object is not an IBusinessLogicConnector.
        /// </summary>
        private void ResetSplBusinessLogic(ICoreObject coreObject)
        {
            ((IBusinessLogicConnector)coreObject).SetBusinessLogic(Dlcs.BlockService, null);
        }

        /// <summary>
        /// Fetches the block logic from the connector and checks its idents. The check result is
        /// then passed to AdaptIdents. Both steps run while the ident manager is registered in
        /// timestamp-observer mode, and the registration ends when the using block is disposed.
        /// </summary>
        private void UpdateIdents(ICoreObject coreObject)
        {
            var logicBlock = ((IBusinessLogicConnector)coreObject).GetBusinessLogic(Dlcs.BlockService) as IBlock;

            // Check the valid state:
            using (logicBlock.IdentManager.Register(IdentManagerRegisterMode.AttachTimeStampObserver))
            {
                var result = logicBlock.IdentManager.CheckIdents();
                // Start new id management:
                logicBlock.IdentManager.AdaptIdents(result);
            }
        }

        /// <summary>
        /// Sets the block attribute Failsafe, HasFailsafeIntent and IsFailSafe all to the same
        /// value on each core object. If a block lacks its logic or its attribute set, the method
        /// throws. Blocks handled before that point keep their new values.
        /// </summary>
        private void ChangeAllFAttributes(IEnumerable<ICoreObject> fBlocks, bool enable)
        {
            foreach (var coreObject in fBlocks)
            {
                var blockLogic = (IecplUtilities.GetBusinessLogicBlock(coreObject)) as IBlock;
                if (blockLogic == null)
                {
                    throw new InvalidOperationException("The spl block object could not be retrieved!");
                }

                // The block attribute is changed inside the timestamp LockoutChanges scope. The
                // scope is released right after this single change.
                using (blockLogic.TimeStamps.LockoutChanges())
                {
                    blockLogic.SetBlockAttribute(BlockAttribute.Failsafe, enable);
                }

                var fAttributes = coreObject.GetAttributeSet<IFailSafe>();
                if (fAttributes == null)
                {
                    throw new InvalidOperationException("The IFailSafe attribute could not be retrieved!");
                }

                // Both flags take the same value, so intent and state never differ after this
                // call.
                fAttributes.HasFailsafeIntent = enable;
                fAttributes.IsFailSafe = enable;
            }
        }
        #endregion private helper methods

    } // end class
}
