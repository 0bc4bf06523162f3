// Stands in for a device: the transfer service of an HMI panel, as the transfer client (part 091)
// calls it. A plain HTTP listener on a loopback address of this machine (127.x.y.z) at the client's
// port, answering the client's routes and keeping the panel's state: its account, its settings, the
// project and its source, the boot screen and the OS image. Long operations report their steps under
// the request's X-Progress-ID. It answers on http, as it has no certificate the client would trust.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace Devices
{
    public sealed class HmiPanel : IDisposable
    {
        /// <summary>The port of the transfer service, the one the client connects to.</summary>
        public const int Port = 5001;

        // The message codes the panel answers with.
        const int BackingUpData = 1006, UpdatingOs = 1007, InstallingProject = 1008, RestoringData = 1010;
        const int Successful = 1101, LoginSuccessful = 1106, TransferError = 1200, WrongParameter = 1204, FileParsingError = 1206, LoginError = 1214;

        // Files are written to the panel's storage in tenths, each taking this long.
        const int Steps = 10;
        static readonly TimeSpan s_StepTime = TimeSpan.FromMilliseconds(40);

        readonly object m_Lock = new object();
        readonly string m_User, m_Password;
        readonly long m_Capacity;
        readonly Dictionary<string, XElement> m_Sections = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentDictionary<string, string> m_Progress = new ConcurrentDictionary<string, string>();
        readonly HashSet<string> m_LoginIds = new HashSet<string>(), m_Sessions = new HashSet<string>();
        HttpListener m_Listener;
        long m_ClockOffset;
        byte[] m_Project, m_ProjectSource, m_BootScreen, m_Os;

        /// <param name="password">The password of the panel's account.</param>
        /// <param name="capacity">The bytes the panel stores at most in one upload.</param>
        /// <param name="user">The user of the panel's account.</param>
        public HmiPanel(string password, long capacity = 64L << 20, string user = "smart")
        {
            m_Password = password;
            m_Capacity = capacity;
            m_User = user;
            m_Sections["setting"] = Object(("NetworkDiscovery", false), ("HaveRemoteAccount", false));
        }

        /// <summary>The loopback address the panel answers on, once started.</summary>
        public string Address { get; private set; }

        /// <summary>Starts answering on a loopback address of this machine that is free at <see cref="Port"/>.</summary>
        public HmiPanel Start()
        {
            var random = new Random();
            for (int attempt = 0; ; attempt++)
            {
                string address = $"127.{random.Next(1, 255)}.{random.Next(1, 255)}.{random.Next(1, 255)}";
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://{address}:{Port}/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 20)
                {
                    continue;
                }
                m_Listener = listener;
                Address = address;
                Task.Run(() => Serve(listener));
                return this;
            }
        }

        public void Dispose()
        {
            m_Listener?.Close();
        }

        void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            try
            {
                byte[] body;
                using (var stream = new MemoryStream())
                {
                    request.InputStream.CopyTo(stream);
                    body = stream.ToArray();
                }
                Answer(context.Response, request, request.Url.AbsolutePath.Trim('/').ToLowerInvariant(), body);
            }
            catch (Exception e)
            {
                Reply(context.Response, 500, Message(TransferError, e.Message, 0));
            }
        }

        void Answer(HttpListenerResponse response, HttpListenerRequest request, string route, byte[] body)
        {
            string progressId = request.QueryString["X-Progress-ID"] ?? "";
            bool get = request.HttpMethod == "GET", post = request.HttpMethod == "POST";
            if (route == "login")
            {
                Login(response, get, body);
                return;
            }
            if (!m_Sessions.Contains(request.Cookies["session"]?.Value ?? ""))
            {
                Reply(response, 401, "");
                return;
            }
            if (post && body.Length > m_Capacity)
            {
                Reply(response, 413, Message(TransferError, "the upload does not fit in the panel's storage", 0));
                return;
            }
            Dictionary<string, byte[]> files = post ? Files(request.ContentType, body) : new Dictionary<string, byte[]>();
            byte[] file = files.TryGetValue("file", out byte[] first) ? first : null;
            switch ((get ? "GET " : post ? "POST " : request.HttpMethod + " ") + route)
            {
                case "GET deviceinfo":
                    Reply(response, 200, Json(Object(("DeviceName", "HMI panel (stand-in)"), ("Vendor", "stand-in"), ("Factory", "this machine"),
                        ("Serial", Address), ("MLFB", "-"), ("MAC_Addr", "00-00-00-00-00-00"), ("ReleaseNo", "1.0"), ("BuildDate", "-"))));
                    return;
                case "GET progress":
                    Reply(response, m_Progress.TryGetValue(progressId, out string progress) ? 200 : 404, progress ?? "");
                    return;
                case "GET setting":
                    XElement setting;
                    lock (m_Lock)
                    {
                        setting = new XElement(m_Sections["setting"]);
                        setting.Add(Value("DateTime", DateTime.UtcNow.Ticks + m_ClockOffset));
                    }
                    Reply(response, 200, Json(setting));
                    return;
                case "GET backup":
                    string type = request.QueryString["type"];
                    if (type != "fullbackup" && type != "settingbackup")
                    {
                        Reply(response, 400, Message(WrongParameter, "unknown backup type", 0));
                        return;
                    }
                    Reply(response, 200, Write(progressId, BackingUpData, Encoding.UTF8.GetBytes(Json(Backup(type)))));
                    return;
                case "GET bootscreen":
                    byte[] bootScreen = m_BootScreen;
                    Reply(response, bootScreen == null ? 404 : 200, bootScreen ?? new byte[0]);
                    return;
                case "DELETE bootscreen":
                    m_BootScreen = null;
                    break;
                case "POST project":
                case "POST updateos":
                case "POST restore":
                case "POST projectsource":
                case "POST bootscreen":
                    if (file == null)
                    {
                        Reply(response, 400, Message(WrongParameter, "no file", 0));
                        return;
                    }
                    if (route == "project")
                    {
                        m_Project = Write(progressId, InstallingProject, file);
                        m_ProjectSource = files.TryGetValue("file2", out byte[] source) ? source : null;
                    }
                    else if (route == "updateos")
                    {
                        m_Os = Write(progressId, UpdatingOs, file);
                    }
                    else if (route == "restore")
                    {
                        XElement backup;
                        try
                        {
                            backup = Json(file);
                        }
                        catch (XmlException)
                        {
                            backup = null;
                        }
                        if (backup?.Element("settings") == null)
                        {
                            Reply(response, 400, Message(FileParsingError, "no backup of a panel", 0));
                            return;
                        }
                        Write(progressId, RestoringData, file);
                        Restore(backup);
                    }
                    else if (route == "projectsource")
                    {
                        m_ProjectSource = file;
                    }
                    else
                    {
                        m_BootScreen = file;
                    }
                    break;
                case "POST ntpsettings" when Json(body).Element("NTPClientTest")?.Value == "true":
                    // The panel reaches no NTP server from this machine: the test gives no sync time.
                    Reply(response, 200, Json(Object(("Code", TransferError), ("Message", "no NTP server reachable"),
                        ("Value", Object(("NTPClientSyncTime", 0))), ("Percent", 0))));
                    return;
                default:
                    if (!post)
                    {
                        Reply(response, 404, "");
                        return;
                    }
                    // The settings of the panel, of its network interfaces, its remote view and its time.
                    if (!Save(route, Json(body)))
                    {
                        Reply(response, 400, Message(WrongParameter, "a setting of the wrong type", 0));
                        return;
                    }
                    break;
            }
            m_Progress[progressId] = Message(Successful, "", 100);
            Reply(response, 200, Message(Successful, "", 100));
        }

        void Login(HttpListenerResponse response, bool get, byte[] body)
        {
            string id = Guid.NewGuid().ToString("N");
            if (get)
            {
                lock (m_Lock)
                {
                    m_LoginIds.Add(id);
                }
                Reply(response, 200, Json(Object(("loginID", id))));
                return;
            }
            XElement login = Json(body);
            string loginId = login.Element("loginID")?.Value ?? "";
            lock (m_Lock)
            {
                if (!m_LoginIds.Remove(loginId))
                {
                    Reply(response, 400, Message(LoginError, "unknown login ID", 0));
                    return;
                }
                if (login.Element("username")?.Value != m_User || login.Element("password")?.Value != Sha512(Sha512(m_Password) + loginId))
                {
                    Reply(response, 401, Message(LoginError, "wrong user or password", 0));
                    return;
                }
                m_Sessions.Add(id);
            }
            response.AddHeader("Set-Cookie", $"session={id}; Path=/");
            Reply(response, 200, Message(LoginSuccessful, "", 0));
        }

        /// <summary>Saves the values of a section; none, where one has another JSON type than the value it replaces.</summary>
        bool Save(string section, XElement values)
        {
            lock (m_Lock)
            {
                if (!m_Sections.TryGetValue(section, out XElement stored))
                {
                    m_Sections[section] = stored = Object();
                }
                if (values.Elements().Any(v => stored.Element(v.Name) is XElement old && old.Attribute("type")?.Value != v.Attribute("type")?.Value))
                {
                    return false;
                }
                foreach (XElement value in values.Elements())
                {
                    if (section == "setting" && value.Name == "DateTime")
                    {
                        m_ClockOffset = long.Parse(value.Value, CultureInfo.InvariantCulture) - DateTime.UtcNow.Ticks;
                        continue;
                    }
                    stored.Elements(value.Name).Remove();
                    stored.Add(new XElement(value));
                }
                return true;
            }
        }

        XElement Backup(string type)
        {
            lock (m_Lock)
            {
                XElement settings = Object(m_Sections.Select(s => (s.Key, (object)s.Value)).ToArray());
                return type == "fullbackup"
                    ? Object(("type", type), ("settings", settings), ("project", Base64(m_Project)), ("projectSource", Base64(m_ProjectSource)))
                    : Object(("type", type), ("settings", settings));
            }
        }

        void Restore(XElement backup)
        {
            lock (m_Lock)
            {
                m_Sections.Clear();
                foreach (XElement section in backup.Element("settings").Elements())
                {
                    m_Sections[section.Name.LocalName] = new XElement(section) { Name = "root" };
                }
                if (backup.Element("type")?.Value == "fullbackup")
                {
                    m_Project = Bytes(backup.Element("project"));
                    m_ProjectSource = Bytes(backup.Element("projectSource"));
                }
            }
        }

        /// <summary>Writes a file to the panel's storage, reporting each tenth under the progress ID.</summary>
        byte[] Write(string progressId, int code, byte[] data)
        {
            using (var storage = new MemoryStream())
            {
                for (int step = 1; step <= Steps; step++)
                {
                    int end = (int)((long)data.Length * step / Steps);
                    storage.Write(data, (int)storage.Length, end - (int)storage.Length);
                    m_Progress[progressId] = Message(code, "", step * 100 / Steps);
                    Thread.Sleep(s_StepTime);
                }
                return storage.ToArray();
            }
        }

        /// <summary>The files of a multipart form, by their field names.</summary>
        static Dictionary<string, byte[]> Files(string contentType, byte[] body)
        {
            var files = new Dictionary<string, byte[]>();
            Match boundary = Regex.Match(contentType ?? "", @"boundary=""?([^"";]+)");
            if (!boundary.Success)
            {
                return files;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value), blank = Encoding.ASCII.GetBytes("\r\n\r\n");
            for (int at = IndexOf(body, delimiter, 0), next; at >= 0; at = next)
            {
                int start = at + delimiter.Length;
                next = IndexOf(body, delimiter, start);
                int headersEnd = IndexOf(body, blank, start);
                if (next < 0 || headersEnd < 0 || headersEnd > next)
                {
                    break;
                }
                Match name = Regex.Match(Encoding.UTF8.GetString(body, start, headersEnd - start), @"\bname=""?([^"";\r\n]+)");
                var content = new byte[next - 2 - (headersEnd + blank.Length)];
                Array.Copy(body, headersEnd + blank.Length, content, 0, content.Length);
                files[name.Groups[1].Value] = content;
            }
            return files;
        }

        static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        static string Sha512(string text)
        {
            using (SHA512 sha = SHA512.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        static string Base64(byte[] data) => data == null ? null : Convert.ToBase64String(data);

        static byte[] Bytes(XElement base64) => base64 == null || base64.Attribute("type")?.Value == "null" ? null : Convert.FromBase64String(base64.Value);

        static string Message(int code, string message, int percent) => Json(Object(("code", code), ("message", message), ("percent", percent)));

        // JSON is kept as the XML that JsonReaderWriterFactory maps it to.
        static XElement Object(params (string Name, object Value)[] members)
        {
            return new XElement("root", new XAttribute("type", "object"), members.Select(m => Value(m.Name, m.Value)));
        }

        static XElement Value(string name, object value)
        {
            switch (value)
            {
                case null:
                    return new XElement(name, new XAttribute("type", "null"));
                case bool flag:
                    return new XElement(name, new XAttribute("type", "boolean"), flag ? "true" : "false");
                case string text:
                    return new XElement(name, new XAttribute("type", "string"), text);
                case XElement element:
                    return new XElement(name, element.Attributes(), element.Nodes());
                default:
                    return new XElement(name, new XAttribute("type", "number"), Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        static XElement Json(byte[] json)
        {
            using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(json, XmlDictionaryReaderQuotas.Max))
            {
                return XElement.Load(reader);
            }
        }

        static string Json(XElement json)
        {
            using (var stream = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8, false))
                {
                    json.WriteTo(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Reply(HttpListenerResponse response, int status, string json)
        {
            response.ContentType = "application/json";
            Reply(response, status, Encoding.UTF8.GetBytes(json));
        }

        static void Reply(HttpListenerResponse response, int status, byte[] body)
        {
            response.StatusCode = status;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
