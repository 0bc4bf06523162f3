using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    ///   This is a tag interface. Every extension in the BlockInterface servcie that comes in the
    ///   ServicePath. TypeRestriction should implement this interface.
    /// </summary>
    [PublicUse]
    public interface ITypeRestrictionExtension
    {
        /// <summary>Restricts the types, if the extension implements these changes.</summary>
        List<ISupportedType> RestrictTypes(List<ISupportedType> types, IMemberContainer parent, bool restrictForArrayType);

        /// <summary>Determines whether ATMember is supported in the current context.</summary>
        bool IsAtConstructSupported { get; }
    }
}
