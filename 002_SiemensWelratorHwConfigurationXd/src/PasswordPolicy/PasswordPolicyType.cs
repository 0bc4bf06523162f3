namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    internal enum PasswordPolicyType
    {
        Retained,
        StrongPassword,
        Extended,
        Web,
        Classic,
        ClassicPLC,
        PlusPLC,
        Plus,
        DeviceUse
    }
}
