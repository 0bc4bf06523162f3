using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Extension Interface for extended Block Interface validation.</summary>
    [PublicUse]
    public interface IValidationExtension
    {
        /// <summary>Validates the name of a member. Returns an error if the name is invalid..</summary>
        ClientInfo ValidateName(IMember member, string nameToValidate);

        /// <summary>Validates the type of a member. Returns an error if the type is not valid.</summary>
        ClientInfo ValidateType(IMember member, ISupportedType type);

        /// <summary>Checks if curret situation supports at construct.</summary>
        bool IsAtConstructSupported { get; }
    }
}
