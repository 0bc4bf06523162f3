using System;

namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// Names the interfaces a DLC hands out besides its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class DlcAssociatedInterfacesAttribute : Attribute
    {
        public DlcAssociatedInterfacesAttribute(params System.Type[] interfaces)
        {
            Interfaces = interfaces;
        }

        /// <summary>The interfaces the DLC hands out.</summary>
        public System.Type[] Interfaces { get; }
    }
}
