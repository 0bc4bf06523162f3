/*
 * Maps each functional element type to the dependency resolver that handles it and hands out that
 * resolver on request. The three factories given to the constructor are stored and passed to every
 * resolver, so all resolvers share them. Initialize builds the map lazily on the first read of
 * ResolverMappings, and each resolver is created once and reused for every element of its type.
 * GetDependencyResolver looks up the element's FEType in that map and returns null for types with
 * no entry.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver.Factories
{
    internal class BaseDependencyResolverFactory : IDependencyResolverFactory
    {
        public IFunctionalElementFactory FeFactory { get; private set; }

        public IFSignatureFactory FSignatureFactory { get; private set; }

        public IFSignaturePartFactory FSignaturePartFactory { get; private set; }

        /// <summary>
        /// While m_ResolverMappings is null, each read calls Initialize. Once it is set, the same
        /// dictionary is returned every time, so changes made to its entries by any caller are seen
        /// by all later lookups.
        /// </summary>
        protected Dictionary<FunctionalElementType, IDependencyResolver> ResolverMappings
        {
            get
            {
                if (this.m_ResolverMappings == null)
                {
                    this.Initialize();
                }
                return this.m_ResolverMappings;
            }
        }

        /// <summary>
        /// This field is private, so only Initialize in this class assigns it.
        /// </summary>
        private Dictionary<FunctionalElementType, IDependencyResolver> m_ResolverMappings;

        /// <summary>
        /// Each factory argument is checked in the order feFactory, fSignatureFactory,
        /// fSignaturePartFactory, and the first null one is reported by name in an
        /// ArgumentNullException.
        /// </summary>
        public BaseDependencyResolverFactory(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
        {
            if (feFactory == null)
            {
                throw new ArgumentNullException("feFactory");
            }
            if (fSignatureFactory == null)
            {
                throw new ArgumentNullException("fSignatureFactory");
            }
            if (fSignaturePartFactory == null)
            {
                throw new ArgumentNullException("fSignaturePartFactory");
            }
            this.FeFactory = feFactory;
            this.FSignatureFactory = fSignatureFactory;
            this.FSignaturePartFactory = fSignaturePartFactory;
        }

        /// <summary>
        /// An override cannot assign the private m_ResolverMappings. It must call base.Initialize
        /// to get a map and may then add or replace entries through ResolverMappings; if it skips
        /// the base call, the getter returns null.
        /// </summary>
        protected virtual void Initialize()
        {
            // Twenty element types are mapped, each to a resolver built with the same three
            // factories. A Dictionary initializer throws ArgumentException on a repeated key, so
            // each type may appear only once.
            this.m_ResolverMappings = new Dictionary<FunctionalElementType, IDependencyResolver>()
            {
                { FunctionalElementType.ReferenceObject, new ReferenceObjectDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.DBStateReferenceObject, new DBStateReferenceObjectDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.CodeBlock, new CodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.DataBlock, new DataBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.LibCodeBlock, new LibraryCodeBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },                
                { FunctionalElementType.Runtimegroup, new RuntimegroupDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.FOB, new FOrganisationBlockResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.FProgram, new FProgramDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.GlobalReference, new GlobalReferencesDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.DedicatedReference, new DedicatedReferencesDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.SystemBlocks, new SystemBlocksDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },                
                { FunctionalElementType.ImpactData, new ImpactDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.DBStateImpact, new DBStateImpactDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },                
                { FunctionalElementType.CalledBlock, new CalledBlockDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.Flow, new FlowDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.IoWirings, new IoWiringsDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.Group, new GroupDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.Operation, new OperationDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.Operator, new OperatorDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
                { FunctionalElementType.Operand, new OperandDependencyResolver(this.FeFactory, this.FSignatureFactory, this.FSignaturePartFactory) },
            };
        }

        #region BaseDependencyResolverFactory Members

        /// <summary>
        /// A null fElement throws NullReferenceException. A type with no entry, such as a
        /// FunctionalElementType value not listed in Initialize, yields null, which callers have to
        /// handle.
        /// </summary>
        public virtual IDependencyResolver GetDependencyResolver(IFunctionalElement fElement)
        {
            if (this.ResolverMappings.ContainsKey(fElement.FEType))
            {
                return this.ResolverMappings[fElement.FEType];
            }
            return null;
        }

        #endregion
    }
}
