/*
 * Builds the functional elements of a three-level signature tree: a root container, consumer
 * containers under it, and consumer elements under those. Every element created here gets the
 * signature factory passed to the constructor. Consumer elements also get a data accessor, and
 * choosing that accessor is the only step a subclass supplies. The element factory and tree
 * creator handed out here receive this same instance, so they share its state.
 */
using System;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    internal abstract class BaseOpcUaConsumerFunctionalSignatureBlFactory : IOpcUaConsumerFunctionalSignatureBlFactory
    {
        /// <summary>
        /// Starts null and is filled on the first call to GetFunctionalElementFactory, so it cannot
        /// be readonly.
        /// </summary>
        private IOpcUaConsumerFunctionalElementFactory m_FunctionalElementFactory;

        private readonly IFSignatureFactory m_SignatureFactory;
        /// <summary>
        /// Protected so that subclasses can pass it to the data accessors they build.
        /// </summary>
        protected readonly IDataMemberResolver m_DataMemberResolver;

        public BaseOpcUaConsumerFunctionalSignatureBlFactory(IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver)
        {
            // Both dependencies are required: a null argument fails here rather than later, when
            // an element is built.
            m_SignatureFactory = signatureFactory ?? throw new ArgumentNullException(nameof(signatureFactory));
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
        }

        public IOpcUaConsumerFunctionalElementFactory GetFunctionalElementFactory()
        {
            // The first call builds the element factory with this instance as its argument and
            // stores it; later calls return that same object.
            return m_FunctionalElementFactory
                ?? (m_FunctionalElementFactory = new OpcUaConsumerFunctionalElementFactory(this));
        }

        public IOpcUaConsumerTreeCreator GetTreeCreator()
        {
            // A new tree creator is made on every call, but all of them share the one cached
            // element factory.
            return new OpcUaConsumerTreeCreator(GetFunctionalElementFactory());
        }

        protected abstract IOpcUaConsumerDataAccessor GetOpcUaConsumerDataAccessor(IFOpcUaConsumer fOpcUaConsumer, IFRuntimegroup runtimegroup);

        public IOpcUaRootContainerFunctionalElement CreateFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            // The root starts with an empty ordered dictionary, keyed by object, for the general
            // containers placed under it.
            return new OpcUaRootContainerFunctionalElement(
                runtimegroupFeTree,
                m_SignatureFactory,
                new OrderedKeyDictionary<object, IOpcUaGeneralContainerFunctionalElement>());
        }
        public IOpcUaConsumerContainerFunctionalElement CreateFOpcUaConsumerContainerFunctionalElement(IOpcUaRootContainerFunctionalElement generalContainerFunctionalElement)
        {
            return new OpcUaConsumerContainerFunctionalElement(
                generalContainerFunctionalElement,
                m_SignatureFactory,
                new OrderedKeyDictionary<object, IOpcUaConsumerFunctionalElement>());
        }

        /// <summary>
        /// The accessor comes from the subclass override of GetOpcUaConsumerDataAccessor, such as
        /// the coded or plain variant, and the consumer and runtimegroup are passed only to that
        /// override.
        /// </summary>
        public IOpcUaConsumerFunctionalElement CreateFOpcUaConsumerFunctionalElement(IOpcUaConsumerContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, IFRuntimegroup runtimegroup)
        {
            return new OpcUaConsumerFunctionalElement(
                parentElement,
                m_SignatureFactory,
                GetOpcUaConsumerDataAccessor(opcUaConsumer, runtimegroup));
        }
    }
}
