using System;

namespace Siemens.Welrator.HwConfiguration.Basics.IntItf
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HwcnNavigationAttribute : Attribute
    {
    }
}
