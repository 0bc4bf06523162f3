/*
 * Reads objects stored in the legacy BinaryFormatter format and refuses to write them. Deserialize
 * runs BinaryFormatter with the binder injected at construction, so all type resolution goes
 * through that binder. Format, encoding and security failures are reported as
 * FOnlineOmsDataConversionException. Serialize always throws InvalidOperationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Retrieves legacy persistence online objects (i.e. objects which have been saved using BinaryFormatter).
    /// </summary>
    internal class OnlineLegacyPersistenceSerializer<T> : IOnlinePersistanceSerializer<T>
    {
        /// <summary>
        /// Set once and required to be non-null; every Deserialize call installs it on a new
        /// BinaryFormatter.
        /// </summary>
        private readonly SerializationBinder m_SecureBinder;
        public OnlineLegacyPersistenceSerializer(SerializationBinder secureBinder)
        {
            m_SecureBinder = secureBinder ?? throw new ArgumentNullException("secureBinder");
        }

        public byte[] Serialize(T objectToSerialize)
        {
            const string message = "We cannot write legacy persistence object with IxsaLor greater or equal to V14";

            throw new InvalidOperationException(message);
        }

        public T Deserialize(byte[] byteArray)
        {
            try
            {
                using (var stream = new MemoryStream(byteArray))
                {
                    var binaryFormatter =
                        new BinaryFormatter
                        {
                            Binder = m_SecureBinder
                        };
                    // The cast throws InvalidCastException when the stored root object is not a T;
                    // that exception is not among the wrapped types below and propagates
                    // unchanged.
                    return (T) binaryFormatter.Deserialize(stream);
                }
            }
            catch (Exception exception) when ((exception is SerializationException) || (exception is EncoderFallbackException) || (exception is System.Security.SecurityException))
            {
                throw new FOnlineOmsDataConversionException("Error during deserialization.", exception);
            }
        }
    }
}
