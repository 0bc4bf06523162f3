namespace Siemens.Welrator.Safety.UI.FSettings.ProtectionLevel
{
    /// <summary>
    /// The options of the F-settings' protection level page; 060's method invocation names the type (by a using
    /// alias) and no member yet.
    /// </summary>
    internal enum Option
    {
    }
}
