using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOLInternal.OpennessExtension
{
    /// <summary>
    /// Marks a method or property as suppress block upgrade for the code checks; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SuppressBlockUpgradeAttribute : Attribute
    {
    }
}
