/*
 * Compares a stored B-signature record against an expected fixed signature type, variable name and
 * array qualifier, and returns true only when all three match. The name comparison is ordinal and
 * case-sensitive.
 */
namespace Siemens.Welrator.Safety.Utilities.BusinessLogic
{
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
    using System;

    public static class SignatureUtilities
    {
        public static bool CompareSignatures(BSignatureData signatureData, FailsafeFixedBSignatureType fixedBSignatureType, string name, IArrayQualifier arrayQualifier)
        {
            if (signatureData == null)
            {
                throw new ArgumentNullException("signatureData");
            }

            if (arrayQualifier == null)
            {
                throw new ArgumentNullException("arrayQualifier");
            }

            // An ArrayIndex of -1 marks a non-array entry and maps to NoArrayQualifier. Any other
            // index, for example 2, becomes GetArrayQualifier(2), which the caller's qualifier
            // must equal.
            IArrayQualifier arrayQualifier2 = ((signatureData.ArrayIndex == -1) ? ArrayQualifier.NoArrayQualifier : ArrayQualifier.GetArrayQualifier(signatureData.ArrayIndex));
            return fixedBSignatureType == signatureData.FixedBSignatureType && arrayQualifier.Equals(arrayQualifier2) && name == signatureData.VariableName;
        }
    }
}
