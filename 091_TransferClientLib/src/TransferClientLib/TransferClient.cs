/*
 * Talks to a device's transfer service on port 5001. It reads settings and device info, uploads
 * project, firmware and restore packages, downloads backups, and changes boot screen, network, VNC
 * and NTP settings. Nearly every request goes through RunWithLoginAsync, which retries transport
 * failures, asks the TransferAuthorizationEvent handler for credentials on a 401, logs in with a
 * hashed password, reruns the request, and turns some error statuses into TransferInProgressEvent
 * codes. Long transfers check the settings first and then start a timer that polls the progress
 * endpoint. They run the transfer, stop the timer, and raise a final progress and a
 * TransferFinishedEvent. One HttpClient with a shared cookie container carries the session cookie
 * across calls, and a server certificate passes on normal validation or on a chain ending at a
 * root embedded in the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.TransferTool;

namespace TransferClientLib
{
    /// <summary>
    /// Shared client reached through Instance. Its mutable state is used by every call:
    /// TransferResult, RequestCanceled, the progress timer and its handler, and
    /// currentAuthorization. The single timer and its single stored handler can serve one transfer
    /// at a time.
    /// </summary>
    public class TransferClient
    {
        /// <summary>
        /// Guards the one-time creation of the shared instance in Instance.
        /// </summary>
        private static readonly object lockObject = new object();
        private const string DEFAULT_USERNAME = "smart";
        private const string PROGRESS_ID = "NORTAVEL_FLEXIBLE_SMART";
        private const string SERVER_PORT = "5001";
        /// <summary>
        /// Extra attempts RunWithLoginAsync makes after the first request returns the
        /// HttpRequestException status, so a request runs at most six times in total.
        /// </summary>
        private const int MAX_REQUEST_TRY_LIMIT = 5;
        /// <summary>
        /// Timer interval in milliseconds. The handler stops the timer while it polls, so this is
        /// the pause between the end of one poll and the start of the next.
        /// </summary>
        private const int UPDATE_PROGRESS_INTERVAL = 50;
        /// <summary>
        /// Used for two things: the 100 ms wait before TransferFinishedEvent, and the 100 percent
        /// value of a successful final progress.
        /// </summary>
        private const int PROGRESSBAR_UPDATE_DELAY_INTERVAL = 100;
        /// <summary>
        /// Seconds before the token for the boot screen download or upload cancels. This covers the
        /// login prompt and the rerun as well.
        /// </summary>
        private const int HTTP_TIMEOUT = 120;
        /// <summary>
        /// Serves as the bound for in-progress codes: the poller forwards only codes greater than
        /// 1000 and less than 1100.
        /// </summary>
        private const int REQUEST_DELAY_INTERVAL = 1000;
        /// <summary>
        /// Milliseconds each GET, POST, DELETE and login request may take before its token cancels
        /// it. These tokens are the only limit, because the HttpClient timeout is infinite.
        /// </summary>
        private const int CANCELLATION_EVENT_TIMEOUT = 30000;
        private const string SET_COOKIE_KEY = "Set-Cookie";
        /// <summary>
        /// Sentinel password. When the authorization handler returns it, PerformLoginAsync treats
        /// the prompt as cancelled and sets RequestCanceled without contacting the device.
        /// </summary>
        private const string PASSWORD_CANCEL = "~+^CANCELED^+~";

        public const int AUTHORIZATION_CANCELLED = 1;

        //HttpClient is intended to instantiated once and re-used throughout the life of an application.
        private static TransferClient client = null;

        private readonly HttpClient httpClient;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread pool thread, so progress events from
        /// polling arrive off the thread that started the transfer.
        /// </summary>
        private readonly System.Timers.Timer progressTimer = new System.Timers.Timer(UPDATE_PROGRESS_INTERVAL);
        /// <summary>
        /// Credentials from the most recent authorization prompt, overwritten on every prompt.
        /// </summary>
        private AuthorizationResult currentAuthorization = null;

        /// <summary>
        /// Called when a login is needed. The argument is the device's last login or 403 reply, or
        /// an empty Progress on the first prompt. The handler returns the user and password, or
        /// PASSWORD_CANCEL to abort.
        /// </summary>
        public delegate AuthorizationResult TransferAuthorizationEventHandler(Progress result);

        public event TransferInProgressEventHandler TransferInProgressEvent;

        public delegate void TransferFinishedEventHandler(object sender, MessageCodes result);

        public delegate void TransferInProgressEventHandler(object sender, TransferInProgressEventArgs e);

        public event TransferFinishedEventHandler TransferFinishedEvent;

        public event TransferAuthorizationEventHandler TransferAuthorizationEvent;

        /// <summary>
        /// Poll handler installed by GetProgressPeriodically. It is kept so that
        /// StopGettingProgress can detach this exact delegate.
        /// </summary>
        System.Timers.ElapsedEventHandler timerElapsedHander;

        /// <summary>
        /// Stays false until the first in-range progress code arrives. From then on, polls go
        /// through the login path and can prompt on a 401.
        /// </summary>
        private bool progressTimerRunning = false;

        /// <summary>
        /// Doubles as the polling state. OPERATION_IN_PROGRESS makes the poll loop reschedule
        /// itself and stops BeforeResquestHandle from clearing RequestCanceled. StopGettingProgress
        /// sets SUCCESSFUL whatever the transfer's outcome, and the default value is
        /// TRANSFER_ERROR.
        /// </summary>
        public MessageCodes TransferResult { get; set; } = MessageCodes.TRANSFER_ERROR;

        /// <summary>
        /// Shared with the handler, so cookies from the login response are sent with later
        /// requests. RunWithLoginAsync also reads and re-adds cookies here.
        /// </summary>
        private readonly CookieContainer cookieContainer;

        /// <summary>
        /// Writes process-wide ServicePointManager settings, which apply to every
        /// ServicePointManager-based connection in the process, not only to this client's.
        /// </summary>
        public TransferClient()
        {
            // common tls version
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidationCallbackStandardHandle;
            cookieContainer = new CookieContainer();
            // Because UseCookies is on and the container is shared, the session cookie set by the
            // login POST goes out with every later request to the same host.
            var serverHandler = new HttpClientHandler()
            {
                ClientCertificateOptions = ClientCertificateOption.Manual,
                UseCookies = true,
                CookieContainer = cookieContainer
            };

            // With an infinite client timeout, each request's limit comes only from its token: 30
            // s for small requests, HTTP_TIMEOUT for the boot screen, and the caller's token alone
            // for transfers.
            httpClient = new HttpClient(serverHandler)
            {
                Timeout = System.Threading.Timeout.InfiniteTimeSpan
            };
        }

        
        /// <summary>
        /// Adapts the ServicePointManager callback signature to the handler below. The new
        /// HttpRequestMessage only fills the first parameter, which that handler does not read.
        /// </summary>
        private bool ServerCertificateValidationCallbackStandardHandle(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors){
            return ServerCertificateValidationCallbackHandle(new HttpRequestMessage(), (X509Certificate2)certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// Accepts a certificate with no policy errors, or one that chains to the embedded root. In
        /// every other case it throws rather than returning false, and GetAsync reads that from the
        /// exception's inner exceptions as CertInvalid.
        /// </summary>
        private bool ServerCertificateValidationCallbackHandle(HttpRequestMessage message, X509Certificate2 certificate, X509Chain serverChain, SslPolicyErrors errors) {
            // If there are no policy errors or the certificate chains to the embedded certificates, we are ok!
            if (errors == SslPolicyErrors.None || VerifyProdCert(certificate))
            {
                return true;
            }
            // Any other error and we are going to block connection.
            throw new CertInvalidException();
        }

        /// <summary>
        /// Builds a chain for the server certificate using the embedded intermediate and root. It
        /// returns true only when Build succeeds and the last chain element has the embedded root's
        /// thumbprint. It returns false when either resource is missing or the certificate is null.
        /// </summary>
        private static bool VerifyProdCert(X509Certificate2 serverCert)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Both certificates are read from the assembly on every call, looked up by resource
            // names that end in these file names.
            var rcaCert = LoadCertificateFromResource(FindResourceName(assembly, "rca_prod.crt"));
            var icaCert = LoadCertificateFromResource(FindResourceName(assembly, "ica_prod.crt"));
            
            if (icaCert == null || rcaCert == null)
            {
                return false;
            }
            var customTrustStore = new X509Certificate2Collection { rcaCert, icaCert };
            var chainToVerify = new X509Chain();
            // The extra store supplies the intermediate and root when the server does not send
            // them and the machine store does not hold them.
            chainToVerify.ChainPolicy.ExtraStore.AddRange(customTrustStore);
            // These flags let Build succeed for expired certificates and for a root the machine
            // does not trust. The thumbprint comparison below is therefore what ties the chain to
            // the embedded root.
            chainToVerify.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid | X509VerificationFlags.IgnoreCtlNotTimeValid| X509VerificationFlags.IgnoreNotTimeNested| X509VerificationFlags.AllowUnknownCertificateAuthority;
            chainToVerify.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            if (serverCert == null)
            {
                return false;
            }
            var result = chainToVerify.Build(serverCert);

            var elementCount = chainToVerify.ChainElements.Count;
            if (!result || elementCount == 0)
            {
                return false;
            }

            // The chain must end at the embedded root certificate.
            var rootCert = chainToVerify.ChainElements[elementCount - 1].Certificate;
            // Example: for a chain of server, embedded intermediate and embedded root, the last
            // element is the embedded root, the thumbprints match and the result is true. A chain
            // that ends at any other root gives false, and the callback then throws.
            var wasCertFoundInTrustedStore = string.Equals(rootCert.Thumbprint, rcaCert.Thumbprint, StringComparison.OrdinalIgnoreCase);

            return result && wasCertFoundInTrustedStore;
        }

        /// <summary>
        /// Returns the first manifest resource whose name ends with the file name, ignoring case,
        /// so any namespace prefix on the resource name is accepted. Returns null when no name
        /// matches.
        /// </summary>
        private static string FindResourceName(Assembly assembly, string resourceFileName)
        {
            string[] names = assembly.GetManifestResourceNames();
            foreach (string name in names)
            {
                if (name.EndsWith(resourceFileName, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            return null;
        }
        /// <summary>
        /// Reads the whole resource into a byte array and builds a certificate from those bytes.
        /// Returns null when no resource stream of that name exists.
        /// </summary>
        private static X509Certificate2 LoadCertificateFromResource(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                var data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);

                var certificate =
                    new X509Certificate2(data);

                return certificate;
            }
        }

        private static X509Certificate2 LoadCertificateStringFromResource(string resourceName){
            var assembly = Assembly.GetExecutingAssembly();
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    string key = reader.ReadToEnd();
                    var certificate =
                        new X509Certificate2(Convert.FromBase64String(key));

                    return certificate;
                }
                
            }
        }
        /// <summary>
        /// Lazily creates the shared client with double-checked locking, so concurrent first calls
        /// still build a single instance. The constructor is public, so code can also create
        /// separate instances.
        /// </summary>
        public static TransferClient Instance
        {
            get
            {
                if (client == null)
                {
                    lock (lockObject)
                    {
                        if (client == null)
                        {
                            client = new TransferClient();
                        }
                    }
                }
                return client;
            }
        }

        /// <summary>
        /// Indicates whether the request has been canceled or not.
        /// </summary>
        public bool RequestCanceled { get; private set; }

        public Progress OperationProgress { get; private set; }

        public Task CommandTask { get; private set; }

        public Task<bool> ProgressTask { get; private set; }

        public SynchronizationContext SynchronizationContext { get; set; }

        /// <summary>
        /// The scheme of the device's transfer service: https on a panel; a stand-in panel on this
        /// machine answers on http.
        /// </summary>
        public string Scheme { get; set; } = "https";


        #region Operate device
        /// <summary>
        /// Get progress of operation of the device periodically.
        /// </summary>
        /// <param name="ip">Address of device.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>Returns true, if start to get progress bar.</returns>
        public bool GetProgressPeriodically(string ip, string progressId, CancellationToken? cancellationToken = null) {
            RequestCanceled = false;
            TransferResult = MessageCodes.OPERATION_IN_PROGRESS;
            progressTimerRunning = false;
            // The handler stops the timer first and restarts it only after the poll completes.
            // This keeps polls from overlapping even when a request takes longer than the 50 ms
            // interval.
            timerElapsedHander = new ElapsedEventHandler(async (sender, e) =>
            {
                this.progressTimer.Stop();
                // Early polls run without login, so a 401 there just yields null. Once
                // progressTimerRunning is true, a 401 leads to a credential prompt through
                // RunWithLoginAsync.
                Progress progress = await this.GetProgressAsync(ip, progressId, cancellationToken, progressTimerRunning);
                // Example: code 1042 passes, since 1000 < 1042 < 1100, and is forwarded with its
                // message and percent. Codes 1000 and 1100, and a null reply, are dropped without
                // any event.
                if (progress != null && progress.Code > REQUEST_DELAY_INTERVAL && progress.Code < REQUEST_DELAY_INTERVAL + 100) {
                    progressTimerRunning = true;
                    this.TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs(progress.Code, progress.Message, progress.Percent));
                }
                // After StopGettingProgress sets SUCCESSFUL, a poll that finishes late does not
                // restart the timer, and that ends the loop.
                if (TransferResult == MessageCodes.OPERATION_IN_PROGRESS) { // continue to query data
                    this.progressTimer.Start();
                }
            });
            this.progressTimer.Elapsed += timerElapsedHander;
            this.progressTimer.Start();
            return true;
        }

        /// <summary>
        /// Stop getting the progress.
        /// </summary>
        public void StopGettingProgress()
        {
            // Setting any value other than OPERATION_IN_PROGRESS is what keeps a poll still in
            // flight from rescheduling itself.
            TransferResult = MessageCodes.SUCCESSFUL;
            progressTimerRunning = false;
            if (timerElapsedHander != null)
            {
                // Detaching the handler keeps a later GetProgressPeriodically call from running
                // two handlers on the same timer.
                this.progressTimer.Elapsed -= timerElapsedHander;
                timerElapsedHander = null;
            }
            this.progressTimer.Stop();
        }

        /// <summary>
        /// Get the progress of a task of device.
        /// </summary>
        /// <param name="ip">Address of device.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <param name="tryLogin">Whether do login when the request has no authorized. default: false</param>
        /// <returns>ProgressInfo information.</returns>
        public async Task<Progress> GetProgressAsync(string ip, string progressId, CancellationToken? cancellationToken = null, bool tryLogin = false)
        {
            // Returns null on any failed request rather than throwing, so callers cannot tell a
            // network error from an unauthorized reply.
            Progress progress = null;
            string url = $"{Scheme}://{BuildServerAddr(ip)}/progress?X-Progress-ID={progressId}";
            var queryResult = new HttpResult<Progress>();
            if (tryLogin)
            {
                // Only this path can prompt for credentials. The plain path below turns a 401 into
                // a null progress.
                queryResult = await RunWithLoginAsync(url, () => GetAsync<Progress>(url));
            }
            else
            {
                queryResult = await GetAsync<Progress>(url);
            }
            if (queryResult.Success)
            {
                progress = queryResult.Data;
            }
            queryResult.ResponseMessage = String.Empty;
            return progress;
        }

        /// <summary>
        /// Test the device is opened service or not
        /// </summary>
        /// <param name="ip">Address of device.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>true/false.</returns>
        public async Task<DeviceOnlineState> DeviceConnectableTestAsync(string ip, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Tries a raw TCP connect to port 5001 up to three times and stops at the first
            // success. Unknown remains when every attempt fails without a refusal, including when
            // ip is not a numeric address, since IPAddress.Parse then throws and is logged.
            // PortNotOpen stays once any attempt is refused, unless a later attempt connects.
            DeviceOnlineState result = DeviceOnlineState.Unknown;
            for(int i = 0; i < 3; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // A cancelled caller gets the result so far, which is either Unknown or
                    // PortNotOpen.
                    return result;
                }
                try
                {
                    using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        using (var ctsLink = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                        {
                            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ip), Int32.Parse(SERVER_PORT));
                            SocketAsyncEventArgs connectArg = new SocketAsyncEventArgs();
                            connectArg.RemoteEndPoint = endPoint;
                            // The completion callback records a refusal and cancels the linked
                            // source, which ends the 5 s wait early.
                            connectArg.Completed += delegate (object o, SocketAsyncEventArgs e)
                            {
                                if (e.SocketError == SocketError.ConnectionRefused)
                                {
                                    result = DeviceOnlineState.PortNotOpen;
                                }
                                try
                                {
                                    // A completion that fires after the using block has ended
                                    // finds the source disposed, so ObjectDisposedException is
                                    // ignored.
                                    ctsLink.Cancel(); //stop the task when the event has happened.
                                }
                                catch (ObjectDisposedException)
                                {
                                }
                            };
                            // ConnectAsync returns false when the connect finished synchronously;
                            // the Completed event is then not raised and Connected is checked at
                            // once. In the pending case, the empty continuation on the delay
                            // swallows the cancellation so an early completion does not throw.
                            if (socket.ConnectAsync(connectArg))
                            {
                                // 5s timeout
                                await Task.Delay(5000, ctsLink.Token).ContinueWith(t => { });
                            }

                            // A connect still pending after 5 s leaves the socket unconnected, so
                            // the loop moves on to the next attempt.
                            if (socket.Connected) // success to connect with the port of device
                            {
                                result = DeviceOnlineState.Online;
                                socket.Disconnect(false);
                                break;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Any failure, such as an unparsable ip, is logged and the next attempt still
                    // runs.
                    LogHelper.LogException(this, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Get device basic product information.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>True/False</returns>
        public async Task<Tuple<bool, DeviceInfo>> GetDeviceInformationAsync(string ip, string progressId = PROGRESS_ID, CancellationToken? cancellationToken = null)
        {
            // Pairs the request's success flag with the parsed DeviceInfo, which is null whenever
            // the request fails.
            string url = $"{Scheme}://{BuildServerAddr(ip)}/deviceinfo";
            DeviceInfo deviceInfo = null;
            var loginResult = await RunWithLoginAsync(url, () => GetAsync<DeviceInfo>(url));
            if (loginResult.Success)
            {
                deviceInfo = loginResult.Data;
            }
            return Tuple.Create(loginResult.Success, deviceInfo);
        }

        /// <summary>
        /// Get backup project based on the specific type.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="backupType">fullbackup/settingbackup.</param>
        /// <param name="backupFile">Local file path to store the backup project file.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>True/False</returns>
        public async Task<bool> GetBackupFileAsync(string ip, string backupType, string backupFile, string progressId = PROGRESS_ID, CancellationToken? cancellationToken = null)
        {
            // The settings request runs first, which also triggers any login prompt (as the uploads
            // do): a login while the progress is polled can lose its session cookie, as the poll reads
            // the shared cookie container while the login's cookie is added.
            if (await GetSettingAsync(ip) == null)
            {
                // A failed settings request ends here with BACKUP_FAILED before any polling
                // starts. A login cancelled at this prompt also reports failure rather than
                // cancellation, because only a null settings result is checked.
                this.TransferFinishedEvent?.Invoke(this, MessageCodes.BACKUP_FAILED);
                return false;
            }
            string url = $"{Scheme}://{BuildServerAddr(ip)}/backup?type={backupType}&X-Progress-ID={progressId}";
            // Polling starts before the download so progress events arrive during it. The caller's
            // token is the only time limit on the download.
            this.GetProgressPeriodically(ip, progressId, cancellationToken);
            // A 401 on the download prompts for login and reruns the download once with the same
            // target file.
            var downloadResult = await RunWithLoginAsync(url, () => DownloadFileAsync(url, backupFile, cancellationToken));
            Progress progress;
            // Cancellation is checked before failure. RequestCanceled is set by a PASSWORD_CANCEL
            // prompt or by a cancelled request, and either one maps to BACKUP_CANCELED.
            if (downloadResult.Success)
            {
                progress = new Progress { Code = (int)MessageCodes.BACKUP_END, Percent = PROGRESSBAR_UPDATE_DELAY_INTERVAL };
            }
            else if (this.RequestCanceled || downloadResult.Status == HttpStatusCodeEX.RequestCanceled)
            {
                progress = new Progress { Code = (int)MessageCodes.BACKUP_CANCELED, Percent = 0 };
            }
            else
            {
                progress = new Progress { Code = (int)MessageCodes.BACKUP_FAILED, Percent = 0 };
            }
            // The final progress is raised after polling stops. On success it carries percent 100,
            // otherwise 0, and the same code is then passed to TransferFinishedEvent.
            this.StopGettingProgress();
            this.TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs(progress.Code, progress.Message, progress.Percent));
            await Task.Delay(PROGRESSBAR_UPDATE_DELAY_INTERVAL); // delay to wait for the completion of the progressTimer method
            this.TransferFinishedEvent?.Invoke(this, (MessageCodes)progress.Code);
            // The return value is the download's own success flag, not the code reported in
            // TransferFinishedEvent.
            return downloadResult.Data;
        }

        /// <summary>
        /// Upload a package file to HMI.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="projectPackagePath">package file path in client.</param>
        /// <param name="projectSourceFilePath">project source package file path in client.</param>
        /// <param name="overwriteReceip">The boolean value to indicate whether overwrite project recipe data with same name and path.</param>
        /// <param name="overwriteUserData">The boolean value to indicate whether overwrite project userdata with same name and path.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>True:Success,False:failed.</returns>
        public async Task<bool> UploadProjectAsync(string ip, string projectPackagePath, string projectSourceFilePath, bool overwriteReceip, bool overwriteUserData, string progressId = PROGRESS_ID, CancellationToken? cancellationToken = null)
        {
            if (await GetSettingAsync(ip) == null)
            {
                // A failed settings check raises DOWNLOAD_PROJECT_FAILED and skips the upload.
                this.TransferFinishedEvent?.Invoke(this, MessageCodes.DOWNLOAD_PROJECT_FAILED);
                return false;
            }
            // The bools interpolate as True or False with a capital letter, unlike the lower-case
            // reset value in the firmware URL.
            string url = $"{Scheme}://{BuildServerAddr(ip)}/project?coverRecipe={overwriteReceip}&coverUserData={overwriteUserData}&X-Progress-ID={progressId}";
            this.GetProgressPeriodically(ip, progressId, cancellationToken);
            // The package goes out as form part file and the source package as file2. An empty
            // source path is skipped, so only the package is sent.
            List<string> fileList = new List<string> { projectPackagePath, projectSourceFilePath };
            var uploadResult = await RunWithLoginAsync(url, () => UploadFileAsync(url, fileList, cancellationToken));
            Progress progress;
            if (uploadResult.Success)
            {
                progress = new Progress { Code = (int)MessageCodes.DOWNLOAD_PROJECT_SUCCESSFUL, Percent = PROGRESSBAR_UPDATE_DELAY_INTERVAL };
            }
            else if (RequestCanceled || uploadResult.Status == HttpStatusCodeEX.RequestCanceled)
            {
                // A cancelled login prompt or a cancelled upload both map to
                // DOWNLOAD_PROJECT_CANCELED.
                progress = new Progress { Code = (int)MessageCodes.DOWNLOAD_PROJECT_CANCELED, Percent = 0 };
            }
            else
            {
                try
                {
                    progress = new Progress { Code = (int)MessageCodes.DOWNLOAD_PROJECT_FAILED, Percent = 0 };
                }
                catch
                {
                    progress = new Progress { Code = (int)MessageCodes.DOWNLOAD_PROJECT_FAILED, Percent = 0 };
                }
            }
            this.StopGettingProgress();
            this.TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs(progress.Code, progress.Message, progress.Percent));
            await Task.Delay(PROGRESSBAR_UPDATE_DELAY_INTERVAL); // delay to wait for the completion of the progressTimer method
            this.TransferFinishedEvent?.Invoke(this, (MessageCodes)progress.Code);
            return uploadResult.Data;
        }

        /// <summary>
        /// Upload a firmware package file to HMI.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="filePath">firmware file path in client.</param>
        /// <param name="isBoot">The boolean value to indicate whether the system starts automatically after the process of firmware update is completed.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>True:Success,False:failed.</returns>
        public async Task<bool> UploadFirmwareAsync(string ip, string filePath, bool isBoot, string progressId = PROGRESS_ID, CancellationToken? cancellationToken = null)
        {
            if (await GetSettingAsync(ip) == null)
            {
                // A failed settings check raises UPDATE_OS_FAILED before any upload or polling.
                this.TransferFinishedEvent?.Invoke(this, MessageCodes.UPDATE_OS_FAILED);
                return false;
            }
            // isBoot is lowered, so true gives reset=true and false gives reset=false.
            string url = Scheme + "://" + BuildServerAddr(ip) + @"/updateOS?reset=" + isBoot.ToString().ToLower() + @"&X-Progress-ID=" + progressId;
            this.GetProgressPeriodically(ip, progressId, cancellationToken);
            // The firmware file is sent as the single form part named file.
            var uploadResult = await RunWithLoginAsync(url, () => UploadFileAsync(url, filePath, cancellationToken));
            Progress progress;
            if (uploadResult.Success)
            {
                progress = new Progress { Code = (int)MessageCodes.UPDATE_OS_END, Percent = PROGRESSBAR_UPDATE_DELAY_INTERVAL };
            }
            else if (RequestCanceled || uploadResult.Status == HttpStatusCodeEX.RequestCanceled)
            {
                progress = new Progress { Code = (int)MessageCodes.UPDATE_OS_CANCELED, Percent = 0 };
            }
            else
            {
                progress = new Progress { Code = (int)MessageCodes.UPDATE_OS_FAILED, Percent = 0 };
            }
            this.StopGettingProgress();
            this.TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs(progress.Code, progress.Message, progress.Percent));
            await Task.Delay(PROGRESSBAR_UPDATE_DELAY_INTERVAL); // delay to wait for the completion of the progressTimer method
            this.TransferFinishedEvent?.Invoke(this, (MessageCodes)progress.Code);
            return uploadResult.Data;
        }

        /// <summary>
        /// Restore project from local file system by uploading project backup file .
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="filePath">backup file path in client.</param>
        /// <param name="projectSourceFilePath">project source package file path in client.</param>
        /// <param name="restoreType">fullbackup/settingbackup.</param>
        /// <param name="progressId">Id of progress.</param>
        /// <param name="cancellationToken">The token this operation is bound to and the token passed to the long operations.</param>
        /// <returns>True:Success,False:failed.</returns>
        public async Task<bool> UploadRestoreFileAsync(string ip, string filePath, string projectSourceFilePath, string restoreType, string progressId = PROGRESS_ID, CancellationToken? cancellationToken = null)
        {
            if (await GetSettingAsync(ip) == null)
            {
                // A failed settings check raises RESTORE_FAILED and nothing is uploaded.
                this.TransferFinishedEvent?.Invoke(this, MessageCodes.RESTORE_FAILED);
                return false;
            }
            string url = Scheme + "://" + BuildServerAddr(ip) + @"/restore?X-Progress-ID=" + progressId;

            this.GetProgressPeriodically(ip, progressId, cancellationToken);
            var uploadResult = await RunWithLoginAsync(url, () => UploadFileAsync(url, filePath, cancellationToken));
            // The project source goes to /projectsource only after the restore upload succeeds and
            // a path is given. Its result then replaces the restore result, so a failed source
            // upload marks the whole restore as failed.
            if (uploadResult.Success && !string.IsNullOrEmpty(projectSourceFilePath))
            {
                url = $"{Scheme}://{BuildServerAddr(ip)}/projectsource";
                uploadResult = await RunWithLoginAsync(url,  () => UploadFileAsync(url, projectSourceFilePath, cancellationToken));
            }
            Progress progress;
            if (uploadResult.Success)
            {
                // Only the exact string fullbackup selects DATA_RESTORED_SUCCESSFULLY. The string
                // settingbackup, or any other value, selects RESTORED_SUCCESSFULLY.
                if (restoreType == "fullbackup")
                {
                    progress = new Progress { Code = (int)MessageCodes.DATA_RESTORED_SUCCESSFULLY, Percent = PROGRESSBAR_UPDATE_DELAY_INTERVAL };
                }
                else
                {
                    progress = new Progress { Code = (int)MessageCodes.RESTORED_SUCCESSFULLY, Percent = PROGRESSBAR_UPDATE_DELAY_INTERVAL };
                }
            }
            else if (RequestCanceled || uploadResult.Status == HttpStatusCodeEX.RequestCanceled)
            {
                progress = new Progress { Code = (int)MessageCodes.RESTORE_CANCELED, Percent = 0 };
            }
            else
            {
                progress = new Progress { Code = (int)MessageCodes.RESTORE_FAILED, Percent = 0 };
            }
            this.StopGettingProgress();
            this.TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs(progress.Code, progress.Message, progress.Percent));
            await Task.Delay(PROGRESSBAR_UPDATE_DELAY_INTERVAL); // delay to wait for the completion of the progressTimer method
            this.TransferFinishedEvent?.Invoke(this, (MessageCodes)progress.Code);
            return uploadResult.Data;
        }

        /// <summary>
        /// Test whether the device is online.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <returns>True/False</returns>
        public async Task<SettingInfo> GetSettingAsync(string ip)
        {
            var url = $"{Scheme}://{BuildServerAddr(ip)}/setting";
            var loginResult = await RunWithLoginAsync(url, () => GetAsync<SettingInfo>(url));
            if (loginResult.Success)
            {
                return loginResult.Data;
            }
            return null;
        }

        public async Task<bool> SaveSettingAsync(string ip, string json)
        {
            string url = $"{Scheme}://{BuildServerAddr(ip)}/setting";
            // Posts json as given to the same /setting path and reports only whether the request
            // succeeded. The parsed Progress reply is not returned.
            var result = await RunWithLoginAsync(url, ()=>PostAsync<Progress>(url, json));
            return result.Success;
        }

        public async Task<bool> GetBootScreenAsync(string ip, string tempfilePath)
        {
            string url = $"{Scheme}://{BuildServerAddr(ip)}/bootscreen";
            // The 120 s token is captured by the factory, so it also bounds the rerun after a
            // login prompt. The time spent in the prompt counts toward it.
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(HTTP_TIMEOUT)))
            {
                var result = await RunWithLoginAsync(url, () => DownloadFileAsync(url, tempfilePath, cts.Token));
                return result.Success;
            }
        }

        public async Task<bool> SetBootScreenAsync(string ip, string filePath)
        {
            string url = $"{Scheme}://{BuildServerAddr(ip)}/bootscreen";
            // Same token scope as the download: one 120 s budget for the first upload, any prompt,
            // and the rerun.
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(HTTP_TIMEOUT)))
            {
                var result = await RunWithLoginAsync(url, () => UploadFileAsync(url, filePath, cts.Token));
                return result.Success;
            }
        }

        public async Task<bool> ResetBootScreenAsync(string ip)
        {
            string url = $"{Scheme}://{BuildServerAddr(ip)}/bootscreen";
            // A DELETE on /bootscreen resets the boot screen. Only the success flag is returned.
            var result = await RunWithLoginAsync(url, () => DeleteAsync<Progress>(url));
            return result.Success;
        }

        /// <summary>
        /// Save the configuration information of the device Network interface.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="interfaceName">network interface name.</param>
        /// <param name="json">Jsoncontent of Config item.</param>
        /// <returns>True/False</returns>
        public async Task<bool> PostWirelessWifiSettingAsync(string ip, string interfaceName, string json)
        {
            // interfaceName is used directly as the URL path, so it must be a path the device
            // serves.
            var url = $"{Scheme}://{BuildServerAddr(ip)}/{interfaceName}";
            var result = await RunWithLoginAsync(url, () => PostAsync<Progress>(url, json));
            return result.Success;
        }

        /// <summary>
        /// Save the vnc access setting of the HMI.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="json">Jsoncontent of Config item.</param>
        /// <returns>True/False</returns>
        public async Task<bool> SetVNCServerSettingAsync(string ip, string json)
        {
            var url = $"{Scheme}://{BuildServerAddr(ip)}/vncserversetting";
            var result = await RunWithLoginAsync(url, () => PostAsync<Progress>(url, json));
            return result.Success;
        }

        /// <summary>
        /// Save the NTP configuration of HMI.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="json">Jsoncontent of Config item.</param>
        /// <returns>True/False</returns>
        public async Task<bool> SetNTPSettingAsync(string ip, string json)
        {
            var url = $"{Scheme}://{BuildServerAddr(ip)}/NTPsettings";
            // The new NTP settings are posted to /NTPsettings. Only the success flag is returned.
            var result = await RunWithLoginAsync(url, () => PostAsync<Progress>(url, json));
            return result.Success;
        }

        /// <summary>
        /// Test whether the NTP server in HMI could connect with the target NTP server.
        /// </summary>
        /// <param name="ip">IP address of device.</param>
        /// <param name="json">Jsoncontent of Config item.</param>
        /// <returns>True/False</returns>
        public async Task<Tuple<bool, long>> TestNTPServerNameAsync(string ip, string json)
        {
            var url = $"{Scheme}://{BuildServerAddr(ip)}/NTPsettings";
            // Posts to the same /NTPsettings path as SetNTPSettingAsync, but parses the reply as
            // NTPSyncInfo.
            var loginResult = await RunWithLoginAsync(url, () => PostAsync<NTPSyncInfo>(url, json));
            // The sync time is 0 when no data was parsed, for example after a failed request.
            return Tuple.Create(loginResult.Success, loginResult.Data == null? 0: loginResult.Data.Value.NTPClientSyncTime);
        }

        private static string BuildServerAddr(string ip)
        {
            // SERVER_PORT is a non-empty constant, so an ip of A always becomes A:5001.
            return string.IsNullOrWhiteSpace(SERVER_PORT) ? ip : ip + ":" + SERVER_PORT;
        }

        /// <summary>
        /// Execute the process before a http request.
        /// </summary>
        private void BeforeResquestHandle(){
            // Clears the cancel flag before each request made outside a running transfer, so
            // progress polls do not clear a cancel of the transfer.
            if (TransferResult != MessageCodes.OPERATION_IN_PROGRESS)
            {
                RequestCanceled = false;
            }
        }

        /// <summary>
        /// Get IP address from url.
        /// </summary>
        /// <param name="url">http url.</param>
        /// <returns>IP address.</returns>
        private static string GetIPFromURL(string url)
        {
            // Returns only the host, without the port. The login URL rebuilt from it gets port
            // 5001 back through BuildServerAddr. Returns an empty string when url is not absolute.
            Uri address;
            if (!Uri.TryCreate(url, UriKind.Absolute, out address))
            {
                return String.Empty;
            }
            return address.Host;
        }

        /// <summary>
        /// Get hashed password which is used to login.
        /// </summary>
        /// <param name="password">Plain text password.</param>
        /// <param name="loginId">Login ID which is fetched from login API(/login).</param>
        /// <returns>Hashed password.</returns>
        private static string GetHashPassword(string password, string loginId)
        {
            // The plain password is hashed, the server's loginId is appended, and the result is
            // hashed again, so the value sent changes with every loginId.
            return EncryptionHelper.SHA_512(EncryptionHelper.SHA_512(password) + loginId);
        }


        private async Task<HttpResult<bool>> UploadFileAsync(string url, string filePath, CancellationToken? cancellationToken = null)
        {
            // Wraps a single path so it is sent as the part named file.
            return await UploadFileAsync(url, new List<string> { filePath }, cancellationToken);
        }

        private async Task<HttpResult<bool>> UploadFileAsync(string url, List<string> fileList, CancellationToken? cancellationToken = null)
        {
            // Clears RequestCanceled first, unless a transfer is polling.
            BeforeResquestHandle();
            HttpResult<bool> result = new HttpResult<bool>();
            bool isSuccess = false;
            HttpResponseMessage httpResponse = null;
            // The streams are kept in a list so the finally block closes every stream opened so
            // far, even when a later file fails to open.
            List<FileStream> fileStreams = new List<FileStream>();
            try
            {
                var formData = new MultipartFormDataContent();
                for (var i = 0; i < fileList.Count; i++)
                {
                    var filepath = fileList[i];
                    if (!string.IsNullOrEmpty(filepath))
                    {
                        var fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
                        fileStreams.Add(fileStream);
                        // Part names come from the list position, not from the count of files
                        // added. Index 0 gives file and index 1 gives file2, even when index 0 was
                        // skipped.
                        var fileIndex = i > 0 ? (i + 1).ToString() : string.Empty;
                        StreamContent fileContent = new StreamContent(fileStream);
                        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                        fileContent.Headers.ContentLength = fileStream.Length;
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "\"file" + fileIndex + "\"",
                            FileName = "\"" + Path.GetFileName(filepath) + "\"",
                        };
                        formData.Add(fileContent);
                    }
                }

                // Removes the quotes around the boundary parameter in the Content-Type header, so
                // the header carries the bare boundary value.
                var boundary = formData.Headers.ContentType.Parameters.FirstOrDefault(p => p.Name == "boundary");
                boundary.Value = boundary.Value.Replace("\"", String.Empty);

                // The only time limit is the caller's token, if one is given. Without a token the
                // upload can wait indefinitely.
                if (cancellationToken.HasValue)
                {
                    httpResponse = await httpClient?.PostAsync(url, formData, cancellationToken.Value);
                }
                else
                {
                    httpResponse = await httpClient?.PostAsync(url, formData); 
                }
                // The body is read for ResponseMessage whatever the status, so RunWithLoginAsync
                // can parse a 403 reply.
                result.ResponseMessage = await httpResponse.Content.ReadAsStringAsync();
                result.Status = (HttpStatusCodeEX)httpResponse.StatusCode;
                if (httpResponse.IsSuccessStatusCode)
                {
                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("httpClient request excepition, url: " + url + "\r\nMessage: " + ex.ToString());
                result.Status = HttpStatusCodeEX.ExpectationFailed;
                result.ResponseMessage += ex.Message;
                result.ResponseMessage += ex.StackTrace;
                // Any TaskCanceledException counts as cancellation, and so does any exception
                // after the caller's token fired. Both set RequestCanceled and the RequestCanceled
                // status. A path that cannot be opened ends as ExpectationFailed.
                if (ex is TaskCanceledException || (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested))
                {
                    RequestCanceled = true;
                    result.Status = HttpStatusCodeEX.RequestCanceled;
                }
                isSuccess = false;
            }
            finally
            {
                foreach(FileStream fs in fileStreams)
                {
                    fs.Dispose();
                }
                if (httpResponse != null)
                {
                    httpResponse.Dispose();
                }
            }
            result.Data = isSuccess;
            return result;
        }


        /// <summary>
        /// Downloads url into filePath and reports success only for a 2xx reply that was written
        /// completely. Failures are classified as cancellation, IOException or ExpectationFailed.
        /// </summary>
        private async Task<HttpResult<bool>> DownloadFileAsync(string url, string filePath, CancellationToken? cancellationToken = null)
        {
            BeforeResquestHandle();
            HttpResult<bool> result = new HttpResult<bool>();
            bool isSuccess = false;
            HttpResponseMessage httpResponse = null;
            try
            {
                if (cancellationToken.HasValue)
                {
                    httpResponse = await httpClient?.GetAsync(url, cancellationToken.Value); 
                }
                else
                {
                    httpResponse = await httpClient?.GetAsync(url); 
                }
                // GetAsync with the default completion option buffers the whole body before
                // returning. The text read here and the stream copied below therefore both come
                // from memory.
                result.ResponseMessage = await httpResponse.Content.ReadAsStringAsync();
                result.Status = (HttpStatusCodeEX)httpResponse.StatusCode;
                if (httpResponse.IsSuccessStatusCode)
                {
                    isSuccess = true;
                    var contentStream = await httpResponse.Content.ReadAsStreamAsync();
                    // FileMode.Create replaces an existing file. isSuccess is already true at this
                    // point, but an exception during the copy resets it to false in the catch.
                    using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        await contentStream.CopyToAsync(fs);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("httpClient request excepition, url: " + url + "\r\nMessage: " + ex.ToString());
                result.Status = HttpStatusCodeEX.ExpectationFailed;
                result.ResponseMessage += ex.Message;
                result.ResponseMessage += ex.StackTrace;
                if (ex is TaskCanceledException || (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested))
                {
                    RequestCanceled = true;
                    result.Status = HttpStatusCodeEX.RequestCanceled;
                }
                else if (ex is IOException) // writing to file
                {
                    // A write failure, such as a missing directory or a full disk, becomes the
                    // IOException status, which RunWithLoginAsync reports as IO_EXCEPTION.
                    result.Status = HttpStatusCodeEX.IOException;
                }
                isSuccess = false;
            }
            finally
            {
                if (httpResponse != null)
                {
                    httpResponse.Dispose();
                }
            }
            result.Data = isSuccess;
            return result;
        }


        /// <summary>
        /// Parses a 2xx body as JSON into T. Other statuses leave Data at its default and pass the
        /// status code on to RunWithLoginAsync. A 2xx body that is not valid JSON for T throws in
        /// ReadObject and ends as ExpectationFailed.
        /// </summary>
        private async Task<HttpResult<T>> GetAsync<T>(string url)
        {
            BeforeResquestHandle();
            HttpResult<T> result = new HttpResult<T>();
            try
            {
                // The 30 s limit ends in a TaskCanceledException, which is caught below as
                // ExpectationFailed and is not retried.
                using(var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(CANCELLATION_EVENT_TIMEOUT)))
                {
                    using (HttpResponseMessage response = await httpClient?.GetAsync(url, cts.Token))
                    {
                        result.ResponseMessage = await response.Content.ReadAsStringAsync();
                        result.Status = (HttpStatusCodeEX)response.StatusCode;
                        if (response.IsSuccessStatusCode)
                        {
                            var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
                            using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(result.ResponseMessage)))
                            {
                                // Deserialization from JSON
                                result.Data = (T)dataContractJsonSerializer.ReadObject(memoryStream);
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("httpClient request excepition, url: " + url + "\r\nMessage: " + ex.ToString());
                result.Status = HttpStatusCodeEX.ExpectationFailed;
                result.ResponseMessage += ex.Message;
                result.ResponseMessage += ex.StackTrace;
                // Only this status triggers the retries in RunWithLoginAsync.
                if (ex is HttpRequestException)
                {
                    result.Status = HttpStatusCodeEX.HttpRequestException;
                }
                // Marks a certificate rejection when the validation callback's exception is
                // among the inner exceptions.
                for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                {
                    if (inner is CertInvalidException)
                    {
                        result.Status = HttpStatusCodeEX.CertInvalid;
                        break;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Same pattern as GetAsync, except that a reply's inner exceptions are not searched for
        /// the certificate exception. A rejected certificate wrapped in HttpRequestException
        /// therefore keeps that status and is retried.
        /// </summary>
        private async Task<HttpResult<T>> PostAsync<T>(string url, string jsonContent)
        {
            BeforeResquestHandle();
            HttpResult<T> result = new HttpResult<T>();
            // The caller's JSON string is sent unchanged as a UTF-8 application/json body.
            var dataContent = new StringContent(jsonContent, Encoding.UTF8, "application/json");
            try
            {
                using (var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(CANCELLATION_EVENT_TIMEOUT)))
                {
                    using (HttpResponseMessage response = await httpClient?.PostAsync(url, dataContent, cts.Token))
                    {
                        result.ResponseMessage = await response.Content.ReadAsStringAsync();
                        result.Status = (HttpStatusCodeEX)response.StatusCode;
                        if (response.IsSuccessStatusCode)
                        {
                            var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
                            using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(result.ResponseMessage)))
                            {
                                // Deserialization from JSON
                                result.Data = (T)dataContractJsonSerializer.ReadObject(memoryStream);
                            }

                        }
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("httpClient request excepition, url: " + url + "\r\nMessage: " + ex.ToString());
                result.Status = HttpStatusCodeEX.ExpectationFailed;
                result.ResponseMessage += ex.Message;
                result.ResponseMessage += ex.StackTrace;
                if (ex is HttpRequestException)
                {
                    result.Status = HttpStatusCodeEX.HttpRequestException;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends DELETE with the same 30 s limit, JSON parsing and error mapping as PostAsync.
        /// </summary>
        private async Task<HttpResult<T>> DeleteAsync<T>(string url)
        {
            BeforeResquestHandle();
            HttpResult<T> result = new HttpResult<T>();
            try
            {
                using (var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(CANCELLATION_EVENT_TIMEOUT)))
                {
                    using (HttpResponseMessage response = await httpClient?.DeleteAsync(url, cts.Token))
                    {
                        result.ResponseMessage = await response.Content.ReadAsStringAsync();
                        result.Status = (HttpStatusCodeEX)response.StatusCode;
                        if (response.IsSuccessStatusCode)
                        {
                            var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
                            using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(result.ResponseMessage)))
                            {
                                // Deserialization from JSON
                                result.Data = (T)dataContractJsonSerializer.ReadObject(memoryStream);
                            }

                        }
                        return result;
                    }
                } 
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("httpClient request excepition, url: " + url + "\r\nMessage: " + ex.ToString());
                result.Status = HttpStatusCodeEX.ExpectationFailed;
                result.ResponseMessage += ex.Message;
                result.ResponseMessage += ex.StackTrace;
                if (ex is HttpRequestException)
                {
                    result.Status = HttpStatusCodeEX.HttpRequestException;
                }
            }
            return result;
        }

        /// <summary>
        /// Makes two requests to /login: a GET that returns a one-time loginID, then a POST with
        /// the user, the hashed password and that id. It returns the POST's status and body. If the
        /// GET fails, it returns only the GET's status and leaves the message unset, which
        /// PerformLoginAsync reads as LOGIN_ERROR.
        /// </summary>
        private async Task<HttpResult<bool>> LoginAsync(string ip, string username = DEFAULT_USERNAME, string password = "")
        {
            // Step 1. Get the loginId
            HttpResult<bool> loginResult = new HttpResult<bool>();
            string url = $"{Scheme}://{BuildServerAddr(ip)}/login";
            HttpResult<LoginModel> result = await GetAsync<LoginModel>(url);
            loginResult.Status = result.Status;
            if (result.Success)
            {
                // Step 2. Compute the hashed password.
                // Step 3. Send login request.
                LoginModel loginModel = new LoginModel()
                {
                    username = username,
                    password = GetHashPassword(password, result.Data.loginID),
                    loginID = result.Data.loginID,
                };
                string json;
                // Serilization to JSON
                var dataContractJsonSerializer = new DataContractJsonSerializer(typeof(LoginModel));
                // Serializes the model into a memory stream and rewinds it, so the reader gets the
                // whole JSON text.
                using (MemoryStream stream = new MemoryStream())
                {
                    dataContractJsonSerializer.WriteObject(stream, loginModel);
                    stream.Position = 0;
                    using(StreamReader streamReader = new StreamReader(stream))
                    {
                        json = streamReader.ReadToEnd();
                    }
                }
                var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                try
                {
                    using (var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(CANCELLATION_EVENT_TIMEOUT)))
                    {
                        // The session cookie set by this response is stored in the shared
                        // container by the handler.
                        using (HttpResponseMessage httpResponse = await httpClient?.PostAsync(url, stringContent, cts.Token))
                        {
                            loginResult.ResponseMessage = await httpResponse.Content.ReadAsStringAsync();
                            loginResult.Status = (HttpStatusCodeEX)httpResponse.StatusCode;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("httpClient request excepition, url: " + url + "\r\nMessage: " + ex.ToString());
                    // An empty message after an exception makes PerformLoginAsync return
                    // LOGIN_ERROR without prompting again.
                    loginResult.ResponseMessage = String.Empty;
                    loginResult.Status = HttpStatusCodeEX.ExpectationFailed;
                }
            }
            return loginResult;
        }

        /// <summary>
        /// Runs the request, retries transport failures, and then reacts to the final status. A 401
        /// prompts for login and reruns the request once. A 403 prompts but does not rerun. 413,
        /// CertInvalid and IOException are reported as progress codes. The last request result is
        /// always returned to the caller.
        /// </summary>
        private async Task<HttpResult<T>> RunWithLoginAsync<T>(string url, Func<Task<HttpResult<T>>> taskFactory)
        {
            var taskResult = await taskFactory();
            // Example: when the first call and all five retries return the HttpRequestException
            // status, there are six attempts and that status is returned.
            if (taskResult.Status == HttpStatusCodeEX.HttpRequestException) // retry for status code
            {
                var requestCount = 0;
                while (requestCount < MAX_REQUEST_TRY_LIMIT)
                {
                    requestCount++;
                    taskResult = await taskFactory();
                    if (taskResult.Status != HttpStatusCodeEX.HttpRequestException)
                    {
                        break;
                    }
                }
            }

            if (taskResult.Status == HttpStatusCodeEX.Unauthorized)
            {
                var progress = new Progress();
                // The empty Progress tells the handler that no earlier login reply exists.
                var loginCode = await PerformLoginAsync(url, progress);
                if (loginCode == MessageCodes.LOGIN_SUCCESSFUL)
                {
                    // Reads the cookies stored for the host's /login URI and adds them again for
                    // the host root, so requests to other paths on that host carry the session.
                    var cookieCollection = cookieContainer.GetCookies(new Uri($"https://{GetIPFromURL(url)}/login"));
                    if (cookieCollection != null)
                    {
                        foreach (Cookie cookie in cookieCollection)
                        {
                            cookieContainer.Add(new Uri($"https://{GetIPFromURL(url)}"), cookie);
                        }
                    }

                    // The request reruns once. If it is refused again, that result is returned
                    // without another prompt.
                    taskResult = await taskFactory();
                }
            }
            else if (taskResult.Status == HttpStatusCodeEX.RequestEntityTooLarge) // 413
            {
                // A 413 is reported as REQUESTENTITYTOOLARGE with percent 0, and the result is
                // returned unchanged.
                TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs((int)MessageCodes.REQUESTENTITYTOOLARGE, "", 0));
            }
            else if (taskResult.Status == HttpStatusCodeEX.Forbidden) // 403
            {
                // A 403 with a body has that body parsed as Progress and shown through the
                // authorization prompt. The original request is not rerun after this login, so the
                // 403 result is still returned. A 403 with an empty body is returned without a
                // prompt.
                if (!string.IsNullOrWhiteSpace(taskResult.ResponseMessage))
                {
                    var progress = new Progress();
                    var serializer = new DataContractJsonSerializer(typeof(Progress));
                    using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(taskResult.ResponseMessage)))
                    {
                        progress = serializer.ReadObject(memoryStream) as Progress;
                    }
                    taskResult.ResponseMessage = String.Empty;
                    await PerformLoginAsync(url, progress);
                }
            }
            else if (taskResult.Status == HttpStatusCodeEX.CertInvalid)
            {
                // Certificate rejections found by GetAsync are reported as CERT_INVALID.
                TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs((int)MessageCodes.CERT_INVALID, "", 0));
            }
            else if (taskResult.Status == HttpStatusCodeEX.IOException) // Cannot close file because PC would shutdown it automatically when writing to it over the limit.
            {
                // Write failures during a download are reported as IO_EXCEPTION.
                TransferInProgressEvent?.Invoke(this, new TransferInProgressEventArgs((int)MessageCodes.IO_EXCEPTION, "", 0));
            }
            return taskResult;
        }

        /// <summary>
        /// Prompts and logs in repeatedly through recursion until the device answers
        /// LOGIN_SUCCESSFUL, the handler returns PASSWORD_CANCEL, or the login reply is empty. Each
        /// new prompt receives the device's last reply, so the handler can show why the previous
        /// attempt failed.
        /// </summary>
        private async Task<MessageCodes> PerformLoginAsync(string url, Progress progress)
        {
            currentAuthorization = TransferAuthorizationEvent?.Invoke(progress);
            if (currentAuthorization.Password == PASSWORD_CANCEL)
            {
                // The cancel is recorded in RequestCanceled, so a running transfer reports its
                // CANCELED code instead of FAILED.
                RequestCanceled = true;
                return MessageCodes.LOGIN_ERROR;
            }
            var login = await LoginAsync(GetIPFromURL(url), currentAuthorization.User, currentAuthorization.Password);

            // After handle login error,  resume current updating process.
            if (!string.IsNullOrWhiteSpace(login.ResponseMessage))
            {
                var serializer = new DataContractJsonSerializer(typeof(Progress));
                using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(login.ResponseMessage)))
                {
                    // A reply that is not valid Progress JSON throws here, and the exception is
                    // not caught in this method.
                    progress = serializer.ReadObject(memoryStream) as Progress;
                }
            }
            else
            {
                return MessageCodes.LOGIN_ERROR;
            }

            if (progress.Code == (int)MessageCodes.LOGIN_SUCCESSFUL)
            {
                return MessageCodes.LOGIN_SUCCESSFUL;
            }
            // A rejected login does not end the loop. The handler is asked again with the device's
            // reply until it succeeds or cancels.
            return await PerformLoginAsync(url, progress);
        }
        #endregion
    }
}
