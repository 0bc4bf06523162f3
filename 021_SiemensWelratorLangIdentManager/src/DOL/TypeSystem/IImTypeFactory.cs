/*
 * Declares creating an IImType as a reference type for a member, or from a serialized type string.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    internal interface IImTypeFactory
    {
        IImType CreateReferenceType(IImType referencedType, IMember member);
        IImType CreateImTypeForSerializedTypeString(string typeString);
    }
}
