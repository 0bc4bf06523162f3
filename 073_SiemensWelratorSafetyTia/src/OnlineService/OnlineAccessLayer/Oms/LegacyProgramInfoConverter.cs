/*
 * Uses IFailsafeProgramInfo as both the runtime type and the serializable type, so
 * DataConverterBase hands program infos to the injected serializer unchanged.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Converts legacy program infos (i.e. program infos which have been saved using BinaryFormatter).
    /// </summary>
    internal class LegacyProgramInfoConverter : DataConverterBase<IFailsafeProgramInfo, IFailsafeProgramInfo>
    {
        public LegacyProgramInfoConverter(IOnlinePersistanceSerializer<IFailsafeProgramInfo> persistanceSerializer)
            : base(persistanceSerializer) { }

        protected override IFailsafeProgramInfo ConvertToSerializableObject(IFailsafeProgramInfo programInfo,
            bool consistentUploadEnabled)
        {
            // No copy or mapping is made, and the same instance is serialized.
            return programInfo;
        }

        protected override IFailsafeProgramInfo OnConvertToBlObject(IFailsafeProgramInfo persistenceObject)
        {
            // A null deserialization result becomes an ArgumentNullException instead of being
            // returned, so ConvertStreamToBlObject never yields null from this converter.
            if (persistenceObject == null)
            {
                throw new ArgumentNullException("persistenceObject");
            }
            return persistenceObject;
        }
    }
}
