// Jobs of the safety F-access layer's business logic (part 056): the host hands the layer its
// online access to a device (here the stand-in device of stubs/) and a termination request, as the
// hardware configuration does, and builds or reads data records through the layer's factory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Devices;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Start.Jobs
{
    static class SafetyFALBL
    {
        const byte Slot = 1;

        [Job("fal-record", "cancel|setvalid|starttimer|ledflash VERSION [SERIAL SRC DST (BUSADDR [SIGNOFLIFE]) SESSION (INDEX COUNT) BASEID] - builds the F-address command record and prints it in hex")]
        static string Record(string[] args)
        {
            var device = new SafetyModuleDevice("");
            var termination = new HostTerminationRequest();
            IDataRecordSender sender = new Factory(new DeviceAccess(device), termination).CreateDataRecordSender();
            ushort version = (ushort)Number(args[1]);
            Func<int, ulong> n = i => Number(args[i]);
            try
            {
                switch (args[0].ToLowerInvariant())
                {
                    case "cancel":
                        sender.CancelAddressAssignment(Slot, version);
                        break;
                    case "setvalid":
                        sender.ValidateFAddress(Slot, args[2], (ushort)n(3), (ushort)n(4), (byte)n(5), (uint)n(6), version, (byte)n(7), (byte)n(8), (long)n(9));
                        break;
                    case "starttimer":
                        sender.StartTimerAddressAssignment(Slot, (ushort)n(3), (ushort)n(4), (uint)n(5), args[2], version, (long)n(6));
                        break;
                    case "ledflash":
                        sender.LedFlash(Slot, args[2], (ushort)n(3), (ushort)n(4), (byte)n(5), (ushort)n(6), (uint)n(7), version, (byte)n(8), (byte)n(9), (long)n(10));
                        break;
                    default:
                        throw new ArgumentException($"no record kind '{args[0]}'");
                }
            }
            catch (FAL_Exception e) when (termination.Requested)
            {
                return $"termination requested: {e.Message}";
            }
            var written = device.Written.Single();
            return $"index {written.Index}: {Hex(written.Record)}";
        }

        [Job("fal-parse", "ium0|moduleinfo|fparam|fbaseid HEX [SRC DST CRC | BASEID CRC] - reads a record the module answered with, against the planned values")]
        static string Parse(string[] args)
        {
            var device = new SafetyModuleDevice("");
            IDataRecordReceiver receiver = new Factory(new DeviceAccess(device), new HostTerminationRequest()).CreateDataRecordReceiver();
            List<byte> record = Bytes(args[1]);
            switch (args[0].ToLowerInvariant())
            {
                case "ium0":
                    device.Records[(0, 0xAFF0)] = record;
                    return $"serial number '{receiver.LoadBackplaneBusMasterInformation().SerialNumber}'";
                case "moduleinfo":
                    device.Records[(Slot, 242)] = record;
                    IModuleInformation info = receiver.LoadModuleInformation(Slot);
                    return $"{info.ModuleStatus}, command version 0x{info.CommandVersion:X}, session {info.SessionId}";
                case "fparam":
                    device.Records[(Slot, 128)] = record;
                    IOnlineOfflineComparisonResult result = receiver.CompareOnlineOfflineParameters(Slot, 128, (ushort)Number(args[2]), (ushort)Number(args[3]), (uint)Number(args[4]));
                    return $"source {result.OnlineFSourceAddress}/{result.OfflineFSourceAddress}, destination {result.OnlineFDestinationAddress}/{result.OfflineFDestinationAddress}, " +
                        $"F-par CRC 0x{result.OnlineFParCrc:X}/0x{result.OfflineFParCrc:X}: addresses {Same(result.OnlineOfflineAddressesEquality)}, CRC {Same(result.OnlineOfflineCrcEquality)}";
                case "fbaseid":
                    device.Records[(Slot, 130)] = record;
                    IOnlineOfflineFBaseIdComparisonResult baseId = receiver.CompareOnlineOfflineFBaseIdParameters(Slot, 130, (long)Number(args[2]), (uint)Number(args[3]));
                    return $"F-base ID 0x{baseId.OnlineFBaseId:X}/0x{baseId.OfflineFBaseId:X}, CRC 0x{baseId.OnlineFBaseIdCrc:X}/0x{baseId.OfflineFBaseIdCrc:X}: " +
                        $"ID {Same(baseId.OnlineOfflineFBaseIdEquality)}, CRC {Same(baseId.OnlineOfflineFBaseIdCrcEquality)}";
                default:
                    throw new ArgumentException($"no record kind '{args[0]}'");
            }
        }

        static string Same(bool equal) => equal ? "same" : "different";

        /// <summary>A number in decimal or, with 0x, in hex.</summary>
        internal static ulong Number(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? ulong.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : (ulong)long.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Bytes written in hex, pairs apart or together ("00 1F", "001F").</summary>
        internal static List<byte> Bytes(string hex)
        {
            string digits = new string(hex.Where(Uri.IsHexDigit).ToArray());
            return digits.Length % 2 != 0 ? throw new ArgumentException($"'{hex}' has an odd number of hex digits") : Enumerable.Range(0, digits.Length / 2).Select(i => Convert.ToByte(digits.Substring(2 * i, 2), 16)).ToList();
        }

        internal static string Hex(IEnumerable<byte> bytes) => string.Join(" ", bytes.Select(b => b.ToString("X2")));
    }

    /// <summary>The framework's online access to the device, as the layer is handed it.</summary>
    sealed class DeviceAccess : IDeviceOnlineAccess
    {
        readonly SafetyModuleDevice m_Device;

        public DeviceAccess(SafetyModuleDevice device)
        {
            m_Device = device;
        }

        public bool ReadDataRecord(byte slotNumber, int index, out List<byte> out_dataRecord) => m_Device.ReadDataRecord(slotNumber, index, out out_dataRecord);

        public bool WriteDataRecord(byte slotNumber, int index, List<byte> dataRecord) => m_Device.WriteDataRecord(slotNumber, index, dataRecord);
    }

    /// <summary>The host's side of a termination request: it notes that the layer asked for one.</summary>
    sealed class HostTerminationRequest : ITerminationRequest
    {
        public bool Requested { get; private set; }

        public bool RequestTermination()
        {
            Requested = true;
            return true;
        }
    }
}
