/*
 * Holds a single Nic string in a serializable struct, alongside a constant whose value equals its
 * name.
 */
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    [UtahSerializable]
    public struct LastDisplayNic
    {
        public const string LAST_SELECTED_NIC = "LAST_SELECTED_NIC";

        public LastDisplayNic(string nic)
        {
            this.Nic = nic;
        }

        public string Nic { get; set; }
    }
}
