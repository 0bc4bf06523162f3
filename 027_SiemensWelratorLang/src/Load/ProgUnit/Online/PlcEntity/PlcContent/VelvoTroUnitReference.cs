using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// One reference of a software unit to another object, as stored in the PLC content.
    /// </summary>
    public abstract class VelvoTroUnitReference
    {
        /// <summary>Name of the referenced object.</summary>
        public string Name { get; set; }

        /// <summary>Kind of the referenced object.</summary>
        public SwUnitReferenceTargetType Type { get; set; }

        /// <summary>Identifiers of the referenced elements; null when they are not known.</summary>
        public IEnumerable<string> ReferencedElements { get; set; }
    }

    /// <summary>
    /// The PLC content's unit reference.
    /// </summary>
    public class PlcUnitReference : VelvoTroUnitReference
    {
    }
}
