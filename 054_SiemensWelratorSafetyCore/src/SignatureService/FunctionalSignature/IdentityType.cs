/*
 * Distinguishes the functional identity part of a signature from the system identity part.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    enum IdentityType
    {
        Functionaldentity,
        SystemIdentity
    };
}
