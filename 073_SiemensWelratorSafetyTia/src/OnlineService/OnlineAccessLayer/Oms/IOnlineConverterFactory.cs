using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Turns a value of type T into bytes for online storage and back again; the two methods should
    /// round-trip.
    /// </summary>
    public interface IOnlinePersistanceSerializer<T>
    {
        byte[] Serialize(T objectToSerialize);
        T Deserialize(byte[] byteArray);
    }

    /// <summary>
    /// The online-converter should create instances of converters to convert standard .Net types but with
    /// different behavior when reading/writing blobjects from the online connection 
    /// </summary>
    /// <remarks>This applies to reading online values</remarks>
    internal interface IOnlineConverterFactory
    {
        /// <summary>
        /// The converter depends on the online ES safety version, because the stream layout differs
        /// between versions.
        /// </summary>
        IOnlineDataConverter<IFailsafeProgramInfo> GetConverter(Version onlineEsVersionSafety);
        /// <summary>
        /// Used when no online version is known for reading.
        /// </summary>
        IOnlineDataConverter<IFailsafeProgramInfo> GetDefaultReadConverter();
        /// <summary>
        /// Picks the runtime-group data converter for the given online ES safety version.
        /// </summary>
        IOnlineDataConverter<IFailsafeRtgData> GetRtgDataConverter(Version onlineEsVersionSafety);
        /// <summary>
        /// The factory handles any type that supports IConvertible. Primitive types, Boolean, Byte, SByte, Int16, UInt16, Int32, UInt32, Int64, UInt64, 
        /// Char, Single, Double, Decimal, DateTime, and String.
        /// </summary>
        IOnlineDataConverter<T> GetDotNetTypesConverter<T>(Version relevantOnlineOrEsVersion);
        /// <summary>
        /// Converter for DateTime values, chosen by the safety compatibility version; the name
        /// indicates UTC values.
        /// </summary>
        IOnlineDataConverter<DateTime> GetDateTimeUtcConverter(Version safetyCompatibilityVersion);
    }

    /// <summary>
    /// Converts a Blobject (type 'T') to byte[] and vice versa.
    ///
    /// Parameter 'blObject' can be an FBlock, an FBlockIdentity, a ConfigZnoData object or different from those.
    /// </summary>
    /// <remarks>
    /// It is the responsibility of implementors to chose an appropriate FBlockStreamingVerions (see also remarks for the property) 
    /// for the incoming streaming object.
    /// Guidelines:
    /// Generally the ES version of the object being streamed must be queried. Since the Es version of the active CPU and ES versions 
    /// of added foreign  objects (foreign failsafe cpus can have multiple ES versions e. g. 4.2 and 4.3) must be respected they are incorporated 
    /// into the FBlockStreamingVersion.
    /// </remarks>
    internal interface IOnlineDataConverter<T>
    {
        /// <summary>
        /// For older blob objects also the specific interface version is needed in order to find the correct
        /// streamers for deserialization.
        /// Convert the online object byte[] stream to the client object.
        /// </summary>
        /// <param name="byteArray">The byte[] stream of the online object.</param>
        T ConvertStreamToBlObject(byte[] byteArray);

        /// <summary>
        /// Convert an online object (RID ob Blobject) to the online stream.
        /// </summary>
        /// <param name="blObject">The blobject can be <see cref="Siemens.Simatic.Safety.Interface.IFBlock" />,<see cref="Siemens.Simatic.Safety.Interface.IFBlockIdentity" />,configZno-Data, kompilats and more</param>
        /// <param name="consistenUploadEnabled">Is consistent upload enabled for the given object.</param>
        /// <returns>The byte stream of the object</returns>
        byte[] ConvertBlObjectToStream(T blObject, bool consistenUploadEnabled);
    }
}
