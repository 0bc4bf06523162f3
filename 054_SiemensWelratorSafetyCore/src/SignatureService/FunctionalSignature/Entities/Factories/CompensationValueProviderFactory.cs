/*
 * Hands out compensation value providers per functional element type from a table built once in
 * the constructor, falling back to one shared dummy provider for types without an entry. The
 * constructor checks and stores the CPU, settings, know-how factory and signature value factory,
 * then calls Initialize, which passes them with the path type on to the providers. The interface
 * provider is created on the first request and then reused.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories
{
    internal class CompensationValueProviderFactory : ICompensationValueProviderFactory
    {
        private readonly IFCpu m_Cpu;
        private readonly FSignaturePathType m_PathType;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IFSignatureValueFactory m_SignatureValueFactory;

        private IDictionary<FunctionalElementType, IFSignatureCompensationValueProvider> m_CompensationValueProviders;
        /// <summary>
        /// Shared by every type missing from the table, so GetFSignatureCompensationValueProvider
        /// never returns null.
        /// </summary>
        private readonly IFSignatureCompensationValueProvider m_DefaultProvider = new FSignatureCompensationValueProviderDummy();
        private IInterfaceCompensationValueProvider m_InterfaceCompensationValueProvider;

        public CompensationValueProviderFactory(IFCpu cpu, FSignaturePathType pathType, IFailsafeDevSetting failsafeDevSetting, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFSignatureValueFactory signatureValueFactory)
        {
            // pathType is an enum value and not checked; the other four arguments throw
            // ArgumentNullException when null.
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException("failsafeDevSetting");
            }

            if (failsafeKnowHowFactory == null)
            {
                throw new ArgumentNullException("failsafeKnowHowFactory");
            }

            if (signatureValueFactory == null)
            {
                throw new ArgumentNullException("signatureValueFactory");
            }

            this.m_Cpu = cpu;
            this.m_PathType = pathType;
            this.m_FailsafeDevSetting = failsafeDevSetting;
            this.m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            this.m_SignatureValueFactory = signatureValueFactory;
            // Must stay after the assignments, because the providers built in Initialize receive
            // these fields and would get nulls if it ran earlier.
            this.Initialize();
        }

        public IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider(FunctionalElementType functionalElementType)
        {         
            // Example: CodeBlock returns the block-storage provider from the table, while Flow,
            // which has no entry, returns m_DefaultProvider.
            if (m_CompensationValueProviders.ContainsKey(functionalElementType))
            {
                return m_CompensationValueProviders[functionalElementType];
            }

            return m_DefaultProvider;
        }

        public IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider()
        {
            // Built on the first call from the settings alone and kept in the field, so later
            // calls return that same instance.
            return m_InterfaceCompensationValueProvider ?? (m_InterfaceCompensationValueProvider = new InterfaceCompensationValueProviderKLB(m_FailsafeDevSetting));
        }

        private void Initialize()
        {
            // Exactly three types get real providers; CodeBlock and DataBlock each get their own
            // FSignatureCompensationValueProviderBlockStorage built from the same arguments, and
            // only the CodedLibrarySourceBlock provider also receives the know-how factory.
            this.m_CompensationValueProviders = new Dictionary<FunctionalElementType, IFSignatureCompensationValueProvider>
                {
                    {
                        FunctionalElementType.CodedLibrarySourceBlock,
                        new FSignatureCompensationValueProviderKlb(m_Cpu, m_FailsafeKnowHowFactory, m_SignatureValueFactory, m_FailsafeDevSetting, this.m_PathType)
                    },
                    {
                        FunctionalElementType.CodeBlock,
                        new FSignatureCompensationValueProviderBlockStorage(this.m_Cpu, this.m_SignatureValueFactory, m_FailsafeDevSetting, this.m_PathType)
                    },
                    {
                        FunctionalElementType.DataBlock,
                        new FSignatureCompensationValueProviderBlockStorage(this.m_Cpu, this.m_SignatureValueFactory, m_FailsafeDevSetting, this.m_PathType)
                    },
                };
        }
    }
}
