// Stands in for the desktop single sign-on service that the sign-on client (part 078) talks to: a
// plain service on this machine's pipe "umc_dsso" (the client opens it on "."), one JSON message a
// line. It knows the users it is given, holds the one signed-on session of this machine, and tells
// the registered listeners of each change. It has no logon window, so a change of user that it is
// asked for ends at once as aborted.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.DesktopSso
{
    /// <summary>
    /// One accept thread waits on a pipe instance and, when a client connects, opens the next
    /// instance before starting a reader thread for that connection. Each line read is parsed as
    /// JSON and answered under the one lock, so the session and the listener lists change one
    /// request at a time. A session of -1 means nobody is signed on; otherwise it indexes the user
    /// list. A registration that names more notifications joins only the abort listeners, while any
    /// other joins the session listeners and gets the current session at once. A connection that
    /// ends leaves all lists; Dispose sets the stop flag, closes the connections and connects once
    /// itself so that the blocked wait returns.
    /// </summary>
    public sealed class DesktopSsoService : IDisposable
    {
        public const string PipeName = "umc_dsso";

        readonly object m_Lock = new object();
        readonly List<(string Name, string Password, string FullName)> m_Users = new List<(string, string, string)>();
        readonly List<StreamWriter> m_SessionListeners = new List<StreamWriter>();
        readonly List<StreamWriter> m_AbortListeners = new List<StreamWriter>();
        readonly List<NamedPipeServerStream> m_Connections = new List<NamedPipeServerStream>();
        readonly Thread m_AcceptThread;
        NamedPipeServerStream m_Waiting;
        volatile bool m_Stopped;
        int m_Session = -1;

        /// <summary>Serves the pipe at once for the users given as NAME:PASSWORD[:FULL NAME]; user ids count from 1.</summary>
        public DesktopSsoService(params string[] users)
        {
            foreach (string user in users)
            {
                string[] f = user.Split(new[] { ':' }, 3);
                m_Users.Add((f[0], f[1], f.Length > 2 ? f[2] : f[0]));
            }
            m_Waiting = NewPipe();
            m_AcceptThread = new Thread(Accept) { IsBackground = true };
            m_AcceptThread.Start();
        }

        /// <summary>The listeners registered for changes of the signed-on user.</summary>
        public int SessionListeners
        {
            get { lock (m_Lock) { return m_SessionListeners.Count; } }
        }

        /// <summary>Stops the service: it takes no more connections and closes the ones it has.</summary>
        public void Dispose()
        {
            m_Stopped = true;
            lock (m_Lock)
            {
                m_Connections.ForEach(c => c.Dispose());
            }
            try
            {
                // Wakes the waiting accept, which then sees the service stopped.
                using (var wake = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
                {
                    wake.Connect(500);
                }
            }
            catch (TimeoutException)
            {
            }
            m_AcceptThread.Join(2000);
        }

        static NamedPipeServerStream NewPipe()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        void Accept()
        {
            while (true)
            {
                NamedPipeServerStream pipe = m_Waiting;
                pipe.WaitForConnection();
                if (m_Stopped)
                {
                    pipe.Dispose();
                    return;
                }
                m_Waiting = NewPipe();
                lock (m_Lock)
                {
                    m_Connections.Add(pipe);
                }
                new Thread(() => Serve(pipe)) { IsBackground = true }.Start();
            }
        }

        void Serve(NamedPipeServerStream pipe)
        {
            var writer = new StreamWriter(pipe) { AutoFlush = true };
            try
            {
                var reader = new StreamReader(pipe);
                string line;
                while (!m_Stopped && (line = reader.ReadLine()) != null)
                {
                    lock (m_Lock)
                    {
                        Answer(JObject.Parse(line), writer);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (m_Lock)
                {
                    m_SessionListeners.Remove(writer);
                    m_AbortListeners.Remove(writer);
                    m_Connections.Remove(pipe);
                }
                pipe.Dispose();
            }
        }

        void Answer(JObject request, StreamWriter writer)
        {
            string reqId = (string)request["reqId"];
            switch ((string)request["action"])
            {
                case "CreateSessionByCredentials":
                    string result = LogOn((string)request["user"], (string)request["password"]);
                    Send(writer, Response("CreateSessionByCredentialsResponse", reqId, result));
                    break;
                case "Logout":
                    bool signedOn = m_Session >= 0;
                    m_Session = -1;
                    Send(writer, Response("logoutResponse", reqId, signedOn ? "Success" : "NoSession"));
                    if (signedOn)
                    {
                        TellSessionListeners();
                    }
                    break;
                case "GetCurrentUser":
                    JObject response = Response("getCurrentUserResponse", reqId, m_Session >= 0 ? "Success" : "NoSession");
                    if (m_Session >= 0)
                    {
                        response["currentUser"] = Session();
                    }
                    Send(writer, response);
                    break;
                case "TriggerChangeUser":
                    Send(writer, Response("triggerChangeUserResponse", reqId, "Success"));
                    foreach (StreamWriter listener in m_AbortListeners)
                    {
                        Send(listener, new JObject { ["action"] = "loginAborted" });
                    }
                    break;
                case "RegisterForUserChange":
                    JObject registered = Response("registerForUserChangeResponse", reqId, "Success");
                    if (request["moreNotifications"] is JArray more)
                    {
                        registered["moreNotifications"] = new JArray(more.Values<string>().Where(n => n == "loginAborted"));
                        Send(writer, registered);
                        m_AbortListeners.Add(writer);
                        break;
                    }
                    Send(writer, registered);
                    Send(writer, Session());
                    m_SessionListeners.Add(writer);
                    break;
            }
        }

        string LogOn(string name, string password)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return "BadParameter";
            }
            int user = m_Users.FindIndex(u => u.Name == name);
            if (user < 0 || m_Users[user].Password != password)
            {
                return "AuthenticationFailed";
            }
            m_Session = user;
            TellSessionListeners();
            return "Success";
        }

        void TellSessionListeners()
        {
            foreach (StreamWriter listener in m_SessionListeners)
            {
                Send(listener, Session());
            }
        }

        /// <summary>The signed-on session as the service reports it; without a session it has no "user".</summary>
        JObject Session()
        {
            var session = new JObject { ["action"] = "currentUser" };
            if (m_Session >= 0)
            {
                session["authnmethod"] = "pwd";
                session["domainid"] = Environment.MachineName;
                session["user"] = new JObject
                {
                    ["id"] = m_Session + 1,
                    ["name"] = m_Users[m_Session].Name,
                    ["fullname"] = m_Users[m_Session].FullName
                };
            }
            return session;
        }

        static JObject Response(string action, string reqId, string result)
        {
            return new JObject { ["action"] = action, ["reqId"] = reqId, ["result"] = result };
        }

        static void Send(StreamWriter writer, JObject message)
        {
            try
            {
                writer.WriteLine(message.ToString(Formatting.None));
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
