// Jobs of the desktop single sign-on client (part 078): sign on, sign off, the signed-on user, a
// change of user and the notifications of changes, through DesktopSsoApplication as a host application
// creates it; the conversion of its payloads to and from JSON; and the stand-in sign-on service
// (stubs/Stubs.DesktopSso) that the client talks to on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Threading;
using Siemens.UMC.PSLSSO.Client;
using Siemens.UMC.PSLSSO.Client.Converters;
using Siemens.UMC.PSLSSO.Client.Exception;
using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.Internal.Interfaces;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;
using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;
using Stubs.DesktopSso;

namespace Start.Jobs
{
    static class SsoClient
    {
        [Job("sso-service", "SECONDS NAME:PASSWORD[:FULL NAME]... - runs the stand-in sign-on service on this machine for SECONDS")]
        static string Service(string[] args)
        {
            using (new DesktopSsoService(args.Skip(1).ToArray()))
            {
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(args[0], CultureInfo.InvariantCulture)));
            }
            return "stand-in sign-on service stopped";
        }

        [Job("sso-logon", "USER PASSWORD - signs USER on at the sign-on service and prints the session")]
        static string LogOn(string[] args)
        {
            var password = new SecureString();
            foreach (char c in args[1])
            {
                password.AppendChar(c);
            }
            return Call(app =>
            {
                ((IDesktopSsoApplicationTest)app).CreateSessionByCredentials(args[0], password);
                return Describe(app.GetCurrentUser());
            });
        }

        [Job("sso-user", "- prints the user signed on at the sign-on service")]
        static string User(string[] args)
        {
            return Call(app => Describe(app.GetCurrentUser()));
        }

        [Job("sso-logout", "- signs the signed-on user off")]
        static string LogOut(string[] args)
        {
            return Call(app =>
            {
                app.Logout();
                return "signed off";
            });
        }

        [Job("sso-change-user", "CULTURE [USER] - asks the sign-on service for a change of user and prints how its logon window ended")]
        static string ChangeUser(string[] args)
        {
            using (var aborted = new ManualResetEventSlim())
            {
                return Call(app =>
                {
                        app.ChangeUserUiAborted += (sender, e) => aborted.Set();
                    if (args.Length > 1)
                    {
                        app.TriggerChangeUser(new CultureInfo(args[0]), args[1]);
                    }
                    else
                    {
                        app.TriggerChangeUser(new CultureInfo(args[0]));
                    }
                    return aborted.Wait(5000) ? "change of user requested: logon window aborted" : "change of user requested";
                });
            }
        }

        [Job("sso-watch", "SECONDS - prints the changes of the signed-on user that the sign-on service reports within SECONDS (it says on the error output when it watches)")]
        static string Watch(string[] args)
        {
            var changes = new ConcurrentQueue<string>();
            return Call(app =>
            {
                app.SessionUserChanged += (sender, e) =>
                {
                    var change = (SessionUserChangedEventArgs)e;
                    changes.Enqueue(change.SessionInfo == null ? change.SessionUserChangeStatus.ToString() : $"{change.SessionUserChangeStatus}: {Describe(change.SessionInfo)}");
                };
                // Only now is the handler attached: the service counts the listener before the client attaches
                // it, and a change in between reaches no handler.
                Console.Error.WriteLine($"watching for {args[0]} s");
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(args[0], CultureInfo.InvariantCulture)));
                return changes.IsEmpty ? "no change" : string.Join(Environment.NewLine, changes);
            });
        }

        [Job("sso-to-json", "logon USER PASSWORD | change-user CULTURE [USER] | register-abort | GetCurrentUser | Logout | RegisterForUserChange - prints the request the client writes for it")]
        static string ToJson(string[] args)
        {
            var factory = new RecordingServiceFactory();
            using (IDesktopSsoApplication app = ((IDesktopSsoApplicationCreatorInternal)new DesktopSsoApplicationCreator()).Create(factory))
            {
                try
                {
                    switch (args[0].ToLowerInvariant())
                    {
                        case "logon":
                            var password = new SecureString();
                            Array.ForEach(args[2].ToCharArray(), password.AppendChar);
                            ((IDesktopSsoApplicationTest)app).CreateSessionByCredentials(args[1], password);
                            break;
                        case "change-user" when args.Length > 2: app.TriggerChangeUser(new CultureInfo(args[1]), args[2]); break;
                        case "change-user": app.TriggerChangeUser(new CultureInfo(args[1])); break;
                        case "register-abort": app.ChangeUserUiAborted += (sender, e) => { }; break;
                        case "getcurrentuser": app.GetCurrentUser(); break;
                        case "logout": app.Logout(); break;
                        case "registerforuserchange": app.SessionUserChanged += (sender, e) => { }; break;
                        default: throw new ArgumentException($"no request '{args[0]}'");
                    }
                }
                catch (Exception) when (factory.Posted.Count > 0)
                {
                    // Nothing answers the request on the recording pipe, so the client fails after writing it.
                }
                return string.Join(Environment.NewLine, factory.Posted);
            }
        }

        /// <summary>The client's own services, over a pipe that keeps what the client writes and has nothing at its other end.</summary>
        sealed class RecordingServiceFactory : ServiceFactory, IServiceFactory
        {
            public List<string> Posted { get; } = new List<string>();

            INetworkCommunicationServiceProvider IServiceFactory.CreateNamedPipeServiceProvider() => new RecordingPipe(Posted);
        }

        sealed class RecordingPipe : INetworkCommunicationServiceProvider
        {
            readonly List<string> m_Posted;

            public RecordingPipe(List<string> posted) => m_Posted = posted;

            public bool IsConnected => false;

            public void CreateConnection() { }

            public void CloseConnection() { }

            /// <summary>The end of the stream: no service answers.</summary>
            public string Get() => null;

            public void Post(string postMsg) => m_Posted.Add(postMsg);

            public void Dispose() { }
        }

        [Job("sso-from-json", "response|session|abort|notification JSON - reads a payload of the sign-on service as the client does and prints it")]
        static string FromJson(string[] args)
        {
            var converter = new JsonToObjectConverter();
            string kind = args[0].ToLowerInvariant(), json = args[1];
            object payload = kind == "response" ? converter.ConvertFromUserSessionResponse(json)
                : kind == "session" ? converter.ConvertFromUserSessionDetailsResponse(json)
                : kind == "abort" ? converter.ConvertFromLogonAbortResponse(json)
                : kind == "notification" ? (object)converter.ConvertFromAsynchronousNotifyResponse(json)
                : throw new ArgumentException($"no payload kind '{args[0]}'");
            switch (payload)
            {
                case UserSessionResponse response:
                    string user = response.UserSessionDetails == null ? "" : ": " + Describe(new PayloadConverter().Convert(response.UserSessionDetails));
                    return $"{response.ResponseType} {response.Result}{user}";
                case LogonAbortedServiceResponse abort:
                    return $"{abort.ResponseType} {abort.Result}: {string.Join(",", abort.Notifications ?? new NotificationType[0])}";
                case UserSessionDetails session:
                    return session.UserDetails == null ? "no user" : Describe(new PayloadConverter().Convert(session));
                case AsynchronousNotification notification:
                    return notification.NotificationType.ToString();
                default:
                    return "no payload";
            }
        }

        /// <summary>
        /// Runs a call on a DesktopSsoApplication made as a host application makes it; a failure keeps its
        /// ErrorCode and names it in the message, which the code alone leaves empty.
        /// </summary>
        static string Call(Func<IDesktopSsoApplication, string> call)
        {
            try
            {
                using (IDesktopSsoApplication app = ((IDesktopSsoApplicationCreator)new DesktopSsoApplicationCreator()).Create())
                {
                    return call(app);
                }
            }
            catch (ConfigurationException e)
            {
                throw new ConfigurationException(e.ErrorCode, $"{e.ErrorCode}: {e.Message}", e);
            }
        }

        static string Describe(IDesktopSsoSessionInfo session)
        {
            return $"{session.FullName} (user id {session.UserId}, domain {session.DomainId})";
        }
    }
}
