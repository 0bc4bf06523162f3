/*
 * Writes a submodule's IO data items and its F-parameter record presence into an OctetStream as
 * little-endian words. Data type strings are mapped to numeric identifiers; an unknown string maps
 * to 0 and is reported on the console. SerializeIOData writes an item count capped at 1440, then
 * for each item its type, an optional length word and an optional bit-count word.
 * SerializeRecordData writes a presence byte, an optional index and CRC, and a zero record count.
 * Bytes go out in call order, so callers control the section layout.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    public static class SubmoduleIdentNumberUtility
    {
        /// <summary>
        /// This method maps special DataType-Strings to the DataType numbers as documented in Profinet GSD 2.4.1
        /// </summary>
        private static UInt16 DataTypeNumericIdentifierFromString(string sDataType)
        {
            switch (sDataType)
            {
                case "Bit": return 1;

                case "BitArea": return 14; // Profinet 2.4 GSD, not INT8 as documented in the device family reference manual

                case "Integer8": return 2;
                case "Integer16": return 3;
                case "Integer32": return 4;
                case "Integer64": return 55;
                case "Unsigned8": return 5;
                case "Unsigned16": return 6;
                case "Unsigned32": return 7;
                case "Unsigned64": return 56;
                case "Float32": return 8;
                case "Float64": return 15;

                case "Date": return 50;
                case "TimeOfDay with date indication": return 12;
                case "TimeOfDay without date indication": return 52;
                case "TimeDifference with date indication": return 53;
                case "TimeDifference without date indication": return 54;
                case "NetworkTime": return 58;
                case "NetworkTimeDifference": return 59;

                case "VisibleString": return 9;
                case "OctetString": return 10;

                case "Unsigned8+Unsigned8": return 102;    // entry status for PN-PN coupling V3.3

                // For the use case "Profienergy energy reports" extensions are needed
                case "Float32+Unsigned8": return 101;
                // Both spellings map to the same identifier, 101.
                case "Float32+Status8": return 101;

                case "F_MessageTrailer4Byte": return 110;
                case "F_MessageTrailer5Byte": return 111;

                default:
                    Console.WriteLine("Unknown DataType=" + sDataType + "!");
                    // Unknown types are not rejected; 0 is written into the stream as the data
                    // type.
                    return 0;
            }
        }

        /// <summary>
        /// This method adds a collection section of all input or output DataItems of the given submodule to the already
        /// initialized OctetStream.
        /// </summary>
        internal static void SerializeIOData(SubmoduleParams smp, string InOrOut, OctetStream os)
        {
            // Any value other than exactly "Input" selects the output list.
            List<AddressParams> dataItemList = (InOrOut == "Input") ? smp.InputAddresses : smp.OutputAddresses;
            if (dataItemList.Count == 0)
            {
                // An empty list is written as a single zero word.
                os.AddWordLE(0, "no " + InOrOut);
                return;
            }

            int cnt = dataItemList.Count;
            // Example: 1500 items gives a count of 1440, and only the first 1440 items are
            // written.
            if (cnt > 1440)
            {
                cnt = 1440;
            }

            os.AddWordLE((UInt16)cnt, "number of " + InOrOut + " DataItems");

            int i = 0;

            foreach (AddressParams one in dataItemList)
            {
                // The loop returns at the first item beyond the cap.
                if (i < cnt)

                {
                    string sDataDescriptor = one.DataType;
                    UInt16 dataTypeNr = DataTypeNumericIdentifierFromString(sDataDescriptor);
                    os.AddWordLE(dataTypeNr, "DataType=" + sDataDescriptor);
                    // Only types 9 and 10 carry a length word; a length of 0 is written as 1.
                    if (dataTypeNr == 9 || dataTypeNr == 10)
                    {
                        UInt16 length = one.Length;
                        if (length == 0)
                        {
                            Console.WriteLine("(Octet)String with no Length or Length=0!");
                            length = 1;
                        }
                        os.AddWordLE(length, "(Octet)String length");
                    }

                    // Unsigned types and OctetString get an extra zero BitDataItems word; signed,
                    // float, time and other types do not.
                    if (dataTypeNr == 5 || dataTypeNr == 6 || dataTypeNr == 7 || dataTypeNr == 56 || dataTypeNr == 10)
                    {
                        os.AddWordLE((UInt16)0, "number of BitDataItems");
                    }
                }
                else
                {
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// This method adds a collection section of all ParameterRecordDataItems of the given submodule to the already
        /// initialized OctetStream. But currently, we don't support any ParameterRecordDataItems.
        /// </summary>
        internal static void SerializeRecordData(SubmoduleParams smp, OctetStream os)
        {
            // Present: 1 + 2 + 4 = 7 bytes, plus the 2-byte count makes 9. Absent: 1 + 2 = 3
            // bytes.
            if (smp.FParamDataRecord)
            {
                os.AddByte(0x01, "F_ParameterRecordDataItem is present");
                os.AddWordLE(smp.FParam_Index, "Index");
                os.AddDWordLE(smp.FParam_DescCRC, "F_ParamDescCRC");
            }
            else
            {
                os.AddByte(0x00, "F_ParameterRecordDataItem not present");
            }
            os.AddWordLE(0x00, "number of ParameterRecordDataItems");
        }

        /// <summary>
        /// Length is serialized only for types 9 and 10.
        /// </summary>
        internal struct AddressParams
        {
            public string DataType;
            public ushort Length;
        }

        /// <summary>
        /// Both address lists must be non-null before serialization, because their Count is read; a
        /// default-initialized struct has null lists.
        /// </summary>
        internal struct SubmoduleParams
        {
            public List<AddressParams> InputAddresses;
            public List<AddressParams> OutputAddresses;
            public bool FParamDataRecord;
            /// <summary>
            /// FParam_Index and FParam_DescCRC are written only when FParamDataRecord is true.
            /// </summary>
            public ushort FParam_Index;
            public uint FParam_DescCRC;
        }
    }
}
