/*
 * Resolves the language services of a document through the working context's DLC resolver: every
 * provider the factory makes asks that same resolver, and the document only has to be non-null, so
 * all documents of one context see the same services.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

namespace Siemens.Welrator.Lang.Infrastructure.DI.LanguageService
{
    /// <summary>
    /// Builds the factory of the language service providers of a working context: the language
    /// services of a document are the services (DLCs) its working context resolves.
    /// </summary>
    internal class LanguageServiceBootstrap
    {
        /// <summary>
        /// Checked for null once in the constructor and shared by every factory this bootstrap
        /// creates.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        public LanguageServiceBootstrap(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        public ILanguageServiceProviderFactory CreateLanguageServiceProviderFactory()
        {
            return new Factory(m_WorkingContext);
        }

        private sealed class Factory : ILanguageServiceProviderFactory
        {
            private readonly IWorkingContext m_WorkingContext;

            public Factory(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext;
            }

            public ILanguageServiceProvider CreateLanguageServiceProvider(SplDocument splDocument)
            {
                if (splDocument == null)
                {
                    throw new ArgumentNullException(nameof(splDocument));
                }

                return new Provider(m_WorkingContext.DlcResolver);
            }
        }

        private sealed class Provider : ILanguageServiceProvider
        {
            private readonly IDlcResolver m_Resolver;

            public Provider(IDlcResolver resolver)
            {
                m_Resolver = resolver;
            }

            public T GetLanguageService<T>()
            {
                // Services are reference types; a value type is no service.
                if (typeof(T).IsValueType)
                {
                    // For example GetLanguageService<int>() gives 0 without asking the resolver.
                    return default(T);
                }

                // The parameterless generic Get is looked up and closed over T by reflection at
                // each call, and what it returns is cast to T; an exception thrown inside Get
                // arrives wrapped in a TargetInvocationException.
                return (T)typeof(IDlcResolver).GetMethod(nameof(IDlcResolver.Get), Type.EmptyTypes)
                    .MakeGenericMethod(typeof(T)).Invoke(m_Resolver, null);
            }
        }
    }
}
