using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools
{
    /// <summary>
    /// Marks a member as one that may be called while the ident manager is in reader mode.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class ReaderMode_CallAllowedAttribute : Attribute
    {
    }
}
