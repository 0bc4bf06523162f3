// Stands in for a device: a controller (PLC) on the network, as the online side of the PLC languages (parts 027, 030)
// reaches it through the framework's connection service. It stands at one address, which a setting gives: the
// environment variable START_CONTROLLER_ADDRESS, else this machine's name (the start calls no other machine). It
// holds the objects downloaded to it, by name, and gives them back on upload.
using System;
using System.Collections.Generic;

namespace Stubs.Devices
{
    public sealed class Controller
    {
        /// <summary>The setting that says at which address the stand-in controller stands.</summary>
        public const string AddressSetting = "START_CONTROLLER_ADDRESS";

        static readonly Controller s_Controller = new Controller();

        readonly Dictionary<string, byte[]> m_Objects = new Dictionary<string, byte[]>(StringComparer.Ordinal);

        /// <summary>The address the controller stands at, as the setting gives it.</summary>
        public static string Address => Environment.GetEnvironmentVariable(AddressSetting) is string address && address.Length > 0 ? address : Environment.MachineName;

        /// <summary>The controller standing at the address; null where none answers there.</summary>
        public static Controller At(string address) => string.Equals(address, Address, StringComparison.OrdinalIgnoreCase) ? s_Controller : null;

        /// <summary>The names of the objects the controller holds, in order.</summary>
        public IEnumerable<string> Objects
        {
            get
            {
                lock (m_Objects)
                {
                    var names = new List<string>(m_Objects.Keys);
                    names.Sort(StringComparer.Ordinal);
                    return names;
                }
            }
        }

        /// <summary>Keeps an object downloaded to the controller (one of the name is replaced).</summary>
        public void Download(string name, byte[] content)
        {
            lock (m_Objects)
            {
                m_Objects[name] = (byte[])content.Clone();
            }
        }

        /// <summary>The object of the name as it was downloaded; null where the controller holds none.</summary>
        public byte[] Upload(string name)
        {
            lock (m_Objects)
            {
                return m_Objects.TryGetValue(name, out byte[] content) ? (byte[])content.Clone() : null;
            }
        }

        /// <summary>Deletes the object of the name; false where the controller held none.</summary>
        public bool Delete(string name)
        {
            lock (m_Objects)
            {
                return m_Objects.Remove(name);
            }
        }
    }
}
