/*
 * Serializes and deserializes T with protobuf-net through an in-memory stream. The library's
 * failure exceptions are wrapped in FOnlineOmsDataConversionException, with the original kept as
 * the inner exception.
 */
using System;
using System.IO;
using ProtoBuf;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal class OnlinePersistanceSerializer<T> : IOnlinePersistanceSerializer<T>
    {
        public byte[] Serialize(T instanzData)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    Serializer.Serialize(stream, instanzData);
                    // ToArray copies the written bytes, so the returned array stays valid after
                    // the stream is disposed.
                    return stream.ToArray();
                }
            }
            catch (Exception exception) when (exception is ProtoException || exception is InvalidOperationException)
            {
                // The message embeds the object's ToString text; a null object formats as an empty
                // string.
                throw new FOnlineOmsDataConversionException(string.Format("Error during serialization of {0}.", instanzData), exception);
            }
        }

        public T Deserialize(byte[] byteArray)
        {
            try
            {
                using (var stream = new MemoryStream(byteArray))
                {
                    return Serializer.Deserialize<T>(stream);
                }
            }
            catch (Exception exception) when (exception is ProtoException || exception is InvalidOperationException || exception is NotSupportedException)
            {
                // NotSupportedException is wrapped only on this path, not during serialization.
                throw new FOnlineOmsDataConversionException("Error during deserialization.", exception);
            }
        }
    }
}
