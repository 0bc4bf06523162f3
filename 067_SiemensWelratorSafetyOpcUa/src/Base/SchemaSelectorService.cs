using System;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Pairs of UDTs decide schema sharing. Two selectors share a schema only when they reference
    /// the very same UDT objects.
    /// </summary>
    public class SchemaSelectorService
    {
        /// <summary>
        /// Checks if two schema selectors can share the same schema Id.
        /// </summary>
        /// <param name="selector1">The first selector</param>
        /// <param name="selector2">The second selector</param>
        /// <returns>Returns true if both schema selectors can share the same schema Id; otherwise, false.</returns>
        public bool CanShareSameSchema(ISchemaSelector selector1, ISchemaSelector selector2)
        {
            if (selector1 == null)
            {
                throw new ArgumentNullException(nameof(selector1));
            }
            if (selector2 == null)
            {
                throw new ArgumentNullException(nameof(selector2));
            }

            // the null references are acceptable always i.e. without any reference to a UDT
            // for the 2 selectors to be considered as can be using the same schema, the references have to be the same for the 2 selectors
            return selector1.SafetyDataUdt == selector2.SafetyDataUdt && selector1.NonSafetyDataUdt == selector2.NonSafetyDataUdt;
        }

        /// <summary>
        /// Gets the schema selector to be used on OPC UA Provider. This returns a new selector
        /// referencing the same UDTs as the given selector.
        /// </summary>
        /// <param name="selector">The schema selector</param>
        /// <returns>the new schema selector</returns>
        public ISchemaSelector GetSchemaSelector(ISchemaSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }
            // The new instance is independent, so later setter changes on either selector don't
            // affect the other.
            return new SchemaSelector(selector.SafetyDataUdt, selector.NonSafetyDataUdt);
        }
    }
}
