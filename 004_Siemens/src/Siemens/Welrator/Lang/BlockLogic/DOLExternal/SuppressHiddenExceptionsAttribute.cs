using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOLExternal
{
    /// <summary>
    /// Marks a method whose exceptions the code checks do not report as hidden; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SuppressHiddenExceptionsAttribute : Attribute
    {
    }
}
