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
        // Members the PLC languages name that this copy lacked: a name of one of the versions above takes its value (the
        // blocks protect with SAESv1 ... SAESv3 and import EncryptionV1, V2; their protection info reads the versions
        // as UserDefined, SystemDefined, Recommended, in this order, and any id below as DeviceBound); the others
        // follow the last one.
        Aes256Cbc = 4,
        DeviceBound = 5,
        EncryptionV1 = V1,
        EncryptionV2 = V2,
        Recommended = V3,
        SAESv1 = V1,
        SAESv2 = V2,
        SAESv3 = V3,
        SystemDefined = V2,
        UserDefined = V1,
        // The two common protection versions 011's OMS+ block utilities compare the block's "ProtectionVersionId"
        // with, under the older name ProtectionVersion (only compared: the next free values).
        Common_V1_0 = 14,
        Common_V1_1 = 15,
    }
}
