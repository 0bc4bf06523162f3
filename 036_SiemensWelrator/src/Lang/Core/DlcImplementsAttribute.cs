using System;

namespace Siemens.Welrator.Lang.Core
{
    /// <summary>
    /// Marks a DLC class with the service interface it implements and how its instances are kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class DlcImplementsAttribute : Attribute
    {
        public Type ServiceType { get; set; }

        public InstanceModel InstanceModel { get; set; }
    }
}
