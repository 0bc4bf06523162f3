/*
 * Carries what an extension is handed during signature creation: a required factory and an
 * optional source tree provider, both fixed at construction.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.CrossReferenceResolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Manager;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal class FunctionalSignatureExtensionContext : IFunctionalSignatureExtensionContext
  {
    public IFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }

    public bool HasSourceTreeProvider => this.SourceTreeProvider != null;

    public ISourceTreeProvider SourceTreeProvider { get; }


    public FunctionalSignatureExtensionContext(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ISourceTreeProvider sourceTreeProvider = null)
    {
      // A null factory fails right here with ArgumentNullException, so
      // FunctionalSignatureBlFactory is never null. The provider may be null, and
      // HasSourceTreeProvider then reports false.
      this.FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
      this.SourceTreeProvider = sourceTreeProvider;
    }
  }
}
