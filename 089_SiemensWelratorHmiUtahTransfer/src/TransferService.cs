using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using TransferClientLib;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// The transfer service that the framework holds under ITransferService and ITransferService2: it reaches a
    /// panel through the panels' transfer client (TransferClientLib). The panel's address comes from the device's
    /// interface (Ethernet: Parameter2), from a communication link ("...;PARAMS=IPADDRESS#address;") or from the
    /// transfer settings ("HTTPS,address,port,..."). The client's progress is passed on as status and messages,
    /// its end as the finished event, and its login prompt as an input event whose answer is the password
    /// ("#CANCELED#" or none cancels the login).
    /// </summary>
    public class TransferService : ITransferService2
    {
        /// <summary>The answer of the transfer snap-in's input dialog when it is cancelled.</summary>
        private const string InputCanceled = "#CANCELED#";

        /// <summary>The account of the panels the client logs in with.</summary>
        private const string PanelUser = "smart";

        private readonly TransferClient client;
        private readonly List<string> packages = new List<string>();
        private CancellationTokenSource cancellation;
        private MultiLanguageString lastErrorMessage = new MultiLanguageString(string.Empty);

        public TransferService() : this(TransferClient.Instance)
        {
        }

        public TransferService(TransferClient client)
        {
            this.client = client;
        }

        public event TransferMessageEventHandler TransferServiceMessage;
        public event TransferMessageBoxEventHandler TransferServiceMessageBox;
        public event TransferInputEventHandler TransferServiceInput;
        public event EnableCancelEventHandler TransferServiceEnableCancel;
        public event TransferSetTextEventHandler TransferServiceSetText;
        public event TransferStatusEventHandler TransferServiceStatus;
        public event TransferFinishedEventHandler TransferServiceFinished;

        public bool IsEventsBound { get; set; }

        public MultiLanguageString GetLastErrorMessage()
        {
            return lastErrorMessage;
        }

        /// <summary>The panel's device information stands for its type: the device is consistent when the panel gives it.</summary>
        public bool CheckConsistence(IHmiDevice device)
        {
            return Run(async () => (await client.GetDeviceInformationAsync(Address(device))).Item1);
        }

        /// <summary>
        /// A transfer is allowed when the panel's port answers and it gives its device information. The check ends
        /// with the finished event, as a transfer does (the motion link's online manager counts its devices down by it).
        /// </summary>
        public TransferResults CheckVersion(IHmiDevice device)
        {
            string address = Address(device);
            bool allowed = Run(async () =>
            {
                DeviceOnlineState state = await client.DeviceConnectableTestAsync(address);
                if (state != DeviceOnlineState.Online)
                {
                    lastErrorMessage = new MultiLanguageString(MessageCodes.CONNECT_FAILED + " " + state);
                    return false;
                }
                Tuple<bool, DeviceInfo> info = await client.GetDeviceInformationAsync(address);
                Message(MessageSeverity.Information, info.Item1 ? info.Item2.ToString() : string.Empty);
                return info.Item1;
            });
            TransferServiceFinished?.Invoke(allowed);
            return allowed ? TransferResults.TransferAllowed : TransferResults.TransferError;
        }

        public TransferResults Transfer(IHmiDevice device, string sOutputFile)
        {
            return Transfer(device, sOutputFile, string.Empty);
        }

        /// <summary>
        /// Starts the transfer of the project to the device and returns TransferStarted; its end is the finished
        /// event. The package is the output file, or else the files of the info's PATH* folder (the runtime output
        /// of the project's compile, which is not in this tree: the folder given is packed as it is).
        /// </summary>
        public TransferResults Transfer(IHmiDevice device, string sOutputFile, string info)
        {
            string package = Package(sOutputFile, info);
            if (package == null)
            {
                return TransferResults.TransferError;
            }
            string address = Address(device);
            Task.Run(() => Run(() => client.UploadProjectAsync(address, package, string.Empty, false, false, cancellationToken: cancellation.Token)));
            return TransferResults.TransferStarted;
        }

        /// <summary>
        /// Transfers the project (as Transfer does) and returns when it has ended. Without an output file (the motion
        /// link's online manager gives none) the package is the runtime output of the project's compile, the target
        /// folder of the project's runtime compiler. A transfer that can't start ends with the finished event too, as
        /// the panel's client ends one.
        /// </summary>
        public TransferResults TransferSync(IHmiDevice device, string sOutputFile)
        {
            IEs2rtService compiler = UtahApplication.MainProjectContext?.GetService(typeof(IEs2rtService)) as IEs2rtService;
            string package = Package(sOutputFile, compiler == null ? string.Empty : "PATH*" + compiler.TargetPathName);
            if (package == null)
            {
                TransferServiceFinished?.Invoke(false);
                return TransferResults.TransferError;
            }
            string address = Address(device);
            return Run(() => client.UploadProjectAsync(address, package, string.Empty, false, false, cancellationToken: cancellation.Token))
                ? TransferResults.TransferSuccess : TransferResults.TransferError;
        }

        public TransferResults Backup(string deviceType, string deviceLink, string backupType, string backupFile)
        {
            string address = Address(deviceLink);
            // The backup page's tokens (FULL_BACKUP, RECEIPES, PASSWORDS, RECIPES_CSV) to the panel client's two types;
            // Guess: the others are setting backups, as the client reports any restore type but a full one.
            backupType = backupType == "FULL_BACKUP" ? "fullbackup" : "settingbackup";
            return Result(Run(() => client.GetBackupFileAsync(address, backupType, backupFile, cancellationToken: cancellation.Token)));
        }

        public TransferResults Restore(string deviceType, string deviceLink, string restoreFile)
        {
            string address = Address(deviceLink);
            return Result(Run(() => client.UploadRestoreFileAsync(address, restoreFile, string.Empty, string.Empty, cancellationToken: cancellation.Token)));
        }

        /// <summary>The panel's client has no options operation.</summary>
        public TransferResults Options(string deviceType, string deviceLink, string selection, string param)
        {
            return NotOffered();
        }

        /// <summary>Updates the panel's operating system from the image; "/DOWNLOAD_BOOT" in the parameters restarts it after.</summary>
        public TransferResults OSUpdate(string deviceType, string deviceLink, string imgPath, string param)
        {
            string address = Address(deviceLink);
            bool boot = param != null && param.IndexOf("/DOWNLOAD_BOOT", StringComparison.OrdinalIgnoreCase) >= 0;
            return Result(Run(() => client.UploadFirmwareAsync(address, imgPath, boot, cancellationToken: cancellation.Token)));
        }

        public async Task<QueryStatusResult> QueryStatusAsync(string deviceType, string deviceLink, string imagePath = "")
        {
            string address = Address(deviceLink);
            Tuple<bool, DeviceInfo> info = null;
            bool known = await RunAsync(async () => (info = await client.GetDeviceInformationAsync(address)).Item1);
            return known ? new QueryStatusResult(TransferResults.Ok, info.Item2.DeviceName, info.Item2.ReleaseNumber) : new QueryStatusResult(TransferResults.Failed);
        }

        public async Task<TransferResults> GetFirmwareInfoAsync(string deviceType, string deviceLink, string imagePath)
        {
            string address = Address(deviceLink);
            return Result(await RunAsync(async () => (await client.GetDeviceInformationAsync(address)).Item1));
        }

        /// <summary>The panel's client has no file transfer apart from the project's.</summary>
        public TransferResults FileTransfer(string deviceType, string deviceLink, string[] files, string param)
        {
            throw new NotSupportedException("no caller");
        }

        /// <summary>The panel's client writes no USB stick.</summary>
        public TransferResults RescueStick(string deviceType, string drive, string imagePath, string rescueStickPath)
        {
            return NotOffered();
        }

        public async Task<(TransferResults result, long dateTimeTicks)> GetRTDateTime(string transferSettings, string hostName)
        {
            SettingInfo setting = await Setting(transferSettings);
            return (setting != null ? TransferResults.Ok : TransferResults.Failed, setting?.DateTime ?? 0);
        }

        public async Task<TransferResults> SetRTDateTime(string transferSettings, string hostName, long dateTime)
        {
            return await SaveSetting(transferSettings, new Dictionary<string, object> { { "DateTime", dateTime } });
        }

        public async Task<(TransferResults result, bool networkDiscoveryState)> GetNetworkDiscoveryState(string transferSettings, string hostName)
        {
            SettingInfo setting = await Setting(transferSettings);
            return (setting != null ? TransferResults.Ok : TransferResults.Failed, setting?.NetworkDiscovery ?? false);
        }

        /// <summary>The panel's client uploads a project source but fetches none.</summary>
        public Task<(TransferResults functionResult, string projectSourceFile)> GetProjectSourceFileAsync(string hostName)
        {
            return Task.FromResult((NotOffered(), string.Empty));
        }

        public async Task<TransferResults> SetNetworkDiscoveryState(string transferSettings, string hostName, bool state)
        {
            return await SaveSetting(transferSettings, new Dictionary<string, object> { { "NetworkDiscovery", state } });
        }

        public async Task<(TransferResults result, bool passwordStatus)> GetRemotePasswordState(string transferSettings, string hostName)
        {
            SettingInfo setting = await Setting(transferSettings);
            return (setting != null ? TransferResults.Ok : TransferResults.Failed, setting?.HaveRemoteAccount ?? false);
        }

        /// <summary>The panel's settings tell whether it has a remote account; the client sets none.</summary>
        public Task<TransferResults> SetRemotePassword(string transferSettings, string hostName, string password)
        {
            return Task.FromResult(NotOffered());
        }

        /// <summary>Cancels the running operation; false when none runs.</summary>
        public bool Cancel()
        {
            CancellationTokenSource running = cancellation;
            if (running == null || running.IsCancellationRequested)
            {
                return false;
            }
            running.Cancel();
            return true;
        }

        /// <summary>The message as one line where asked (line breaks become spaces), trimmed.</summary>
        public string PrepareMessage(string message, bool stripCRLF)
        {
            if (message == null)
            {
                return string.Empty;
            }
            return (stripCRLF ? message.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ') : message).Trim();
        }

        /// <summary>Deletes the packages made for transfers.</summary>
        public void CleanUp()
        {
            lock (packages)
            {
                foreach (string package in packages.Where(File.Exists))
                {
                    File.Delete(package);
                }
                packages.Clear();
            }
        }

        public async Task<TransferResults> SetBootScreen(Bitmap sourceFile, string transferSettings, string deviceType, string bootScreenName, string hostName)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(string.IsNullOrEmpty(bootScreenName) ? Path.GetRandomFileName() + ".png" : bootScreenName));
            sourceFile.Save(file, ImageFormat.Png);
            try
            {
                string address = Address(transferSettings);
                return Result(await RunAsync(() => client.SetBootScreenAsync(address, file)));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Fetches the panel's boot screen into a file of the default name in the temporary folder.</summary>
        public async Task<(TransferResults result, string bootScreenName)> GetBootScreen(string transferSettings, string deviceType, string hostName, string defaultBootScreenFileName)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(defaultBootScreenFileName));
            string address = Address(transferSettings);
            bool fetched = await RunAsync(() => client.GetBootScreenAsync(address, file));
            return (Result(fetched), fetched ? file : string.Empty);
        }

        public async Task<TransferResults> ResetBootScreen(string transferSettings, string deviceType, string hostName)
        {
            string address = Address(transferSettings);
            return Result(await RunAsync(() => client.ResetBootScreenAsync(address)));
        }

        /// <summary>
        /// The project's characteristics for the device's runtime image are written into the runtime output by
        /// the project's compile, which is not in this tree; the panel's client sends the package as it is.
        /// </summary>
        public void GenerateProjectCharacteristics(IHmiDevice device, string imagePath)
        {
        }

        #region ITransferService2

        /// <summary>The panel's client reads no VNC settings back.</summary>
        public Task<(TransferResults result, VNCServerSetting settings)> GetVNCServerSettingAsync(string transferSettings, string hostName)
        {
            return Task.FromResult<(TransferResults, VNCServerSetting)>((NotOffered(), null));
        }

        public async Task<TransferResults> SetVNCServerSettingAsync(string transferSettings, string hostName, Dictionary<string, object> postData)
        {
            string address = Address(transferSettings);
            return Result(await RunAsync(() => client.SetVNCServerSettingAsync(address, Json(postData))));
        }

        /// <summary>The panel's client reads no NTP settings back.</summary>
        public Task<(TransferResults result, NTPSetting settings)> GetNTPSettingAsync(string transferSettings, string hostName)
        {
            return Task.FromResult<(TransferResults, NTPSetting)>((NotOffered(), null));
        }

        public async Task<TransferResults> SetNTPSettingAsync(string transferSettings, string hostName, Dictionary<string, object> postData)
        {
            string address = Address(transferSettings);
            return Result(await RunAsync(() => client.SetNTPSettingAsync(address, Json(postData))));
        }

        public async Task<(TransferResults result, long syncTime)> TestNTPServerNameAsync(string transferSettings, string hostName, Dictionary<string, object> postData)
        {
            string address = Address(transferSettings);
            Tuple<bool, long> tested = null;
            bool done = await RunAsync(async () => (tested = await client.TestNTPServerNameAsync(address, Json(postData))).Item1);
            return (Result(done), done ? tested.Item2 : 0);
        }

        // The wireless module members have no caller in this tree.
        public Task<(TransferResults result, WirelessModuleSetting moduleProperty)> GetWirelessModuleAsync(string transferSettings, string hostName) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> Set4GNetworkStateAsync(string transferSettings, string hostName, bool state) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> Set4GNetworkAPNSettingAsync(string transferSettings, string hostName, WirelessModuleSetting apnSetting) { throw new NotSupportedException("no caller"); }
        public Task<(TransferResults result, List<STANetworkModel> networkHTML)> GetWifiSTANetworkListAsync(string transferSettings, string hostName) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> SetWifiNetworkStateAsync(string transferSettings, string hostName, bool state) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> RefreshWifiSTANetworkAsync(string transferSettings, string hostName) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> ChangeWifiModuleTypeAsync(string transferSettings, string hostName, string moduleType) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> ConnectToNetworkAsync(string transferSettings, string hostName, string networkName, string password) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> DisconnectCurrentNetworkAsync(string transferSettings, string hostName) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> SetPLCAccessControlStateAsync(string transferSettings, string hostName, bool isPLCAccessEnabled) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> SetWifiSTANetworkDHCPAsync(string transferSettings, string hostName, WirelessModuleSetting setting) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> SetWifiAPNetworkAsync(string transferSettings, string hostName, WirelessModuleSetting setting) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> SetIOTNetworkAsync(string transferSettings, string hostName, WirelessModuleSetting setting) { throw new NotSupportedException("no caller"); }
        public Task<TransferResults> SetWifiSTANetworkAsync(string transferSettings, string hostName, WirelessModuleSetting setting) { throw new NotSupportedException("no caller"); }

        #endregion

        /// <summary>The package to transfer: the output file, or a zip of the files of the info's PATH* folder; null (with the reason as the last error) when there is neither.</summary>
        private string Package(string outputFile, string info)
        {
            if (!string.IsNullOrEmpty(outputFile) && File.Exists(outputFile))
            {
                return outputFile;
            }
            string folder = (info ?? string.Empty).Split('|').Where(part => part.StartsWith("PATH*", StringComparison.Ordinal)).Select(part => part.Substring(5)).FirstOrDefault();
            string[] files = !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
            if (files.Length == 0)
            {
                lastErrorMessage = new MultiLanguageString(MessageCodes.PROJECT_FILE_NOT_EXISTS.ToString());
                Message(MessageSeverity.Error, lastErrorMessage.ToString());
                return null;
            }
            string package = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            using (ZipArchive archive = new ZipArchive(File.Create(package), ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    using (Stream entry = archive.CreateEntry(file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/')).Open())
                    using (Stream source = File.OpenRead(file))
                    {
                        source.CopyTo(entry);
                    }
                }
            }
            lock (packages)
            {
                packages.Add(package);
            }
            return package;
        }

        /// <summary>The panel's address of the device: the address of its Ethernet interface, else its first parameter.</summary>
        private static string Address(IHmiDevice device)
        {
            DeviceInterfaceInfo info = device.DeviceInterface;
            return string.IsNullOrEmpty(info.Parameter2) ? info.Parameter1 : info.Parameter2;
        }

        /// <summary>The panel's address in a link ("...;PARAMS=IPADDRESS#address;") or transfer settings ("HTTPS,address,port,...").</summary>
        private static string Address(string link)
        {
            link = link ?? string.Empty;
            string parameters = link.Split(';').Where(part => part.StartsWith("PARAMS=", StringComparison.Ordinal)).Select(part => part.Substring(7)).FirstOrDefault();
            if (parameters != null)
            {
                return parameters.Split('#').Last();
            }
            string[] settings = link.Split(',');
            return settings.Length > 1 ? settings[1] : link;
        }

        private async Task<SettingInfo> Setting(string transferSettings)
        {
            string address = Address(transferSettings);
            SettingInfo setting = null;
            await RunAsync(async () => (setting = await client.GetSettingAsync(address)) != null);
            return setting;
        }

        private async Task<TransferResults> SaveSetting(string transferSettings, Dictionary<string, object> values)
        {
            string address = Address(transferSettings);
            return Result(await RunAsync(() => client.SaveSettingAsync(address, Json(values))));
        }

        /// <summary>The values as a JSON object: true, false and numbers as they are, the rest as strings.</summary>
        private static string Json(Dictionary<string, object> values)
        {
            return "{" + string.Join(",", (values ?? new Dictionary<string, object>()).Select(pair => "\"" + pair.Key + "\":" + JsonValue(pair.Value))) + "}";
        }

        private static string JsonValue(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case bool boolean:
                    return boolean ? "true" : "false";
                case string text:
                    return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                case IFormattable number when value.GetType().IsPrimitive || value is decimal:
                    return number.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return JsonValue(value.ToString());
            }
        }

        private static TransferResults Result(bool done)
        {
            return done ? TransferResults.Ok : TransferResults.Failed;
        }

        private TransferResults NotOffered()
        {
            lastErrorMessage = new MultiLanguageString(MessageCodes.NO_VALID_SETTINGS.ToString());
            return TransferResults.Failed;
        }

        /// <summary>
        /// Runs an operation and waits for it; meanwhile the input it asks for (the panel's login) is asked on
        /// this, the waiting thread (the transfer snap-in's input dialog is a window of its caller's thread).
        /// </summary>
        private bool Run(Func<Task<bool>> operation)
        {
            var requests = new System.Collections.Concurrent.BlockingCollection<Action>();
            callerRequests = requests;
            Task<bool> running = Task.Run(() => RunAsync(operation));
            running.ContinueWith(task => requests.CompleteAdding());
            foreach (Action request in requests.GetConsumingEnumerable())
            {
                request();
            }
            return running.GetAwaiter().GetResult();
        }

        /// <summary>The requests to run on the thread that waits for the operation running (none for an operation awaited).</summary>
        private System.Collections.Concurrent.BlockingCollection<Action> callerRequests;

        /// <summary>The input asked for: on the thread waiting in Run, where one waits for the operation, else here.</summary>
        private string Input(string reason, string caption)
        {
            var requests = callerRequests;
            string answer = null;
            using (var answered = new ManualResetEventSlim())
            {
                Action ask = () =>
                {
                    try
                    {
                        answer = TransferServiceInput?.Invoke(reason, caption);
                    }
                    finally
                    {
                        answered.Set();
                    }
                };
                if (requests != null && !requests.IsAddingCompleted && requests.TryAdd(ask))
                {
                    answered.Wait();
                }
                else
                {
                    ask();
                }
            }
            return answer;
        }

        /// <summary>
        /// Runs an operation of the client with its events passed on as this service's; an exception of the
        /// connection ends it as failed, with its message as the last error.
        /// </summary>
        private async Task<bool> RunAsync(Func<Task<bool>> operation)
        {
            lastErrorMessage = new MultiLanguageString(string.Empty);
            cancellation = new CancellationTokenSource();
            client.TransferInProgressEvent += OnProgress;
            client.TransferFinishedEvent += OnFinished;
            client.TransferAuthorizationEvent += OnAuthorization;
            TransferServiceEnableCancel?.Invoke(true);
            try
            {
                return await operation();
            }
            catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is IOException || e is OperationCanceledException || e is System.Net.WebException)
            {
                lastErrorMessage = new MultiLanguageString(e.Message);
                Message(MessageSeverity.Error, e.Message);
                return false;
            }
            finally
            {
                client.TransferInProgressEvent -= OnProgress;
                client.TransferFinishedEvent -= OnFinished;
                client.TransferAuthorizationEvent -= OnAuthorization;
                TransferServiceEnableCancel?.Invoke(false);
            }
        }

        private void Message(MessageSeverity severity, string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                TransferServiceMessage?.Invoke(severity, message);
            }
        }

        private static bool Failure(MessageCodes code)
        {
            return code >= MessageCodes.TRANSFER_ERROR;
        }

        private void OnProgress(object sender, TransferInProgressEventArgs e)
        {
            MessageCodes code = (MessageCodes)e.Code;
            if (Failure(code))
            {
                lastErrorMessage = new MultiLanguageString(string.IsNullOrEmpty(e.Message) ? code.ToString() : code + " " + e.Message);
            }
            Message(Failure(code) ? MessageSeverity.Error : MessageSeverity.Information, string.IsNullOrEmpty(e.Message) ? code.ToString() : code + " " + e.Message);
            TransferServiceStatus?.Invoke(e.Percent);
        }

        private void OnFinished(object sender, MessageCodes result)
        {
            if (Failure(result))
            {
                lastErrorMessage = new MultiLanguageString(result.ToString());
            }
            TransferServiceFinished?.Invoke(!Failure(result));
        }

        /// <summary>The client's login prompt, asked as input; the panel's refusal of an earlier password is its message.</summary>
        private AuthorizationResult OnAuthorization(Progress progress)
        {
            string reason = progress == null || progress.Code == 0 ? string.Empty : ((MessageCodes)progress.Code + " " + progress.Message).Trim();
            if (reason.Length > 0)
            {
                lastErrorMessage = new MultiLanguageString(reason);
            }
            string password = Input(reason, "Password");
            return password == null || password == InputCanceled
                ? new AuthorizationResult { Result = TransferClient.AUTHORIZATION_CANCELLED, User = PanelUser, Password = ServiceHelper.CANCEL_FLAG }
                : new AuthorizationResult { User = PanelUser, Password = password };
        }
    }
}
