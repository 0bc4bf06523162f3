using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class EnableSharedAttribute : Attribute
    {
    }
}
