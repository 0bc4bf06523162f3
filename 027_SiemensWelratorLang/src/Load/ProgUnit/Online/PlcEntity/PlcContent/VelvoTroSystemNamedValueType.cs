using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro system named value type, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemNamedValueType
    {
        public string FullyQualifiedName { get; set; }

        /// <summary>The version of the system library the type comes from.</summary>
        public string Version { get; set; }

        /// <summary>The names of the units that use the type.</summary>
        public IEnumerable<string> Units { get; set; }
    }
}
