namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>
    /// The attribute set that keeps the free (expando) attributes of a hardware object; its type
    /// names the set, and the constants name attributes kept there.
    /// </summary>
    public static class IPersistentExpandoData
    {
        public const string C_IsSender = "IsSender";

        public const string C_IsReceiver = "IsReceiver";

        public const string C_PnIrtSyncRole = "PnIrtSyncRole";
    }
}
