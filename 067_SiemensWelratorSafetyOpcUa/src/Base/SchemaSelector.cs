using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// The debugger shows this class through DebugString, so every part of that text must tolerate
    /// a null UDT.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    public class SchemaSelector : ISchemaSelector
    {
        /// <summary>
        /// Both UDTs are required here, even though the setters and the Has properties still allow
        /// null later.
        /// </summary>
        public SchemaSelector(IUdt safetyDataUdt, IUdt nonSafetyDataUdt)
        {
            SafetyDataUdt     = safetyDataUdt    ?? throw new ArgumentNullException(nameof(safetyDataUdt));
            NonSafetyDataUdt = nonSafetyDataUdt ?? throw new ArgumentNullException(nameof(nonSafetyDataUdt));
        }

        /// <inheritdoc />
        public bool HasSafetyDataUdt => SafetyDataUdt != null;

        /// <inheritdoc />
        public bool HasNonSafetyDataUdt => NonSafetyDataUdt != null;

        /// <inheritdoc />
        public IUdt SafetyDataUdt { get; set; }

        /// <inheritdoc />
        public IUdt NonSafetyDataUdt { get; set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Equality accepts any ISchemaSelector, not only this class, and compares the two UDTs
            // by reference.
            var other = obj as ISchemaSelector;
            return other               != null &&
                   SafetyDataUdt     == other.SafetyDataUdt &&
                   NonSafetyDataUdt == other.NonSafetyDataUdt;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Identity hashes match the reference comparison in Equals. Changing a UDT property
            // changes the hash, so don't do it while the selector sits in a hash-based collection.
            return RuntimeHelpers.GetHashCode(SafetyDataUdt) ^ RuntimeHelpers.GetHashCode(NonSafetyDataUdt);
        }

        /// <inheritdoc />
        protected virtual string DebugString()
        {
            var debugString = new StringBuilder();

            debugString.Append(GetType().GetCompactName());
            debugString.Append(" SafetyData=" + (SafetyDataUdt ?.Name ?? "--"));
            debugString.Append(" NonSafetyData=" + (NonSafetyDataUdt ?.Name ?? "--"));
            // The pair of instance IDs identifies the schema; a missing UDT gives an empty part,
            // e.g. "12_".
            debugString.Append($" SchemaSelector={SafetyDataUdt ?.InstanceId}_{NonSafetyDataUdt ?.InstanceId}");

            return debugString.ToString();
        }
    }
}
