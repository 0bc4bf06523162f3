/*
 * Wraps one boot screen path string in a serializable class, with a constant whose value matches
 * its own name.
 */
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    [UtahSerializable]
    public class LastBootScreenPath
    {
        public const string LAST_BOOTSCREEN_PATH = "LAST_BOOTSCREEN_PATH";

        public LastBootScreenPath(string path)
        {
            this.BootScreenPath = path;
        }

        public string BootScreenPath { get; set; }
    }
}
