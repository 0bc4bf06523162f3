/*
 * Resolves B signatures by version GUID, variable name, fixed signature type and optional array
 * index. It also exposes the B signature containers and the involved version GUIDs, and offers
 * Clear.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal interface IDriverBlocksBSignatureRepositoryReader
    {
        /// <summary>
        /// arrayIndex defaults to -1 here, while TryResolveBSignature requires it explicitly and
        /// returns a bool with the value in an out parameter.
        /// </summary>
        int ResolveBSignature(System.Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex = -1);

        bool TryResolveBSignature(System.Guid versionGuid, string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex, out int bSignatureValue);

        System.Collections.Generic.IEnumerable<BSignatureContainerData> BSignatureContainers { get; }

        System.Collections.Generic.IEnumerable<System.Guid> InvolvedVersionGuids { get; }

        void Clear();
    }
}
