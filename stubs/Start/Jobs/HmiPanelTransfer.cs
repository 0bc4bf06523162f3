// Jobs of the transfer client to an HMI panel (part 091). Each talks to the panel at
// --panel [SCHEME://]ADDRESS (https unless a scheme is given); with no --panel the start runs a
// stand-in panel (stubs/Devices/HmiPanel) on a loopback address of this machine for the job,
// with the password StandInPassword. The passwords given are answered in turn each time the panel
// asks to log in; once they are used up the login is cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Devices;
using TransferClientLib;

namespace Start.Jobs
{
    static class HmiPanelTransfer
    {
        /// <summary>The password of the stand-in panel the start runs.</summary>
        public const string StandInPassword = "panel";

        /// <summary>The user the login prompt answers with: the panel's account.</summary>
        const string User = "smart";

        [Job("panel-info", "[--panel ADDRESS] PASSWORD - tests the panel's port and reads its device information")]
        static string Info(string[] args)
        {
            return Run(args, 1, 1, async (client, ip, rest, log) =>
            {
                log($"port: {await client.DeviceConnectableTestAsync(ip)}");
                Tuple<bool, DeviceInfo> info = await client.GetDeviceInformationAsync(ip);
                log(info.Item1 ? info.Item2.ToString() : "no device information");
            });
        }

        [Job("panel-login", "[--panel ADDRESS] PASSWORD... - logs in to the panel, trying the passwords in turn")]
        static string Login(string[] args)
        {
            return Run(args, int.MaxValue, 1, async (client, ip, rest, log) =>
            {
                log(await client.GetSettingAsync(ip) != null ? "logged in" : "not logged in");
            });
        }

        [Job("panel-transfer", "[--panel ADDRESS] PASSWORD PROJECT [SOURCE] - transfers a project file (and its source) to the panel, following its progress")]
        static string Transfer(string[] args)
        {
            return Run(args, 1, 2, async (client, ip, rest, log) =>
            {
                bool done = await client.UploadProjectAsync(ip, rest[0], rest.ElementAtOrDefault(1) ?? "", false, false);
                log(done ? "transferred" : "not transferred");
            });
        }

        [Job("panel-backup", "[--panel ADDRESS] PASSWORD fullbackup|settingbackup FILE - backs the panel up into FILE")]
        static string Backup(string[] args)
        {
            return Run(args, 1, 3, async (client, ip, rest, log) =>
            {
                log(await client.GetBackupFileAsync(ip, rest[0], rest[1]) ? $"backed up to {rest[1]}" : "not backed up");
            });
        }

        [Job("panel-restore", "[--panel ADDRESS] PASSWORD FILE fullbackup|settingbackup [SOURCE] - restores the panel from a backup FILE and reads its settings")]
        static string Restore(string[] args)
        {
            return Run(args, 1, 3, async (client, ip, rest, log) =>
            {
                log(await client.UploadRestoreFileAsync(ip, rest[0], rest.ElementAtOrDefault(2) ?? "", rest[1]) ? "restored" : "not restored");
                log(Settings(await client.GetSettingAsync(ip)));
            });
        }

        [Job("panel-setting", "[--panel ADDRESS] PASSWORD [NAME=VALUE...] - writes the panel's settings given and reads them")]
        static string Setting(string[] args)
        {
            return Run(args, 1, 1, async (client, ip, rest, log) =>
            {
                if (rest.Length > 0)
                {
                    string json = "{" + string.Join(",", rest.Select(Member)) + "}";
                    log(await client.SaveSettingAsync(ip, json) ? "saved" : "not saved");
                }
                log(Settings(await client.GetSettingAsync(ip)));
            });
        }

        static string Settings(SettingInfo s)
        {
            return s == null ? "no settings" : $"NetworkDiscovery={s.NetworkDiscovery} HaveRemoteAccount={s.HaveRemoteAccount} DateTime={s.DateTime}";
        }

        /// <summary>NAME=VALUE as a JSON member: true, false and numbers as they are, the rest as a string.</summary>
        static string Member(string pair)
        {
            int at = pair.IndexOf('=');
            if (at < 0)
            {
                throw new ArgumentException($"'{pair}': NAME=VALUE expected");
            }
            string name = pair.Substring(0, at), value = pair.Substring(at + 1);
            bool plain = value == "true" || value == "false" || long.TryParse(value, out _);
            return $"\"{name}\":" + (plain ? value : "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
        }

        /// <summary>
        /// Runs a job against the panel with the client as the framework holds it, answering its login
        /// prompts with the first <paramref name="passwords"/> arguments and logging its progress;
        /// fewer than <paramref name="needed"/> arguments besides --panel ADDRESS print the job's usage.
        /// </summary>
        static string Run(string[] args, int passwords, int needed, Func<TransferClient, string, string[], Action<string>, Task> job, [CallerMemberName] string caller = null)
        {
            List<string> rest = args.ToList();
            int option = rest.IndexOf("--panel");
            string address = null;
            if (option >= 0)
            {
                address = rest.ElementAtOrDefault(option + 1);
                rest.RemoveRange(option, Math.Min(2, rest.Count - option));
            }
            if (rest.Count < needed || option >= 0 && address == null)
            {
                JobAttribute usage = typeof(HmiPanelTransfer).GetMethod(caller, BindingFlags.Static | BindingFlags.NonPublic).GetCustomAttribute<JobAttribute>();
                throw new ArgumentException($"usage: {usage.Name} {usage.Usage.Substring(0, usage.Usage.IndexOf(" - ", StringComparison.Ordinal))}");
            }
            var answers = new Queue<string>(rest.Take(passwords));
            var lines = new List<string>();
            Action<string> log = line =>
            {
                lock (lines)
                {
                    lines.Add(line);
                }
            };
            TransferClient client = TransferClient.Instance;
            TransferClient.TransferAuthorizationEventHandler authorize = progress =>
            {
                log("asked to log in" + (progress.Code == 0 ? "" : $" after {(MessageCodes)progress.Code} {progress.Message}"));
                return answers.Count > 0
                    ? new AuthorizationResult { User = User, Password = answers.Dequeue() }
                    : new AuthorizationResult { Result = TransferClient.AUTHORIZATION_CANCELLED, User = User, Password = ServiceHelper.CANCEL_FLAG };
            };
            TransferClient.TransferInProgressEventHandler progressed = (sender, e) =>
            {
                lock (lines)
                {
                    // The panel is asked for its progress more often than it changes.
                    if (lines.LastOrDefault() != $"{(MessageCodes)e.Code} {e.Percent}%")
                    {
                        lines.Add($"{(MessageCodes)e.Code} {e.Percent}%");
                    }
                }
            };
            TransferClient.TransferFinishedEventHandler finished = (sender, result) => log($"finished: {result}");
            HmiPanel panel = address == null ? new HmiPanel(StandInPassword).Start() : null;
            string[] scheme = (address ?? "http://" + panel.Address).Split(new[] { "://" }, StringSplitOptions.None);
            client.Scheme = scheme.Length > 1 ? scheme[0] : "https";
            client.TransferAuthorizationEvent += authorize;
            client.TransferInProgressEvent += progressed;
            client.TransferFinishedEvent += finished;
            try
            {
                Task.Run(() => job(client, scheme.Last(), rest.Skip(passwords).ToArray(), log)).GetAwaiter().GetResult();
            }
            finally
            {
                client.TransferAuthorizationEvent -= authorize;
                client.TransferInProgressEvent -= progressed;
                client.TransferFinishedEvent -= finished;
                panel?.Dispose();
            }
            lock (lines)
            {
                return string.Join(Environment.NewLine, lines);
            }
        }
    }
}
