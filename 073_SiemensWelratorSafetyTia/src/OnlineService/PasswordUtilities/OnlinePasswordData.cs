/*
 * Immutable pair of a version and password bytes. HasData is false for a null or empty array. The
 * parameterless constructor builds an empty instance with Version set to int.MinValue and a
 * zero-length array, so its HasData is false.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities
{
    internal class OnlinePasswordData : IOnlinePasswordData
    {
        public int Version { get; }
        public byte[] Bytes { get; }

        public bool HasData => Bytes != null && Bytes.Length > 0;

        public OnlinePasswordData(int version, byte[] bytes)
        {
            Version = version;
            Bytes = bytes;
        }

        public OnlinePasswordData()
        {
            Version = int.MinValue;
            Bytes = new byte[0];
        }
    }
}
