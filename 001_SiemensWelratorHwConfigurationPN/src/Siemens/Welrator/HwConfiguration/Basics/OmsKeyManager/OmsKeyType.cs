namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    public enum OmsKeyType
    {
        ClassicPlcSaltedHash,
        AssetFamilyKey,
        Encryption,
        IEC2
    }
}
