#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Online.RidService
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    [PublicUse]
    public interface IGlobalRidService
    {
        /// <summary>
        /// Rid of global constants, derived from a class rid and a number.
        /// </summary>
        OnlineRid GetGlobalConstantsRid(OnlineRid classRid, uint number);

        /// <summary>
        /// Get rid of an event
        /// </summary>
        /// <param name="coreObject">Offline version of core object of event</param>
        OnlineRid GetEventRid(ICoreObject coreObject);

        /// <summary>
        /// Get Rid for the block class of the given offline coreObject
        /// </summary>
        /// <param name="coreObject">CoreObject (and all its Descendants) for which to get the class rid</param>
        /// <returns>Online class Rid</returns>
        OnlineRid GetBlockClassRid(ICoreObject coreObject);


        /// <summary>
        /// Get Rid for the event class of the given offline coreObject
        /// </summary>
        /// <param name="coreObject">Core</param>
        /// <returns>Online class Rid</returns>
        OnlineRid GetEventClassRid(ICoreObject coreObject);

        /// <summary>
        /// Rid of the configured type that belongs to the object.
        /// </summary>
        OnlineRid GetConfiguredTypeRid(ICoreObject coreObject);

        /// <summary>
        /// Converts the Rid to the corresponding Number in range 0 ... n
        /// </summary>
        /// <param name="blockRid">Rid of a block</param>
        /// <returns>Block number in range 0 ... n</returns>
        int GetBlockNumberFromRid(OnlineRid blockRid);

        /// <summary>
        /// Returns the DB-Substitute of the given core object if there is one. Otherwise it return null
        /// </summary>
        ICoreObject GetDbSubstituteObject(ICoreObject coreObject);

        /// <summary>
        /// Create DBSubstitute Rid of db with original block number
        /// </summary>
        /// <param name="originalObject">DB for which substitute will be created</param>
        /// <param name="substituteObject">Substitute DB</param>
        OnlineRid CreateDbSubstituteRid(ICoreObject originalObject, ICoreObject substituteObject);
    }
}
