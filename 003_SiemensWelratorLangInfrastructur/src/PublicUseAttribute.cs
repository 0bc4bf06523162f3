using System;

namespace Siemens.Welrator.Lang.Infrastructure.ComponentContracts
{
    /// <summary>
    /// Marks a type or member as part of the public design contract of its assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    [PublicUse]
    public class PublicUseAttribute : PublicAttribute
    {
    }
}
