/*
 * Global DB member access that can return the accessed block. Through a Try method it can also
 * return the F module reached as F periphery over that DB.
 */
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IGlobalDbMemberIdentDataAccess : IDbMemberIdentDataAccess
    {
        IOfflineBlockBase GetBlock();

        bool TryGetAccessedFPeriphyOverDb(out IFModule resolvedFModule);
    }
}
