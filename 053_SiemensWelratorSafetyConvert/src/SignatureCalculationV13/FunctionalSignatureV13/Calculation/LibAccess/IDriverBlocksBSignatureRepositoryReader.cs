/*
 * Reader contract resolving a B signature as int from a version GUID, a variable name, a fixed B
 * signature type and an array index.
 */
using System;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface IDriverBlocksBSignatureRepositoryReader
    {
        /// <summary>
        /// arrayIndex defaults to -1 here, while TryResolveBSignature needs it explicitly and
        /// reports failure through its bool, returning the value via out.
        /// </summary>
        int ResolveBSignature(Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex = -1);
        bool TryResolveBSignature(Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex, out int bSignatureValue);
    }
}
