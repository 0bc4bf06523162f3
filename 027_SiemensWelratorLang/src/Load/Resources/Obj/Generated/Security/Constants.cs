namespace Siemens.Welrator.Lang.Load.Resources.Obj.Generated.Security
{
    /// <summary>Names of the security resources of the load (the audit log categories name LogUserManagement).</summary>
    internal static class Constants
    {
        public const string LogUserManagement = "LogUserManagement";
    }
}
