using System;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// Intermediate dump (generic format) of the presentation of an Ipi Target object
    /// (does not depend on any model, think of it as a value object).
    /// </summary>
    internal class IpiTargetObjectData
    {
        /// <summary>
        /// Key identity in the collector maps; comparisons rely on it staying stable across an
        /// action.
        /// </summary>
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public uint RId { get; set; }
        /// <summary>
        /// GUID of the type this object is based on; change events are reported under this value.
        /// </summary>
        public Guid TypeGuid { get; set; }
    }
}
