using Siemens.Automation.Basics;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Disposable, so holders release the cache when they are done with it.
    /// </summary>
    [Siemens.Automation.ComponentContracts.PublicUse]
    [DlcServiceId("Siemens.Simatic.PlcLanguages.BlockLogic.Online.IMassOperationOnlineConnectionCache")]
    public interface IMassOperationOnlineConnectionCache : IDisposable
    {
        /// <summary>
        /// Enables the cache; GetConnection and RegisterConnection are meant for use only between
        /// this call and FinishMassOperation.
        /// </summary>
        void StartMassOperation();
        void FinishMassOperation();

        // should only be used if StartMassOperation() is called (cache is enabled)

        /// <summary>
        /// Returns the IConnection object for a given object id
        /// </summary>
        /// <param name="objectId">ObjectId of the target for with the connection is located</param>
        /// <returns>IConnection object</returns>
        IConnection GetConnection(Guid objectId);

        /// <summary>
        /// Stores a connection under the target's object id so a later GetConnection with the same
        /// id can return it.
        /// </summary>
        void RegisterConnection(IConnection connection, Guid objectId);
    }
}
