using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The references of one software unit, as its users build and read them.
    /// </summary>
    public class VelvoTroUnitReferenceContainer
    {
        private IEnumerable<VelvoTroUnitReference> m_References = Enumerable.Empty<VelvoTroUnitReference>();

        /// <summary>The references; never null.</summary>
        public IEnumerable<VelvoTroUnitReference> References
        {
            get { return m_References; }
            set { m_References = value ?? Enumerable.Empty<VelvoTroUnitReference>(); }
        }

        /// <summary>
        /// The reference with the given name (compared ordinally) and type, or null.
        /// </summary>
        public VelvoTroUnitReference FindReference(string name, SwUnitReferenceTargetType type)
        {
            return m_References.FirstOrDefault(r => r != null && r.Type == type && string.Equals(r.Name, name, StringComparison.Ordinal));
        }
    }

    /// <summary>
    /// The PLC content's unit reference container.
    /// </summary>
    public class PlcUnitReferenceContainer : VelvoTroUnitReferenceContainer
    {
    }
}
