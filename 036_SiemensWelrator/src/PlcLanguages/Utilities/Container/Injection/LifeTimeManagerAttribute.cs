using System;

namespace Siemens.Welrator.PlcLanguages.Utilities.Container.Injection
{
    /// <summary>
    /// Marks life time manager (named by BlockAdaptionServiceFactory).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class LifeTimeManagerAttribute : Attribute
    {
    }
}
