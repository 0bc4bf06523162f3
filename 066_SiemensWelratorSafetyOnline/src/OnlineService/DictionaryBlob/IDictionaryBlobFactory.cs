using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This class is able to construct fingerprint providers from scratch.
    /// </summary>
    internal interface IDictionaryBlobFactory
    {
        /// <summary>
        /// Indicates whether the fingerprint should be read from the entity or written to the entity.
        /// In case of writing, the destination gets the XElement with the information.
        /// In case of reading, the destination gets the IoCoreObject where to write the fingerprint
        /// </summary>
        /// <typeparam name="T">specifies the type of the destination object</typeparam>
        /// <param name="plcEntity">The plc entity</param>
        /// <param name="destination">The destination object</param>
        /// <returns>a fingerprint provider containing the fingerprint information</returns>
        VelvoTroEntityProvider GetFEntityProvider<T>(VelvoTroEntityInfo plcEntity, T destination);
    }
}
