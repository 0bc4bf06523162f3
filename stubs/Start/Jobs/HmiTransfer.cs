// Job of the HMI group's transfer (089, 090) to a panel: the transfer service (089's TransferService over the
// panels' transfer client, 091) as the framework holds it in the project's context, used as the transfer
// snap-in's DoTransfer (090) uses it for a device: the service by the device's generation, its events bound,
// the project's characteristics, the version check, then the transfer of the project, whose end is the
// service's finished event. The snap-in reaches DoTransfer only through its compile queue (the project's
// compiler is not in this tree), so the job makes these calls; the project's runtime output is the folder given,
// its device 080's HmiDevice, made by the project's device manager.
// The start runs the stand-in panel (stubs/Devices/HmiPanel) on a loopback address for the job.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Devices;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Transfer;
using TransferClientLib;

namespace Start.Jobs
{
    static class HmiTransfer
    {
        [Job("hmi-transfer", "PASSWORD PROJECTFOLDER - transfers the project (the files of PROJECTFOLDER, as its runtime output) to a panel (the stand-in, password "
            + HmiPanelTransfer.StandInPassword + ") through the HMI transfer service, as the transfer snap-in does: version check (the panel's login is asked for as input, "
            + "answered with PASSWORD, then cancelled), transfer with its messages and progress, and its end; a missing project folder or a wrong password ends it with the reason")]
        static string Transfer(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: hmi-transfer PASSWORD PROJECTFOLDER");
            }
            var lines = new List<string>();
            Action<string> log = line =>
            {
                lock (lines)
                {
                    // The panel is asked for its progress more often than it changes.
                    if (lines.LastOrDefault() != line)
                    {
                        lines.Add(line);
                    }
                }
            };
            using (HmiPanel panel = new HmiPanel(HmiPanelTransfer.StandInPassword).Start())
            {
                // The stand-in panel answers on http.
                TransferClient.Instance.Scheme = "http";
                // The framework's project context holds the transfer service.
                var context = new Context(null, null);
                var service = new TransferService();
                context.AddService(typeof(ITransferService), service);
                context.AddService(typeof(ITransferService2), service);
                // The project's device (the project is not in this tree: its device manager only), an HMI panel that takes part
                // in transfers, reached over Ethernet at the address.
                var managers = new ManagerHost(context);
                context.AddService(typeof(IManagerHost), managers);
                managers.Add(typeof(HmiDevice), new HmiObjectManager(typeof(HmiDevice)));
                var device = (HmiDevice)managers[TypeResolver.Device].CreateHmiObject(HmiObjectHandle.Empty, "HMI_1");
                device.GoOnline = true;
                device.DeviceInterface = new DeviceInterfaceInfo { InterfaceType = "ETHERNET", Parameter1 = "IP", Parameter2 = panel.Address };

                ITransferService transferService = TransferServiceExtensions.GetTransferService(context, device.DeviceType);
                var answers = new Queue<string>(new[] { args[0] });
                var finished = new ManualResetEventSlim();
                string message = "";
                TransferInputEventHandler input = (reason, caption) =>
                {
                    log($"asked for the {caption.ToLowerInvariant()}" + (reason.Length == 0 ? "" : $" after {reason}"));
                    // The snap-in's input dialog answers "#CANCELED#" when it is cancelled.
                    return answers.Count > 0 ? answers.Dequeue() : "#CANCELED#";
                };
                TransferMessageEventHandler messaged = (severity, text) =>
                {
                    message = text;
                    if (severity != MessageSeverity.Information || !text.Contains("_"))
                    {
                        log($"{severity}: {text.Replace(Environment.NewLine, ", ")}");
                    }
                };
                TransferStatusEventHandler status = percent => log($"{message} {percent}%");
                TransferFinishedEventHandler done = success =>
                {
                    log($"finished: {(success ? "succeeded" : "failed, " + transferService.GetLastErrorMessage())}");
                    finished.Set();
                };
                transferService.TransferServiceInput += input;
                transferService.TransferServiceMessage += messaged;
                transferService.TransferServiceStatus += status;
                transferService.TransferServiceFinished += done;
                transferService.IsEventsBound = true;
                try
                {
                    transferService.GenerateProjectCharacteristics(device, "");
                    TransferResults version = transferService.CheckVersion(device);
                    // The check ends with its own finished event: the transfer's is waited for.
                    finished.Reset();
                    log($"version check: {version}" + (version == TransferResults.TransferAllowed ? "" : $", {transferService.GetLastErrorMessage()}"));
                    if (version == TransferResults.TransferAllowed)
                    {
                        TransferResults started = transferService.Transfer(device, null, "PATH*" + args[1] + "|IMAGEPATH*");
                        if (started == TransferResults.TransferStarted)
                        {
                            finished.Wait(TimeSpan.FromMinutes(1));
                        }
                        else
                        {
                            log($"transfer: {started}, {transferService.GetLastErrorMessage()}");
                        }
                    }
                }
                finally
                {
                    transferService.TransferServiceInput -= input;
                    transferService.TransferServiceMessage -= messaged;
                    transferService.TransferServiceStatus -= status;
                    transferService.TransferServiceFinished -= done;
                    transferService.IsEventsBound = false;
                    transferService.CleanUp();
                }
            }
            lock (lines)
            {
                return string.Join(Environment.NewLine, lines);
            }
        }
    }
}
