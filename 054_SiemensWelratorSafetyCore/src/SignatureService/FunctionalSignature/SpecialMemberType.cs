/*
 * Selects between the standard ignore-member set and the standard store-member set.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    enum SpecialMemberType
    {
        StandardIgnoreMembers,
        StandardStoreMembers,
    }
}
