/*
 * Compares two documents by whether each is used in the F program and by its formatted interface
 * signature. A side not used in the F program contributes the fixed text 0x00000000. A pair where
 * neither side is used returns equal at once with empty details, and a one-sided pair is compared
 * against that fixed text. The details give either the shared signature or both sides, each
 * described as not used, empty, or by its signature.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    internal class NvtDocumentCompare : IFullCompare<INvtDocumentInterfaceSignatureSupplement>
    {
        public FullCompareResult Compare(INvtDocumentInterfaceSignatureSupplement left, INvtDocumentInterfaceSignatureSupplement right)
        {
            var result = new MultiLanguageString(string.Empty);

            var isF = (left, right).CompareBy(nvt => nvt.UsedInFProgram);
            if (!isF.Left && !isF.Right)
            {
                return new FullCompareResult(true, result);
            }
            
            var interfaceSignatures = (left, right).CombinedCompareBy(isF, (nvt, isF) => 
                isF ? nvt.InterfaceSignatureUserFormatted : "0x00000000");
            
            // The equal message needs both sides used and a non-empty signature; an equal pair of
            // empty signatures goes on to the different message.
            if (interfaceSignatures.AreEqual && !string.IsNullOrEmpty(interfaceSignatures.Left) &&
                isF.Left && isF.Right)
            {
                var left2 = interfaceSignatures.Left;

                result.Append(new MultiLanguageString("MsgDataTypeInterfaceEqual", typeof(FailsafeCompareService), left2));
                return new FullCompareResult(true, result);
            }
            
            var leftPart = !isF.Left 
                ? new MultiLanguageString("MsgNoFailsafeUsage", typeof(FailsafeCompareService))
                : string.IsNullOrEmpty(interfaceSignatures.Left) 
                    ? new MultiLanguageString("MsgBinaryEmpty", typeof(FailsafeCompareService))
                    : (MultiLanguageString)interfaceSignatures.Left;

            var rightPart = !isF.Right
                ? new MultiLanguageString("MsgNoFailsafeUsage", typeof(FailsafeCompareService))
                : string.IsNullOrEmpty(interfaceSignatures.Right)
                    ? new MultiLanguageString("MsgBinaryEmpty", typeof(FailsafeCompareService))
                    : (MultiLanguageString)interfaceSignatures.Right;
                    
            result.Append(new MultiLanguageString("MsgDataTypeInterfaceDifferent", typeof(FailsafeCompareService), leftPart, rightPart));
            
            // The flag is the signature comparison alone, independent of which message was chosen
            // above.
            return new FullCompareResult(interfaceSignatures.AreEqual, result);
        }
    }
}
