/*
 * Wraps an existing signature together with a reference type, so the same signature can be exposed
 * as a provider under a given kind of reference. Identifier, SignatureValue and AsPart are read
 * from the wrapped signature on each call, so they follow its later recalculation, and
 * GetFSignature returns the wrapped signature rather than the proxy.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
  internal class FSignatureProxy: IFSignatureProvider, IFSignatureVisualizable, IVisualizable
  {
    private readonly IFSignature m_Signature;

    public FSignatureProxy(IFSignature signature, FReferenceType referenceType)
    {
      // A null signature is rejected because every member forwards to it.
      if (signature == null) {
        throw new ArgumentNullException(nameof (signature));
      }
      m_Signature = signature;
      RefType = referenceType;
    }

    public string Identifier => m_Signature.Identifier;
    public IFSignatureValue SignatureValue => m_Signature.SignatureValue;

    public IFSignature GetFSignature()
    {
      return m_Signature;
    }

    public IFSignaturePart AsPart()
    {
      return m_Signature.AsPart();
    }

    public FReferenceType RefType { get; }
    FSignatureType IFSignatureVisualizable.SigType => m_Signature.SignatureType;

    string IFSignatureVisualizable.Name => ((IFSignatureVisualizable) m_Signature).Name;

    void IVisualizable.Visualize(IVisualizer visualizer, int level)
    {
      visualizer.Visualize(this, level);
    }
  }
}
