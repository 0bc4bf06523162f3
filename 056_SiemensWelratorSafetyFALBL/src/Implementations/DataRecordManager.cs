/*
 * Converts between raw data-record bytes and typed data for the F-address commands. Reading goes
 * through parsers chosen by a version taken from the record. Writing goes through builders chosen
 * by the caller's command version, with a header for that command from the version manager. The
 * versions handled are 0x0100, 0x0200 and 0x0300, and any other raises FAL_Exception. The
 * LED-flash path also enforces the builder's sign-of-life limit and asks the termination request
 * to terminate before it throws.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrCancelDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.IuM0DataRecords;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class DataRecordManager : IDataRecordManager
    {
        /// <summary>
        /// Notified only when an LED-flash record would carry a sign of life above the builder's
        /// limit.
        /// </summary>
        private ITerminationRequest _terminationRequest;

        /// <summary>
        /// Each manager creates its own version manager. It supplies the versions read from records
        /// and the headers for the records that are built.
        /// </summary>
        private IDataRecordVersionManager _dataRecordVersionManager = new DataRecordVersionManager();

        internal DataRecordManager(ITerminationRequest terminationRequest)
        {
            _terminationRequest = terminationRequest;
        }

        /// <summary>
        /// A null record or an unsupported version is rejected in the parser lookup, so this throws
        /// before any IuM0Data is built.
        /// </summary>
        public IIuM0Data GetIuM0Data(List<byte> dataRecord)
        {
            return new IuM0Data(GetIuM0DataRecordParser(dataRecord));
        }

        private IIuM0DataRecordParser GetIuM0DataRecordParser(List<byte> dataRecord)
        {
            if (dataRecord == null)
            {
                throw new FAL_Exception("DataRecord is null");
            }

            // For IuM0 the version comes from the parsed header, unlike module info, whose command
            // version is read from the raw record.
            IDataRecordHeaderParser dataRecordHeaderParser = new DataRecordHeaderParser(dataRecord);

            // All three known versions map to the same parser, so one record layout serves them
            // all. Any other version leaves the switch and reaches the exception below.
            switch (_dataRecordVersionManager.GetIuM0DataRecordVersion(dataRecordHeaderParser))
            {
                case 0x0100:
                    return new IuM0DataRecordParser(dataRecord);
                case 0x0200:
                    return new IuM0DataRecordParser(dataRecord);
                case 0x0300:
                    return new IuM0DataRecordParser(dataRecord);
            }

            throw new FAL_Exception("DataRecord not supported");
        }

        /// <summary>
        /// The null check comes before the parser lookup, so the version manager never receives a
        /// null record here.
        /// </summary>
        public IFAddrModuleInfoData GetFAddrModuleInfoData(List<byte> dataRecord)
        {
            if (dataRecord == null)
            {
                throw new FAL_Exception("DataRecord is null");
            }

            return new FAddrModuleInfoData(GetFAddrModuleInfoDataRecordParser(dataRecord));
        }

        private IFAddrModuleInfoDataRecordParser GetFAddrModuleInfoDataRecordParser(List<byte> dataRecord)
        {
            // The command version comes from the record itself, so 0x0200 selects the CV2 parser.
            // The error message prints the value in hex without padding, so 0x0400 gives "Command
            // version 0x400 not supported".
            ushort commandVersion = _dataRecordVersionManager.GetFAddrModuleInfoCommandVersion(dataRecord);

            switch (commandVersion)
            {
                case 0x0100:
                    return new FAddrModuleInfoDataRecordParser_CV1(dataRecord);
                case 0x0200:
                    return new FAddrModuleInfoDataRecordParser_CV2(dataRecord);
                case 0x0300:
                    return new FAddrModuleInfoDataRecordParser_CV3(dataRecord);
                default:
                    throw new FAL_Exception($"Command version 0x{commandVersion:X} not supported");
            }
        }

        /// <summary>
        /// The parser supplies the online values. The offline source address, destination address
        /// and CRC are passed through unchanged, so the result carries both sides for a later
        /// comparison.
        /// </summary>
        public IFParameterData GetFParameterData(List<byte> dataRecord, ushort offlineFSourceAddress, ushort offlineFDestinationAddress, uint offlineFParCrc)
        {
            if (dataRecord == null)
            {
                throw new FAL_Exception("DataRecord is null");
            }

            return new FParameterData(new FParameterDataRecordParser(dataRecord), offlineFSourceAddress, offlineFDestinationAddress, offlineFParCrc);
        }

        /// <summary>
        /// Works like the F-parameter path: the online Base-Id and CRC come from the record, and
        /// the offline ones come from the arguments.
        /// </summary>
        public IFBaseIdParameterData GetFBaseIdParameterData(List<byte> dataRecord, long offlineFBaseId, uint offlineFBaseIdCrc)
        {
            if (dataRecord == null)
            {
                throw new FAL_Exception("DataRecord is null");
            }

            return new FBaseIdParameterData(new FBaseIdParameterDataRecordParser(dataRecord), offlineFBaseId, offlineFBaseIdCrc);
        }

        public List<byte> GetFAddrLedFlashDataRecord(IFAddrLedFlashData fAddrLedFlashData, ushort commandVersion)
        {
            // The header is requested before the version switch, so the version manager is called
            // even for a version the switch then rejects.
            IDataRecordHeader header = _dataRecordVersionManager.GetFAddrLedFlashHeader(commandVersion);

            IFAddrLedFlashDataRecordBuilder fAddrLedFlashDataRecordBuilder;

            switch (commandVersion)
            {
                case 0x0100:
                    fAddrLedFlashDataRecordBuilder = new FAddrLedFlashDataRecordBuilder_CV1(header, fAddrLedFlashData);
                    break;
                case 0x0200:
                    fAddrLedFlashDataRecordBuilder = new FAddrLedFlashDataRecordBuilder_CV2(header, fAddrLedFlashData);
                    break;
                case 0x0300:
                    fAddrLedFlashDataRecordBuilder = new FAddrLedFlashDataRecordBuilder_CV3(header, fAddrLedFlashData);
                    break;
                default:
                    throw new FAL_Exception($"Command version 0x{commandVersion:X} not supported");
            }

            // Each builder version sets its own limit. Exceeding it first requests termination and
            // then throws, so no record is returned. For example, with a limit of 255, a
            // SignOfLife of 256 triggers the termination request and then FAL_Exception.
            if (fAddrLedFlashData.SignOfLife > fAddrLedFlashDataRecordBuilder.SignOfLifeMaximumValue)
            {
                _terminationRequest.RequestTermination();

                throw new FAL_Exception("sign of life exceeded maximum value");
            }

            // The builder already holds the header and data, so reading DataRecord only happens
            // once the sign of life has passed the check.
            return fAddrLedFlashDataRecordBuilder.DataRecord;
        }

        /// <summary>
        /// The cancel record carries no payload, only the version-specific header.
        /// </summary>
        public List<byte> GetFAddrCancelDataRecord(ushort commandVersion)
        {
            IDataRecordHeader header = _dataRecordVersionManager.GetFAddrCancelHeader(commandVersion);
            switch (commandVersion)
            {
                case 0x0100:
                    return new FAddrCancelDataRecordBuilder_CV1(header).DataRecord;
                case 0x0200:
                    return new FAddrCancelDataRecordBuilder_CV2(header).DataRecord;
                case 0x0300:
                    return new FAddrCancelDataRecordBuilder_CV3(header).DataRecord;
                default:
                    throw new FAL_Exception($"Command version 0x{commandVersion:X} not supported");
            }
        }

        /// <summary>
        /// Uses the same version dispatch as cancel, but the start-timer data is passed to the
        /// builder together with the header.
        /// </summary>
        public List<byte> GetFAddrStartTimerDataRecord(IFAddrStartTimerData fAddrStartTimerData, ushort commandVersion)
        {
            IDataRecordHeader header = _dataRecordVersionManager.GetFAddrStartTimerHeader(commandVersion);
            switch (commandVersion)
            {
                case 0x0100:
                    return new FAddrStartTimerDataRecordBuilder_CV1(header, fAddrStartTimerData).DataRecord;
                case 0x0200:
                    return new FAddrStartTimerDataRecordBuilder_CV2(header, fAddrStartTimerData).DataRecord;
                case 0x0300:
                    return new FAddrStartTimerDataRecordBuilder_CV3(header, fAddrStartTimerData).DataRecord;
                default:
                    throw new FAL_Exception($"Command version 0x{commandVersion:X} not supported");
            }
        }

        /// <summary>
        /// The set-valid data goes to the builder for the chosen version. An unsupported version
        /// throws before any bytes are produced.
        /// </summary>
        public List<byte> GetFAddrSetValidDataRecord(IFAddrSetValidData fAddrSetValidData, ushort commandVersion)
        {
            IDataRecordHeader header = _dataRecordVersionManager.GetFAddrSetValidHeader(commandVersion);
            switch (commandVersion)
            {
                case 0x0100:
                    return new FAddrSetValidDataRecordBuilder_CV1(header, fAddrSetValidData).DataRecord;
                case 0x0200:
                    return new FAddrSetValidDataRecordBuilder_CV2(header, fAddrSetValidData).DataRecord;
                case 0x0300:
                    return new FAddrSetValidDataRecordBuilder_CV3(header, fAddrSetValidData).DataRecord;
                default:
                    throw new FAL_Exception($"Command version 0x{commandVersion:X} not supported");
            }
        }
    }
}
