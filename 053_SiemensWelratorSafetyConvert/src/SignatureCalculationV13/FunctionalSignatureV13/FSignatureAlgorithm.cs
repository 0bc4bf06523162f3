namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// The signature algorithm.
    /// </summary>
     public enum FSignatureAlgorithm { CRC32, CRC64 }

    /// <summary>
    /// Bit width of the signature. The two values pair with CRC32 and CRC64.
    /// </summary>
    public enum FSignatureBitWidth { Bits32, Bits64 }
}
