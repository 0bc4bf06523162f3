namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    public enum OmsKeyType
    {
        ClassicPlcSaltedHash,
        AssetFamilyKey,
        Encryption,
        IEC2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        CpuFamilyKey = 4,
        FamilyKey = 5,
        Vplc1Key = 6,
        Establish = 7,
    }
}
