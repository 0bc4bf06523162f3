namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    /// <summary>
    /// How access to the PLC is controlled at runtime (the attribute "AccessControlAtRuntime"; 0: not at all,
    /// -1: not available): by users, as a supplement to the protection levels.
    /// </summary>
    internal enum ControlAccess
    {
        ProtectionLevelSupplement = 1
    }
}
