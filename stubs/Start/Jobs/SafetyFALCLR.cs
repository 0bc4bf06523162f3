// Jobs of the wrappers of the safety F-access layer (part 058): the host opens F_AL_Factory on its
// online access to a device (the stand-in device of stubs/), a termination request and a cyclic LED
// flash manager, and calls the wrappers it creates for the bus master and a module.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Devices;
using Siemens.Welrator.Safety.FAL.CLR;
using Siemens.Welrator.Safety.FAL.CLR.Internal;
using static Start.Jobs.SafetyFALBL;

namespace Start.Jobs
{
    static class SafetyFALCLR
    {
        [Job("fal-wrappers", "SERIAL SLOT SRC DST [INDEX COUNT] - the wrappers F_AL_Factory creates for the bus master of the device and one of its modules")]
        static string Wrappers(string[] args)
        {
            using (F_AL_Factory factory = Open(new SafetyModuleDevice(args[0]), new HostTerminationRequest(), out ICyclicLedFlashManager flashes))
            using (flashes)
            {
                IBackplaneBusMaster_Wrapper busMaster = factory.CreateBackplaneBusMaster_Wrapper();
                IBackplaneBusMasterInformation_Wrapper information = busMaster.LoadBackplaneBusMasterInformation();
                int[] n = args.Skip(1).Select(a => (int)(long)Number(a)).ToArray();
                IModule_Wrapper module = n.Length > 3 ? busMaster.CreateNewModule(n[0], 0, n[1], n[2], n[3], n[4]) : busMaster.CreateNewModule(n[0], 0, n[1], n[2]);
                return string.Join(Environment.NewLine,
                    $"bus master: {busMaster.GetType().Name}, {information.GetType().Name} with serial number '{information.SerialNumber}'",
                    $"module: {module.GetType().Name}");
            }
        }

        [Job("fal-module-info", "SLOT HEX - the module information wrapper of a module that answers with this status record")]
        static string ModuleInfo(string[] args)
        {
            var device = new SafetyModuleDevice("");
            byte slot = (byte)Number(args[0]);
            device.Records[(slot, 242)] = Bytes(args[1]);
            using (F_AL_Factory factory = Open(device, new HostTerminationRequest(), out ICyclicLedFlashManager flashes))
            using (flashes)
            {
                IModuleInformation_Wrapper info = factory.CreateBackplaneBusMaster_Wrapper().CreateNewModule(slot, 0, 0, 0).LoadModuleInformation();
                return $"{info.ModuleStatus}, command version 0x{info.CommandVersion:X}, session {info.SessionId}";
            }
        }

        [Job("fal-compare", "SLOT SRC DST CRC HEX - compares a module's F-parameter record (index 128) with its planned addresses and CRC")]
        static string Compare(string[] args)
        {
            var device = new SafetyModuleDevice("");
            byte slot = (byte)Number(args[0]);
            device.Records[(slot, 128)] = Bytes(args[4]);
            using (F_AL_Factory factory = Open(device, new HostTerminationRequest(), out ICyclicLedFlashManager flashes))
            using (flashes)
            {
                IModule_Wrapper module = factory.CreateBackplaneBusMaster_Wrapper().CreateNewModule(slot, 0, (int)Number(args[1]), (int)Number(args[2]));
                IOnlineOfflineComparisonResult_Wrapper result = module.CompareOnlineOfflineParameters(128, (uint)Number(args[3]));
                return $"source {result.OnlineFSourceAddress}/{result.OfflineFSourceAddress}, destination {result.OnlineFDestinationAddress}/{result.OfflineFDestinationAddress}, " +
                    $"F-par CRC 0x{result.OnlineFParCrc:X}/0x{result.OfflineFParCrc:X}: addresses {(result.OnlineOfflineAddressesEquality ? "same" : "different")}, " +
                    $"CRC {(result.OnlineOfflineCrcEquality ? "same" : "different")}";
            }
        }

        [Job("fal-flash", "SERIAL SLOT SRC DST HEX CYCLES - makes the module (status record HEX) blink for CYCLES flashes of 20 ms, cancels, and prints the records sent")]
        static string Flash(string[] args)
        {
            var device = new SafetyModuleDevice(args[0]);
            byte slot = (byte)Number(args[1]);
            int cycles = (int)Number(args[5]);
            device.Records[(slot, 242)] = Bytes(args[4]);
            using (F_AL_Factory factory = Open(device, new HostTerminationRequest(), out ICyclicLedFlashManager flashes, 20))
            using (flashes)
            {
                IModule_Wrapper module = factory.CreateBackplaneBusMaster_Wrapper().CreateNewModule(slot, 0, (int)Number(args[2]), (int)Number(args[3]));
                if (!module.Blink())
                {
                    return "the module does not flash";
                }
                var wait = Stopwatch.StartNew();
                while (Written(device) < cycles && wait.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Thread.Sleep(5);
                }
                bool cancelled = module.Cancel();
                var sent = device.Written.ToList();
                return string.Join(Environment.NewLine, sent.Take(cycles).Select(w => Hex(w.Record))
                    .Concat(new[] { cancelled ? $"cancel: {Hex(sent.Last(w => w.Record[0] == 0xFE).Record)}" : "cancel failed" }));
            }
        }

        [Job("fal-terminate", "SERIAL SLOT HEX - flashes the module (status record HEX) until the layer asks the host to terminate")]
        static string Terminate(string[] args)
        {
            var device = new SafetyModuleDevice(args[0]);
            byte slot = (byte)Number(args[1]);
            device.Records[(slot, 242)] = Bytes(args[2]);
            var termination = new HostTerminationRequest();
            using (F_AL_Factory factory = Open(device, termination, out ICyclicLedFlashManager flashes))
            using (flashes)
            {
                IModule_Wrapper module = factory.CreateBackplaneBusMaster_Wrapper().CreateNewModule(slot, 0, 0, 0);
                int flashed = 0;
                while (module.LedFlash())
                {
                    flashed++;
                }
                return termination.Requested ? $"termination requested after {flashed} flashes" : $"flashing failed after {flashed} flashes";
            }
        }

        static F_AL_Factory Open(SafetyModuleDevice device, HostTerminationRequest termination, out ICyclicLedFlashManager flashes, int cycleTime = 30000)
        {
            flashes = new CyclicLedFlashManager(null, cycleTime);
            return new F_AL_Factory(flashes, new DeviceAccess(device), termination);
        }

        static int Written(SafetyModuleDevice device)
        {
            lock (device.Written)
            {
                return device.Written.Count;
            }
        }
    }
}
