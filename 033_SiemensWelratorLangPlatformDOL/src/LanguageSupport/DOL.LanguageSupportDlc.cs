using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Infrastructure.DI.LanguageService;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.Platform.DOL.LanguageSupport
{
    /// <summary>
    /// <see cref="LanguageServiceProviderFactoryDlc"/> implements the <see cref="ILanguageServiceProviderFactory"/> interface.
    /// It is used to create instances of <see cref="ILanguageServiceProvider"/> that are used to support working with language documents in TIA.
    /// </summary>
    internal class LanguageServiceProviderFactoryDlc : ILanguageServiceProviderFactory
    {
        /// <summary>
        /// Kept for the bootstrap, which is built once in the constructor.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;
        private readonly LanguageServiceBootstrap m_LanguageServiceBootstrap;

        public LanguageServiceProviderFactoryDlc(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_LanguageServiceBootstrap = new LanguageServiceBootstrap(m_WorkingContext); 
        }

        /// <inheritdoc />
        public ILanguageServiceProvider CreateLanguageServiceProvider(SplDocument splDocument)
        {
            var factory = m_LanguageServiceBootstrap.CreateLanguageServiceProviderFactory();
            return factory.CreateLanguageServiceProvider(splDocument);
        }
    }
}
