/*
 * Provides ident data that is specific to calls: the called block's name and object, and whether
 * the call is a plain FB call.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface ICallIdentDataAccess
    {
        string GetBlockName();

        bool IsPlainFBCall { get; }

        IOfflineBlockBase CalledBlock { get; }
    }
}
