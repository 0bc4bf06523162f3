namespace Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection
{
    /// <summary>
    /// Invalid is zero and Unknown is int.MaxValue, keeping real versions between them.
    /// </summary>
    public enum EncryptionModes
    {
        Invalid = 0,
        V1 = 1,
        V2 = 2,
        V3 = 3,
        Unknown = int.MaxValue,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Aes256Cbc = 4,
        DeviceBound = 5,
        EncryptionV1 = 6,
        EncryptionV2 = 7,
        Recommended = 8,
        SAESv1 = 9,
        SAESv2 = 10,
        SAESv3 = 11,
        SystemDefined = 12,
        UserDefined = 13,
        // The two common protection versions 011's OMS+ block utilities compare the block's "ProtectionVersionId"
        // with, under the older name ProtectionVersion (only compared: the next free values).
        Common_V1_0 = 14,
        Common_V1_1 = 15,
    }
}
