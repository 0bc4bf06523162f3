using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>Marks a member that belongs to the interface to the PLC: since which version and for what use.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class PlcInterfaceAttribute : Attribute
    {
        public string Version { get; set; }

        public string Usage { get; set; }
    }
}
