// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class OMS_ACE_Addr, the address an OMS+ client
// session connects to ("host:port"). Setting an address without host or port fails.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class OMS_ACE_Addr
    {
        public string Address { get; private set; }

        public int Mode { get; private set; }

        public bool Option { get; private set; }

        public Error SetAddress(string address, int mode, bool option)
        {
            var colon = address == null ? -1 : address.LastIndexOf(':');
            int port;
            if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out port))
            {
                return new Error { CodeNumber = -1, DebugInfo = "No host and port in the address '" + address + "'." };
            }
            Address = address;
            Mode = mode;
            Option = option;
            return new Error();
        }
    }
}
