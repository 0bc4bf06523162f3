using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services
{
    /// <summary>
    /// Marks a method or property as thread safe for the code checks; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class ThreadSafeAttribute : Attribute
    {
    }
}
