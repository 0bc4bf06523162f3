using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Reads and writes the ES version through the OMS client session.
    /// </summary>
    internal interface IEsVersionAccess
    {
        /// <summary>
        /// Retrieves ES Version from ObjectID.
        /// </summary>
        /// <param name="clientSession">The client session of the connection.</param>
        System.Version GetEsVersionFromObjectId(ClientSession clientSession);

        /// <summary>
        /// The remote variant and the ObjectId-based variant are separate paths, so keep each read
        /// paired with its matching write.
        /// </summary>
        System.Version GetEsVersionRemote(ClientSession clientSession);

        void SetEsVersionRemote(ClientSession clientSession, System.Version compatibilityVersion);

        void SetEsVersionFromId(ClientSession clientSession, System.Version compatibilityVersion);
    }
}
