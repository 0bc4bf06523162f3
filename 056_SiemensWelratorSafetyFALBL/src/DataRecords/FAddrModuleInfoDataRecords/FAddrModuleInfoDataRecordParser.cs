/*
 * Decodes a module-information record for three command versions. The base class only keeps the
 * list passed in. Every property in the derived versions reads its field afresh from that list on
 * each access, so nothing is validated at construction. A bad record throws only when a property
 * is read, which FAddrModuleInfoData does for all three properties in its constructor. The layout
 * is the same in all versions: module status at offset 0, command version at 4 and session ID at
 * 6. The versions differ only in the command version they accept and in the status codes they
 * know.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords
{
    public abstract class FAddrModuleInfoDataRecordParser : IFAddrModuleInfoDataRecordParser
    {
        /// <summary>
        /// The list is held by reference, so changes made to the caller's list after construction
        /// show up in later property reads.
        /// </summary>
        protected List<byte> _dataRecord;

        public abstract UInt16 CommandVersion { get; }
        public abstract ModuleStatus ModuleStatus { get; }
        public abstract UInt32 SessionId { get; }

        public FAddrModuleInfoDataRecordParser(List<byte> dataRecord)
        {
            _dataRecord = dataRecord;
        }
    }

    public class FAddrModuleInfoDataRecordParser_CV1 : FAddrModuleInfoDataRecordParser
    {
        public FAddrModuleInfoDataRecordParser_CV1(List<byte> dataRecord) : base(dataRecord)
        {
        }

        /// <summary>
        /// Reads four bytes from offset 6 and does not check them against the version. It never
        /// touches CommandVersion, so a record of the wrong version still yields a session ID.
        /// </summary>
        public override UInt32 SessionId
            => _dataRecord.GetNumericValueFromDataRecord<UInt32>(6);

        public override UInt16 CommandVersion
        {
            get
            {
                UInt16 commandVersion = _dataRecord.GetNumericValueFromDataRecord<UInt16>(4);

                // Only an exact match passes. A record whose bytes 4 and 5 decode to 0x0200 makes
                // this throw with the message 'should be 0x100, but was 0x200', so handing a newer
                // record to the CV1 parser fails here.
                if (commandVersion != 0x0100)
                {
                    throw new FAL_Exception($"CommandVersion should be 0x100, but was 0x{commandVersion:X}");
                }

                return commandVersion;
            }
        }

        public override ModuleStatus ModuleStatus
        {
            get
            {
                UInt16 moduleStatus = _dataRecord.GetNumericValueFromDataRecord<UInt16>(0);

                // Maps the 16-bit code at offset 0 onto the enum. Any code outside these four
                // cases throws, including 0x9898, which the later versions accept.
                switch (moduleStatus)
                {
                    case 0x0101:
                        return ModuleStatus.ConsistentFAddress;

                    case 0xD3D3:
                        return ModuleStatus.InconsistentFAddress;

                    case 0x5454:
                        return ModuleStatus.ModuleIsFlashing;

                    case 0x8686:
                        return ModuleStatus.ModuleUnready;

                    default:
                        throw new FAL_Exception("ModuleStatus unsupported");
                }
            }
        }
    }

    public class FAddrModuleInfoDataRecordParser_CV2 : FAddrModuleInfoDataRecordParser
    {
        public FAddrModuleInfoDataRecordParser_CV2(List<byte> dataRecord) : base(dataRecord)
        {
        }

        public override UInt32 SessionId
            => _dataRecord.GetNumericValueFromDataRecord<UInt32>(6);

        public override UInt16 CommandVersion
        {
            get
            {
                UInt16 commandVersion = _dataRecord.GetNumericValueFromDataRecord<UInt16>(4);

                // Only 0x0200 is accepted, so CV1 and CV3 records fail this check.
                if (commandVersion != 0x0200)
                {
                    throw new FAL_Exception($"CommandVersion should be 0x200, but was 0x{commandVersion:X}");
                }

                return commandVersion;
            }
        }

        public override ModuleStatus ModuleStatus
        {
            get
            {
                UInt16 moduleStatus = _dataRecord.GetNumericValueFromDataRecord<UInt16>(0);

                // Same mapping as CV1 plus 0x9898, which means a difference between online and
                // offline plugged modules. Any other code throws, and FAddrModuleInfoData wraps
                // that exception in FAL_Exception.
                switch (moduleStatus)
                {
                    case 0x0101:
                        return ModuleStatus.ConsistentFAddress;

                    case 0xD3D3:
                        return ModuleStatus.InconsistentFAddress;

                    case 0x5454:
                        return ModuleStatus.ModuleIsFlashing;

                    case 0x8686:
                        return ModuleStatus.ModuleUnready;

                    case 0x9898:
                        return ModuleStatus.OnlineOfflineDifferenceOfPluggedModules;

                    default:
                        throw new Exception("ModuleStatus unsupported");
                }
            }
        }
    }

    public class FAddrModuleInfoDataRecordParser_CV3 : FAddrModuleInfoDataRecordParser
    {
        public FAddrModuleInfoDataRecordParser_CV3(List<byte> dataRecord) : base(dataRecord)
        {
        }

        public override UInt32 SessionId
            => _dataRecord.GetNumericValueFromDataRecord<UInt32>(6);

        public override UInt16 CommandVersion
        {
            get
            {
                UInt16 commandVersion = _dataRecord.GetNumericValueFromDataRecord<UInt16>(4);

                // Only 0x0300 passes, so CV3 rejects the records of both earlier versions.
                if (commandVersion != 0x0300)
                {
                    throw new FAL_Exception($"CommandVersion should be 0x300, but was 0x{commandVersion:X}");
                }

                return commandVersion;
            }
        }

        public override ModuleStatus ModuleStatus
        {
            get
            {
                UInt16 moduleStatus = _dataRecord.GetNumericValueFromDataRecord<UInt16>(0);

                // The status codes match CV2 case for case.
                switch (moduleStatus)
                {
                    case 0x0101:
                        return ModuleStatus.ConsistentFAddress;

                    case 0xD3D3:
                        return ModuleStatus.InconsistentFAddress;

                    case 0x5454:
                        return ModuleStatus.ModuleIsFlashing;

                    case 0x8686:
                        return ModuleStatus.ModuleUnready;

                    case 0x9898:
                        return ModuleStatus.OnlineOfflineDifferenceOfPluggedModules;

                    default:
                        throw new Exception("ModuleStatus unsupported");
                }
            }
        }
    }
}
