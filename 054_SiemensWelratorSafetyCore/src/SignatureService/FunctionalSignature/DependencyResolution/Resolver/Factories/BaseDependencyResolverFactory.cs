/*
 * Builds and serves the table that maps each FunctionalElementType to the IDependencyResolver
 * handling it. The constructor only stores the factories, the developer setting and the extension
 * plugins. The table is built on first access of ResolverMappings by the virtual Initialize, which
 * creates one resolver per built-in type and then lets plugins add or replace entries.
 * GetDependencyResolver looks up an element's FEType in that table and throws for a type with no
 * entry. Derived factories extend the table by overriding Initialize.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories
{
    /// <summary>
    ///   Base dependency resolver factory.
    /// </summary>
    internal class BaseDependencyResolverFactory : IDependencyResolverFactory
    {
        /// <summary>
        /// Read only while the table is built, to set one flag of the UserKnowHowProtectionBlock
        /// resolver, so changes to the setting after the first table access do not reach that
        /// resolver.
        /// </summary>
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        ///   Gets or sets the factory, which instances FunctionalElements.
        /// </summary>
        public IFunctionalElementFactory FeFactory { get; private set; }

        /// <summary>
        ///   Gets or sets the factory, which instances FunctionalSignatures.
        /// </summary>
        public IFSignatureFactory FSignatureFactory { get; private set; }

        /// <summary>
        ///   Gets or sets the factory, which instances FunctionalSignatureParts.
        /// </summary>
        public IFSignaturePartFactory FSignaturePartFactory { get; private set; }

        /// <summary>
        /// Plugins whose plain signature extensions contribute extra resolver mappings; they are
        /// enumerated once, when the table is built.
        /// </summary>
        private IEnumerable<IFunctionalSignatureExtensionPlugin> m_ExtensionPlugins;
        /// <summary>
        /// Stays null until the first ResolverMappings access, and any Initialize must assign it
        /// before anything reads ResolverMappings.
        /// </summary>
        private IDictionary<FunctionalElementType, IDependencyResolver> m_ResolverMappings;
        /// <summary>
        ///   Gets the mappings between the different resolvers and their corresponing representative FunctionalElementTypes.
        /// </summary>
        protected IDictionary<FunctionalElementType, IDependencyResolver> ResolverMappings
        {
            get
            {
                // Because the table is built here rather than in the constructor, an overriding
                // Initialize runs on a fully constructed derived object.
                if (m_ResolverMappings == null)
                {
                    Initialize();
                }
                return m_ResolverMappings;
            }
        }

        /// <summary>
        /// Every argument is required, and any null throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public BaseDependencyResolverFactory(IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory, IFailsafeDevSetting failsafeDevSetting, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            this.m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException("failsafeDevSetting");
            this.m_ExtensionPlugins = extensionPlugins ?? throw new ArgumentNullException("extensionPlugins");

            this.FeFactory = feFactory ?? throw new ArgumentNullException("feFactory");
            this.FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException("fSignatureFactory");
            this.FSignaturePartFactory = fSignaturePartFactory ?? throw new ArgumentNullException("fSignaturePartFactory");
        }

        /// <summary>
        /// Overrides must call this first, since it creates the dictionary they then extend.
        /// </summary>
        protected virtual void Initialize()
        {
            // Assigning a fresh dictionary replaces any earlier table, so each run of Initialize
            // creates new resolver instances. Only the UserKnowHowProtectionBlock resolver takes
            // an extra argument: whether the developer setting
            // ComputeSignatureEvenForLockedBlocks_for_compensation is active.
            m_ResolverMappings = new Dictionary<FunctionalElementType, IDependencyResolver>
            {            
                {FunctionalElementType.ReferenceObject, new ReferenceObjectDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.DBStateReferenceObject, new DBStateReferenceObjectDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.CodeBlock, new CodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.DataBlock, new DataBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.CodedLibrarySourceBlock, new CodedLibrarySourceBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.LibCodeBlock, new LibraryCodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.Runtimegroup, new RuntimegroupDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.FOB, new FOrganisationBlockResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.FProgram, new FProgramDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.GlobalReference, new GlobalReferencesDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.DedicatedReference, new DedicatedReferencesDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.SystemBlocks, new SystemBlocksDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.SystemCodeBlock, new SystemCodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.SystemDataBlock, new SystemDataBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.ImpactData, new ImpactDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.DBStateImpact, new DBStateImpactDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.CalledBlock, new CalledBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.Flow, new FlowDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.CompileSignatureCodeBlock, new CompileSignatureCodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.IoWirings, new IoWiringsDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.Group, new GroupDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.Operation, new OperationDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.Operator, new OperatorDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.Operand, new OperandDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                { FunctionalElementType.UserKnowHowProtectionBlock, new UserKnowHowCodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory, this.m_FailsafeDevSetting.IsDeveloperSettingActive(Siemens.Welrator.Safety.Interface.DevelopmentSettings.ComputeSignatureEvenForLockedBlocks_for_compensation)) },
                {FunctionalElementType.RestoredReferenceObject, new RestoredReferenceObjectDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.FCommunicationsContainer, new FCommunicationsContainerDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.FCommunication, new FCommunicationDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.FModuleInitDataContainer, new FModuleInitDataContainerDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)},
                {FunctionalElementType.FModuleInitData, new FModuleInitDataResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory)}
            };

            // Plugin mappings are applied after the built-in entries, so they can override them by
            // type.
            AddResolverMappingsFromExtensionPlugins();
        }

        private void AddResolverMappingsFromExtensionPlugins()
        {
            // One context, built from the part factory's FunctionalSignatureBlFactory, is shared
            // by every plugin extension queried below.
            var context = new FunctionalSignatureExtensionContext(FSignaturePartFactory.FunctionalSignatureBlFactory, null);
            m_ExtensionPlugins.ForEach(t =>
            {
                t.PlainFunctionalSignatureExtension.ForEach(e =>
                {
                    e.GetDependencyResolverMappingsPlugin(context).DependencyResolverMappings.ForEach(m =>
                    {
                        // The indexer adds a new type or replaces an existing resolver, and the
                        // mapping applied last for a type wins. For example, if the built-in
                        // CodeBlock entry exists and two plugins also map CodeBlock, the second
                        // plugin's resolver ends up in the table.
                        m_ResolverMappings[m.Item1] = m.Item2;
                    });
                });
            });
        }

        /// <summary>
        ///   Gets the correspodning dependency resolver, which fits to the given element.
        ///   Use this after getting a new FunctionalElementType.
        /// </summary>
        /// <param name="fElement">The FunctionalElement, which will be resolved later.</param>
        /// <returns>A IdependencyResolver implementing class.</returns>
        public virtual IDependencyResolver GetDependencyResolver(IFunctionalElement fElement)
        {
            // The first call builds the table through the getter. A null fElement throws
            // NullReferenceException when FEType is read.
            if (ResolverMappings.ContainsKey(fElement.FEType))
            {
                return ResolverMappings[fElement.FEType];
            }
            // An unmapped type is a hard error whose message names the type. For example, a base
            // factory without the attributed entries meeting a Label element throws "No
            // dependencyresolver defined for FEType Label".
            throw new FunctionalSignatureException(string.Format("No dependencyresolver defined for FEType {0}", fElement.FEType));
        }
    }
}
