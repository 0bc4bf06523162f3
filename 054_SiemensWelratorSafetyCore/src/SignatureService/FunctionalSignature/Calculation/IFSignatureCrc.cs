/*
 * Incremental CRC for functional signatures. Start with CalcFuncSigCRC_Begin, feed uint, ulong,
 * string, byte or signature values through the NextValue overloads, then finish with
 * CalcFuncSigCRC_End. CreateNew returns a further calculator instance.
 */
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IFSignatureCrc
    {
        void CalcFuncSigCRC_Begin();

        IFSignatureValue CalcFuncSigCRC_NextValue(IFSignatureValue nextValue);

        IFSignatureValue CalcFuncSigCRC_NextValue(uint nextValue);

        IFSignatureValue CalcFuncSigCRC_NextValue(ulong nextValue);

        IFSignatureValue CalcFuncSigCRC_NextValue(string nextValue);

        IFSignatureValue CalcFuncSigCRC_NextValue(byte nextValue);

        /// <summary>
        /// enableZeroValues defaults to false, the same default PerformEndAction uses.
        /// </summary>
        IFSignatureValue CalcFuncSigCRC_End(bool enableZeroValues = false);

        void PerformEndAction(bool enableZeroValues = false);

        IFSignatureValue CurrentValue { get; }
        IFSignatureCrc CreateNew();
        int ByteCount { get; }
    }

}
