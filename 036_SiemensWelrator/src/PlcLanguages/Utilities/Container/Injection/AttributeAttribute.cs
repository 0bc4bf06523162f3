using System;

namespace Siemens.Welrator.PlcLanguages.Utilities.Container.Injection
{
    /// <summary>
    /// Marks attribute (named by BlockAdaptionServiceFactory).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class AttributeAttribute : Attribute
    {
    }
}
