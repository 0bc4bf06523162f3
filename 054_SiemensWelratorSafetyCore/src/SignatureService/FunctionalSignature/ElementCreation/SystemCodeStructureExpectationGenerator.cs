/*
 * Builds the expected system code structure under a parent functional element. Each call loads the
 * driver signature templates XML, creates the F-organisation block accessor, and runs a structure
 * generator for each module and each used communication. Extension plugins run after that. Finally
 * the block's code content is transformed into functional elements. Module and communication
 * generators all receive the same block template object, which is held in a property. The module
 * mapping lambdas read that property when they run, so it has to be set before any generator is
 * created.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.Basics.FileService;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ExpectationTransformation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    internal class SystemCodeStructureExpectationGenerator : ISystemCodeStructureExpectationGenerator
    {
        /// <summary>
        /// Resolved relative to the automation base directory by the file service.
        /// </summary>
        private const string XmlFilePath =
            @"data\S7FP\BusinessLogic\DriverVerification";

        private const string XmlFileName = "DriverSignatureTemplates.xml";

        /// <summary>
        /// The bidirectional predicate comes first, and the second accepts any non-null module. A
        /// module with both input and output channels matches both, so the entry order decides
        /// which generator it gets.
        /// </summary>
        private IDictionary<Predicate<IDiverseFModule>, Func<IDriverTemplateAccess, string, IModuleStructureExpectationGenerator>>
            m_ModuleStructureExpectationGeneratorMappings;

        private readonly IIoCoverTransformNeededDeterminer m_CoverTransformNeededDeterminer;

        private readonly IFLinkCoverTransformNeededDeterminer m_CommunicationCoverTransformNeededDeterminer;

        private readonly IEnumerable<IFunctionalSignatureExtensionPlugin> m_ExtensionPlugins;

        private readonly IPlainTree m_PlainTree;

        public SystemCodeStructureExpectationGenerator(
            IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer, IPlainTree plainTree,
            IFLinkCoverTransformNeededDeterminer communicationCoverTransformNeededDeterminer,
            IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            }

            if (coverTransformNeededDeterminer == null)
            {
                throw new ArgumentNullException(nameof(coverTransformNeededDeterminer));
            }

            if (plainTree == null)
            {
                throw new ArgumentNullException(nameof(plainTree));
            }

            this.FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            this.m_CoverTransformNeededDeterminer = coverTransformNeededDeterminer;
            this.m_PlainTree = plainTree;
            this.m_CommunicationCoverTransformNeededDeterminer =
                communicationCoverTransformNeededDeterminer ??
                throw new ArgumentNullException(nameof(communicationCoverTransformNeededDeterminer));
            this.m_ExtensionPlugins = extensionPlugins ?? throw new ArgumentNullException(nameof(extensionPlugins));
            this.InitDecisionLogic();
        }

        public void GenerateSystemCodeStructure(
            IContainerFunctionalElement parentElement, IEnumerable<IDiverseFModule> modules,
            IEnumerable<IFCommunication> usedCommunications, IFOrganisationBlock fob)
        {
            // The modules are turned into an array once, or the array is reused if they already
            // are one.
            modules = modules as IDiverseFModule[] ?? modules.ToArray();
            // The template XML is read and deserialized on every call, not cached.
            var driverTemplateAccess = new DriverTemplateAccess(this.LoadDriverSignatureStructure());

            // The accessor returned by the factory has to implement ICodeTemplateExtendable.
            // Otherwise the property becomes null and the later calls on it fail.
            this.FobCodeTemplateExtendable = this.FunctionalSignatureBlFactory.GetFobBlockInfoAccessor(
                driverTemplateAccess, fob, this.m_PlainTree) as ICodeTemplateExtendable;

            // Every module generator uses the safety system version from the F-organisation
            // block's CPU program settings.
            foreach (var module in modules)
            {
                this.GetModuleStructureExpectationGenerator(
                        module,
                        driverTemplateAccess,
                        fob.FCpu.FProgramSettings.SafetySystemVersion)
                    .GenerateForModule(parentElement, module);
            }

            // A new generator is created for each communication, and all of them share the same
            // block template and determiner.
            foreach (var usedCommunication in usedCommunications)
            {
                this.FunctionalSignatureBlFactory.GetFLinkStructureExpectationGenerator(driverTemplateAccess,
                        this.FobCodeTemplateExtendable, this.m_CommunicationCoverTransformNeededDeterminer)
                    .GenerateForFLinkCommunication(parentElement, usedCommunication,
                        fob.FCpu.FProgramSettings.SafetySystemVersion);
            }

            // Extensions run after module and communication generation and get the same block
            // template object.
            this.GenerateFromExtensions(parentElement, fob, driverTemplateAccess);

            // Registers the block accessor as the overwritable IBlockInfoAccessor context for the
            // transformation.
            var contextElements = new List<IContextElement>
            {
                ContextElement.CreateContextElement(typeof(IBlockInfoAccessor),
                    this.FobCodeTemplateExtendable, overwritable: true)
            };

            // The filtered content is reset before LocalCodeContent is read for the transform.
            this.FobCodeTemplateExtendable.ResetFilteredLocalContent();
            this.FunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer().Transform(
                parentElement, this.FobCodeTemplateExtendable.LocalCodeContent, contextElements);
        }

        private void GenerateFromExtensions(IContainerFunctionalElement parentElement, IFOrganisationBlock fob,
            IDriverTemplateAccess driverTemplateAccess)
        {
            var functionalSignatureContext =
                this.FunctionalSignatureBlFactory.GetFunctionalSignatureExtensionContext(this.m_PlainTree);
            // Each extension of each plugin generates its expectations once, in plugin order.
            this.m_ExtensionPlugins.ForEach(p => p.PlainSystemSignatureExtensions.ForEach(t =>
                t.GetCodeStructureExpectationGeneratorPlugin().GenerateExpectation(fob.FCpu, functionalSignatureContext,
                    parentElement,
                    driverTemplateAccess, this.FobCodeTemplateExtendable)));
        }

        private IModuleStructureExpectationGenerator GetModuleStructureExpectationGenerator(IDiverseFModule module,
            IDriverTemplateAccess driverTemplateAccess, string safetySystemversion)
        {
            // First throws InvalidOperationException when no predicate matches the module.
            return this.m_ModuleStructureExpectationGeneratorMappings
                .First(t => t.Key(module)).Value(driverTemplateAccess, safetySystemversion);
        }

        /// <summary>
        /// Called from the constructor, when FobCodeTemplateExtendable is still unset. The lambdas
        /// capture this, so they read the property only when they are invoked during generation.
        /// </summary>
        private void InitDecisionLogic()
        {
            this.m_ModuleStructureExpectationGeneratorMappings = new Dictionary<Predicate<IDiverseFModule>, Func<IDriverTemplateAccess, string, IModuleStructureExpectationGenerator>>
            {
                {
                    module => module.HasInputChannels && module.HasOutputChannels,
                    (driverTemplateAccess, safetySystemversion) => this.FunctionalSignatureBlFactory
                        .GetBiDirectionModuleStructureExpectationGenerator(driverTemplateAccess, this.FobCodeTemplateExtendable,
                            this.m_CoverTransformNeededDeterminer, safetySystemversion)
                },
                {
                    module => module != null, (driverTemplateAccess, safetySystemversion) =>
                        this.FunctionalSignatureBlFactory.GetSingleDirectionModuleStructureExpectationGenerator(
                            driverTemplateAccess, this.FobCodeTemplateExtendable,
                            this.m_CoverTransformNeededDeterminer, safetySystemversion)
                }
            };
        }

        private IDriverSignatureTemplates LoadDriverSignatureStructure()
        {
            // The stream is disposed once deserialization has returned.
            using (var stream = this.GetFileStream())
            {
                return this.Deserialize(stream);
            }
        }

        private Stream GetFileStream()
        {
            return FileServiceFacade.FileService.ReadFile(this.ResolveDataFile());
        }

        private FilePath ResolveDataFile()
        {
            // No match gives null and raises the exception below. More than one matching file
            // makes SingleOrDefault throw InvalidOperationException.
            var file = FileServiceFacade.FileService
                .GetFiles(FilePath.CreateFilePath(FileServiceStrategy.RelativeToAutomationBase, XmlFilePath),
                    XmlFileName)
                .SingleOrDefault();
            if (file == null)
            {
                throw new FunctionalSignatureException(@"The file DriverSignatureTemplates.xml could not be found.");
            }

            return file;
        }

        private IDriverSignatureTemplates Deserialize(Stream xml)
        {
            var xmlSerializer = new XmlSerializer(typeof(DriverSignatureTemplates));
            // Deserializes as the concrete DriverSignatureTemplates type and returns it through
            // its interface.
            return (IDriverSignatureTemplates) xmlSerializer.Deserialize(XmlReader.Create(xml));
        }

        private IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
        private ICodeTemplateExtendable FobCodeTemplateExtendable { get; set; }
    }
}
