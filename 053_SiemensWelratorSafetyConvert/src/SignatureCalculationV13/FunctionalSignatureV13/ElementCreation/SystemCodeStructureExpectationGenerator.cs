/*
 * Builds the expected functional structure of the safety system code. It loads driver signature
 * templates from an XML file through the file service, creates the FOB generator, and runs one
 * module structure generator per module. Modules with both input and output channels get the
 * bidirectional generator, all other modules the single-direction one. Finally the FOB's code
 * content is transformed into functional elements under the parent element. The one
 * ICoverTransformNeededDeterminer is handed to every module generator, so cover deduplication
 * spans all modules and every later call on the same instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using System.Collections.Generic;
using Siemens.Automation.Basics.FileService;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class SystemCodeStructureExpectationGenerator : ISystemCodeStructureExpectationGenerator
    {
        #region Constructor
        public SystemCodeStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, ICoverTransformNeededDeterminer coverTransformNeededDeterminer)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }

            if (coverTransformNeededDeterminer == null)
            {
                throw new ArgumentNullException("coverTransformNeededDeterminer");
            }

            FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            m_CoverTransformNeededDeterminer = coverTransformNeededDeterminer;

            // Sets up the module mapping once. Its lambdas read FobCodeExpectationGenerator only
            // when invoked, not here.
            InitDecisionLogic();
        }
        #endregion


        #region Public/protected methods
        public void GenerateSystemCodeStructure(IContainerFunctionalElement parentElement, IEnumerable<IDiverseFModule> modules, IFOrganisationBlock fob)
        {
            // Leaves an array as is and copies any other sequence. A null sequence makes ToArray
            // throw ArgumentNullException.
            modules = modules as IDiverseFModule[] ?? modules.ToArray();
            // The template file is read and deserialized again on every call.
            var driverTemplateAccess = new DriverTemplateAccess(LoadDriverSignatureStructure());
            // Must be assigned before the loop, because the mapping lambdas pass this property to
            // the module generator factories at the moment they run.
            FobCodeExpectationGenerator = FunctionalSignatureBlFactory.GetFobCodeExpectationGenerator(driverTemplateAccess, fob);
            foreach (var diverseFModule in modules)
            {
                // A new module generator is created for each module, sharing this call's
                // templates, the FOB generator and the determiner.
                this.GetModuleStructureExpectationGenerator(diverseFModule, driverTemplateAccess).GenerateForModule(parentElement, diverseFModule);
            }

            // Runs only after all modules have been processed. The cast yields null if the
            // factory's FOB generator does not implement IBlockInfoAccessor.
            FunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer().Transform(parentElement, FobCodeExpectationGenerator.LocalCodeContent, FobCodeExpectationGenerator as IBlockInfoAccessor);
        }
        #endregion

        #region Public/protected properties
        private IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory
        {
            get;
        }

        private IFobCodeExpectationGenerator FobCodeExpectationGenerator
        {
            get;
            set;
        }
        #endregion


        #region Private Methods
        private IModuleStructureExpectationGenerator GetModuleStructureExpectationGenerator(IDiverseFModule module, IDriverTemplateAccess driverTemplateAccess)
        {
            // A module with both directions also satisfies the second predicate, so the result
            // depends on the bidirectional entry being enumerated first. A null module fails
            // inside the first predicate.
            return m_ModuleStructureExpectationGeneratorMappings.First(mapping => mapping.Key.Invoke(module)).Value.Invoke(driverTemplateAccess);
        }

        private void InitDecisionLogic()
        {
            // The second predicate matches any non-null module and acts as the single-direction
            // fallback.
            m_ModuleStructureExpectationGeneratorMappings = new Dictionary<Predicate<IDiverseFModule>, Func<IDriverTemplateAccess, IModuleStructureExpectationGenerator>>
                                                                {
                                                                    {module => module.HasInputChannels && module.HasOutputChannels, driverTemplateAccess => FunctionalSignatureBlFactory.GetBiDirectionModuleStructureExpectationGenerator(driverTemplateAccess, FobCodeExpectationGenerator, m_CoverTransformNeededDeterminer)},
                                                                    {module => module != null, driverTemplateAccess => FunctionalSignatureBlFactory.GetSingleDirectionModuleStructureExpectationGenerator(driverTemplateAccess, FobCodeExpectationGenerator, m_CoverTransformNeededDeterminer)}
                                                                };
        }

        private IDriverSignatureTemplates LoadDriverSignatureStructure()
        {
            // Deserialization finishes inside the using block, so the stream can be disposed right
            // after.
            using (var fileStream = GetFileStream())
            {
                return Deserialize(fileStream);
            }
        }

        private Stream GetFileStream()
        {
            FilePath resolveDataFile = ResolveDataFile();
            return FileServiceFacade.FileService.ReadFile(resolveDataFile);
        }

        private FilePath ResolveDataFile()
        {
            var filePath = FilePath.CreateFilePath(default(FileServiceStrategy), XmlFilePath);
            var fileEntries = FileServiceFacade.FileService.GetFiles(filePath, XmlFileName);
            // Throws InvalidOperationException when several entries match. No match is reported as
            // a FunctionalSignatureException naming the file.
            var entry = fileEntries.SingleOrDefault();
            if (entry == null)
            {
                throw new FunctionalSignatureException(string.Format("The file {0} could not be found.", XmlFileName));
            }
            return entry;
        }

        private IDriverSignatureTemplates Deserialize(Stream xml)
        {
            var deserializer = new XmlSerializer(typeof(DriverSignatureTemplates));
            // Deserializes into the concrete DriverSignatureTemplates type and returns it through
            // its interface.
            return (IDriverSignatureTemplates)deserializer.Deserialize(XmlReader.Create(xml));
        }
        #endregion

        private IDictionary<Predicate<IDiverseFModule>, Func<IDriverTemplateAccess, IModuleStructureExpectationGenerator>> m_ModuleStructureExpectationGeneratorMappings;
        private readonly ICoverTransformNeededDeterminer m_CoverTransformNeededDeterminer;
        /// <summary>
        /// Relative directory handed to FilePath.CreateFilePath and searched for XmlFileName.
        /// </summary>
        private const string XmlFilePath = @"data\S7FP\Convert\DriverVerificationV13";
        private const string XmlFileName = @"DriverSignatureTemplates_V13.xml";
    }
}
