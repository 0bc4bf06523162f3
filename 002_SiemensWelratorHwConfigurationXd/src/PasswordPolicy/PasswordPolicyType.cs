namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    internal enum PasswordPolicyType
    {
        Retained,
        StrongPassword,
        Extended,
        Web,
        ClassicPLC,
        PlusPLC,
        DeviceUse,
        /// <summary>The classic PLCs' policy under its other name (the policy factory knows it as ClassicPLC).</summary>
        Classic = ClassicPLC,
        /// <summary>The newer PLCs' policy under its other name (the policy factory knows it as PlusPLC).</summary>
        Plus = PlusPLC
    }
}
