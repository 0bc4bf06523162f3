using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
  internal interface IFSignaturePartVisualizable
  {
    /// <summary>
    /// Name shown for this part in a dump.
    /// </summary>
    string ElementName { get; }
    /// <summary>
    /// True, if the element has a part signature.
    /// </summary>
    bool HasPartSignature { get; }
    /// <summary>
    /// A signature of the element e.g. for blocks a combination of block name, revision, length, ... .
    /// </summary>
    IFSignatureValue PartSignature { get; }
    /// <summary>
    /// The bit width of partSignature.
    /// </summary>
    FSignatureBitWidth BitWidth { get; }
    /// <summary>
    /// If the IFSignaturePart represents a static value this data contains it's data as a string value e.g. data could be 00 FF 00 or "The quick Brown fox jumps..." .
    /// </summary>
    string Data { get; }
    /// <summary>
    /// True, if this data exists.
    /// </summary>
    bool HasData { get; }
    /// <summary>
    /// This element may have a zero value as signature part. "A B" = 0 and "B A" = 1 have sig "00" and "01" = both not equal 0.
    /// </summary>
    bool MayHaveZeroValue { get; }
  }
}
