/*
 * Contract for an incremental CRC over mixed inputs: start with CalcFuncSigCRC_Begin, feed uint,
 * ulong, string, byte or signature values through the NextValue overloads, then finish with
 * CalcFuncSigCRC_End; CurrentValue exposes the running result.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureCrc
    {
        void CalcFuncSigCRC_Begin();
        IFSignatureValue CalcFuncSigCRC_NextValue(IFSignatureValue nextValue);
        IFSignatureValue CalcFuncSigCRC_NextValue(uint nextValue);
        IFSignatureValue CalcFuncSigCRC_NextValue(ulong nextValue);
        IFSignatureValue CalcFuncSigCRC_NextValue(string nextValue);
        IFSignatureValue CalcFuncSigCRC_NextValue(byte nextValue);
        IFSignatureValue CalcFuncSigCRC_End();
        IFSignatureValue CurrentValue { get; }
        /// <summary>
        /// Returns a separate IFSignatureCrc instance, so a nested calculation does not have to
        /// share this one's running state.
        /// </summary>
        IFSignatureCrc CreateNew();
        int ByteCount { get; }
    }
}
