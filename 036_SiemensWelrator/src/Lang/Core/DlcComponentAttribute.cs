using System;

namespace Siemens.Welrator.Lang.Core
{
    /// <summary>
    /// Marks a DLC class with its component id, friendly name and version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DlcComponentAttribute : Attribute
    {
        public string Id_string { get; set; }

        public string FriendlyName { get; set; }

        public string Version { get; set; }
    }
}
