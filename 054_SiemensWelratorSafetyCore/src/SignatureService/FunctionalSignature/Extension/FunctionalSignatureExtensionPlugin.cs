/*
 * Publishes exactly one default coded and one default plain system signature extension, and no
 * functional signature extensions. The two non-empty properties are iterators, so their bodies run
 * only when the sequence is enumerated. The first enumeration creates the extension, and later
 * enumerations yield that same cached object.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.CrossReferenceResolver;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  /// <summary>
  /// Represents the functional signature extension plugin.
  /// </summary>
  [SuppressMessage("ReSharper", "RedundantNameQualifier", Justification = "For clarity in file")]
  internal class FunctionalSignatureExtensionPlugin : IFunctionalSignatureExtensionPlugin
  {
    private IPlainSystemSignatureExtension m_DefaultPlainSystemSignatureExtension;

    private ICodedSystemSignatureExtension m_DefaultCodedSystemSignatureExtension;


    public IEnumerable<ICodedSystemSignatureExtension> CodedSystemSignatureExtensions
    {
      // Because of yield return, reading the property alone creates nothing. Enumerating it yields
      // one element and builds the extension only if none is cached yet.
      get { yield return this.m_DefaultCodedSystemSignatureExtension ?? (this.m_DefaultCodedSystemSignatureExtension = new DefaultCodedSystemSignatureExtension()); }
    }

    public IEnumerable<IPlainSystemSignatureExtension> PlainSystemSignatureExtensions
    {
      get { yield return this.m_DefaultPlainSystemSignatureExtension ?? (this.m_DefaultPlainSystemSignatureExtension = new DefaultPlainSystemSignatureExtension()); }
    }

    public IEnumerable<IPlainFunctionalSignatureExtension> PlainFunctionalSignatureExtension
    {
      get { return Enumerable.Empty<IPlainFunctionalSignatureExtension>(); }
    }

    public IEnumerable<ICodedFunctionalSignatureExtension> CodedFunctionalSignatureExtension
    {
      get { return Enumerable.Empty<ICodedFunctionalSignatureExtension>(); }
    }
  }
}
