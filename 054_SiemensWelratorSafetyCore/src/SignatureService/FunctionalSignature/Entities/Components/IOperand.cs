/*
 * Layers identity data access for data block accesses. A DB access gives the DB name and a
 * multi-instance flag; a member access adds the member name, interface position and a global flag;
 * a global member access adds the block and lookups of F-periphery or F-communication reached
 * through the DB.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    internal interface IDbAccessIdentDataAccess : IIdentDataAccess, IDebugDataProvider
    {
        string GetDbName();

        bool IsMultiInstAccess { get; }
    }

    internal interface IDbMemberIdentDataAccess : IDbAccessIdentDataAccess, IIdentDataAccess, IDebugDataProvider
    {
        string GetMemberName();

        /// <summary>
        /// crc is passed by ref, so an implementation may replace the caller's IFSignatureCrc
        /// instance, and the caller should keep using its variable afterwards.
        /// </summary>
        IFSignatureValue GetInterfacePosition(ref IFSignatureCrc crc);

        bool IsGlobal { get; }
    }

    internal interface IGlobalDbMemberIdentDataAccess : IDbMemberIdentDataAccess, IDbAccessIdentDataAccess, IIdentDataAccess, IDebugDataProvider
    {
        IOfflineBlockBase GetBlock();

        bool TryGetAccessedFPeriphyOverDb(out IFModule resolvedFModule);
        bool TryGetAccessedFCommunicationOverDb(out IFCommunication fCommunication);
    }

    internal interface IDbIdentificationAccessProvider
    {
        bool IsRelevant(IOfflineBlockBase dataBlockBase);

        string GetIdentityForType(IOfflineBlockBase dataBlockBase);
    }
}
