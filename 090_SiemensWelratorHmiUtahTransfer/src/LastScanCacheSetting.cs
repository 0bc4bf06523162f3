/*
 * Holds one auto-save flag in a serializable struct; a default instance has AutoSaveResult false.
 */
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    [UtahSerializable]
    public struct LastScanCacheSetting
    {
        public const string LAST_SCAN_CACHE_SRTTING = "LAST_SCAN_CACHE_SRTTING";

        public LastScanCacheSetting(bool autoSave)
        {
            this.AutoSaveResult = autoSave;
        }

        public bool AutoSaveResult { get; set; }
    }
}
