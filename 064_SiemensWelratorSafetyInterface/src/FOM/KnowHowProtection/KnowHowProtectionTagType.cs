namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
    public enum KnowHowProtectionTagType
    {
        ReadProtection
    }
}
