/*
 * Reads the IoDevParamConfig records of a device adapter object once, at construction, and keeps
 * their raw bytes; for four of them it also builds parsed structures. ArType and CiRSupported
 * expose values from those parsed records. GetBytes returns seven raw records in a fixed order
 * through ToByteArray, after zeroing part of one of them. The config id and discriminator methods
 * throw, so this class contributes only through GetBytes.
 */
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    public class IoDevParamConfigInterpreter : IAsomInterpreter
    {
        private readonly byte[] m_ArCommunicationDataBytes;
        private readonly byte[] m_PropertiesBytes;
        private readonly byte[] m_IOCRDataBytes;
        private readonly byte[] m_ExpectedSubmoduleDataBytes;
        private readonly byte[] m_SRInfoDataBytes;
        private readonly byte[] m_AlarmCRDataBytes;
        private readonly byte[] m_SubmodulePropertiesBytes;

        /// <summary>
        /// Assigned only when its record is present; ArType reads from it.
        /// </summary>
        private ArCommunicationDataStructV1_1 m_ArCommunicationDataStruct;
        private IOCRDataStruct m_IOCRDataStruct;
        private readonly IoDevicePropertiesStruct m_IoDevicePropertiesStruct;
        private readonly SrInfoDataRecordStruct m_SrInfoDataRecordStruct;
        private readonly AlarmCRDataRecordStruct m_AlarmCRDataRecordStruct;

        public int ArType => m_ArCommunicationDataStruct.ARType;
        public bool CiRSupported => m_IoDevicePropertiesStruct.SupportCiR;

        /// <summary>
        /// Initializes a new instance of the <see cref="IoDevParamConfigInterpreter"/> class.
        /// </summary>
        /// <param name="aoDevice">The device object.</param>
        /// <exception cref="ArgumentNullException">Thrown when the <paramref name="aoDevice"/> is null.</exception>
        internal IoDevParamConfigInterpreter(IAdapterObject aoDevice)
        {
            if (aoDevice == null)
            {
                throw new ArgumentNullException(nameof(aoDevice));
            }

            // Records are read only here, so later changes to the adapter object are not seen by
            // this instance. A duplicate key in the source makes ToDictionary throw.
            var allDatarecords = aoDevice.GetDataRecords("IoDevParamConfig").ToDictionary(x => x.Key, x => x.Value);

            // A present record is kept raw, and the parsed structure receives it without its first
            // 8 bytes. A missing record becomes an empty array, so GetBytes can always include it.
            if (allDatarecords.TryGetValue(12544u, out m_ArCommunicationDataBytes))
            {
                m_ArCommunicationDataStruct = new ArCommunicationDataStructV1_1(m_ArCommunicationDataBytes.Skip(8).ToArray());
            }
            else
            {
                m_ArCommunicationDataBytes = Array.Empty<byte>();
            }

            if (allDatarecords.TryGetValue(12546u, out m_IOCRDataBytes))
            {
                m_IOCRDataStruct = new IOCRDataStruct(m_IOCRDataBytes.Skip(8).ToArray());
            }
            else
            {
                m_IOCRDataBytes = Array.Empty<byte>();
            }

            if (allDatarecords.TryGetValue(12384u, out m_PropertiesBytes))
            {
                m_IoDevicePropertiesStruct = new IoDevicePropertiesStruct(m_PropertiesBytes.Skip(8).ToArray());
            }
            else
            {
                m_PropertiesBytes = Array.Empty<byte>();
            }

            // This record and the submodule properties record below are kept raw only and never
            // parsed.
            if (!allDatarecords.TryGetValue(12545u, out m_ExpectedSubmoduleDataBytes))
            {
                m_ExpectedSubmoduleDataBytes = Array.Empty<byte>();
            }

            if (allDatarecords.TryGetValue(12552u, out m_SRInfoDataBytes))
            {
                m_SrInfoDataRecordStruct = new SrInfoDataRecordStruct(m_SRInfoDataBytes.Skip(8).ToArray());
            }
            else
            {
                m_SRInfoDataBytes = Array.Empty<byte>();
            }

            if (allDatarecords.TryGetValue(12551u, out m_AlarmCRDataBytes))
            {
                m_AlarmCRDataRecordStruct = new AlarmCRDataRecordStruct(m_AlarmCRDataBytes.Skip(8).ToArray());
            }
            else
            {
                m_AlarmCRDataBytes = Array.Empty<byte>();
            }

            if (!allDatarecords.TryGetValue(12560u, out m_SubmodulePropertiesBytes))
            {
                m_SubmodulePropertiesBytes = Array.Empty<byte>();
            }
        }

        public byte[] GetBytes()
        {
            // Records shorter than 28 bytes are left alone, because bytes 12 to 27 must exist to
            // be cleared. Example: a 40-byte record gets bytes 12 through 27 set to zero and keeps
            // its other 24 bytes. The change is made in the stored array, so later calls see the
            // zeros as well.
            if (m_ArCommunicationDataBytes.Length >= 28)
            {
                Array.Copy(new byte[16], 0, m_ArCommunicationDataBytes, 12, 16);
            }
            // The output order differs from the read order in the constructor: properties come
            // second and IOCR third. A missing record adds nothing.
            return new byte[][] { m_ArCommunicationDataBytes, m_PropertiesBytes, m_IOCRDataBytes, m_ExpectedSubmoduleDataBytes, m_SRInfoDataBytes, m_AlarmCRDataBytes, m_SubmodulePropertiesBytes }.ToByteArray();
        }

        public byte[] GetConfigIdBytes()
        {
            throw new NotSupportedException();
        }

        public byte[] GetDiscriminatorBytes()
        {
            throw new NotSupportedException();
        }
    }
}
