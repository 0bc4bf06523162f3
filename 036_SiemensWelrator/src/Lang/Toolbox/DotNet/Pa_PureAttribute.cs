using System;

namespace Siemens.Welrator.Lang.Toolbox.DotNet
{
    /// <summary>
    /// Marks a method or property as pure for the code checks; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class Pa_PureAttribute : Attribute
    {
    }
}
