// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Root, as the PLC languages name it: the
// OMS+ client's root, started and stopped around its sessions, holding its client sessions and its root objects by id.
using System.Collections.Generic;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class Root : System.IDisposable
    {
        private readonly Dictionary<uint, Object> m_Objects = new Dictionary<uint, Object>();

        /// <summary>Whether the client runs (between StartClient and StopClient).</summary>
        public bool IsClientStarted { get; private set; }

        /// <summary>The client sessions of the root.</summary>
        public ClientSessionContainer ClientSessionContainer { get; } = new ClientSessionContainer();

        public Error StartClient()
        {
            IsClientStarted = true;
            return new Error();
        }

        public void StopClient()
        {
            IsClientStarted = false;
        }

        /// <summary>The root object of the id, the one the root holds under it (made on first use).</summary>
        public Error GetObjectFromID(uint id, ref Object rootObject)
        {
            if (!m_Objects.TryGetValue(id, out Object held))
            {
                held = new Object();
                held.SetRID(new Rid(id));
                m_Objects[id] = held;
            }
            rootObject = held;
            return new Error();
        }

        public void Dispose()
        {
            IsClientStarted = false;
            m_Objects.Clear();
        }
    }
}
