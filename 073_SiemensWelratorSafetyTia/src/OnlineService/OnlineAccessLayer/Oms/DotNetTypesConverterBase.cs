/*
 * Converts values of T to bytes and back with no intermediate type: both conversion methods
 * delegate directly to the serializer injected at construction.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal abstract class DotNetTypesConverterBase<T> : IOnlineDataConverter<T>
    {
        private readonly IOnlinePersistanceSerializer<T> m_PersistanceSerializer;

        protected DotNetTypesConverterBase(IOnlinePersistanceSerializer<T> persistanceSerializer)
        {
            // Because the null check throws here, a converter never exists without a serializer.
            m_PersistanceSerializer = persistanceSerializer ?? throw new ArgumentNullException("persistanceSerializer");
        }

        public byte[] ConvertBlObjectToStream(T dotNetObject, bool consistenUploadEnabled)
        {
            return m_PersistanceSerializer.Serialize(dotNetObject);
        }

        public T ConvertStreamToBlObject(byte[] byteArray)
        {
            return m_PersistanceSerializer.Deserialize(byteArray);
        }
    }
}
