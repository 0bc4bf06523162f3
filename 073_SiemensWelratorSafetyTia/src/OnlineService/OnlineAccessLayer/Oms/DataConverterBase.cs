/*
 * Turns business-layer objects of type T into bytes and back by routing them through an
 * intermediate serializable type S. ConvertBlObjectToStream first asks the subclass for an S via
 * ConvertToSerializableObject, then hands it to the injected serializer. ConvertStreamToBlObject
 * runs the reverse: it deserializes an S and passes it to OnConvertToBlObject. Subclasses only
 * supply the two mapping steps, and the serializer is fixed at construction.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal abstract class DataConverterBase<T, S> : IOnlineDataConverter<T>
    {
        private readonly IOnlinePersistanceSerializer<S> m_PersistanceSerializer;

        protected DataConverterBase(IOnlinePersistanceSerializer<S> persistanceSerializer)
        {
            // A null serializer is rejected here so both conversion paths can call it without
            // further checks.
            if (persistanceSerializer == null)
            {
                throw new ArgumentNullException("persistanceSerializer");
            }

            m_PersistanceSerializer = persistanceSerializer;
        }

        public byte[] ConvertBlObjectToStream(T blObject, bool consistenUploadEnabled)
        {
            var serializableObject = ConvertToSerializableObject(blObject, consistenUploadEnabled);
            return m_PersistanceSerializer.Serialize(serializableObject);
        }

        public T ConvertStreamToBlObject(byte[] byteArray)
        {
            var persistenceObject = m_PersistanceSerializer.Deserialize(byteArray);
            return OnConvertToBlObject(persistenceObject);
        }

        /// <summary>
        ///     Converts a runtime type program info to a serializable type.
        /// </summary>
        protected abstract S ConvertToSerializableObject(T programInfo, bool consistentUploadEnabled);

        /// <summary>
        ///     Converts the serializable type to a runtime type.
        /// </summary>
        protected abstract T OnConvertToBlObject(S persistenceObject);
    }
}
