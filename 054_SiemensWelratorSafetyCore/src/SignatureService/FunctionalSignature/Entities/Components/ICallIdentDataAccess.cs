/*
 * Exposes a call's identity data: the called block's name through a method, the called block
 * object, and a plain-FB-call flag.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using Siemens.Welrator.Safety.Interface.FOM;

    internal interface ICallIdentDataAccess
    {
        string GetBlockName();

        bool IsPlainFBCall { get; }

        IOfflineBlockBase CalledBlock { get; }
    }
}
