using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class AcfAttribute : Attribute
    {
    }
}
