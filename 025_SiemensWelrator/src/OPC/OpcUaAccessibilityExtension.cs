/*
 * Converts a variable's Accessiblity flags and its atomicity into an OPC UA variable access level.
 * Read-only and read-write each have a non-atomic variant, used only when OpcUAKnownNodes reports
 * compatibility with nodeset schema V1_04.
 */
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.OPC
{
    internal static class OpcUaAccessibilityExtension
    {
        internal static OpcConstants.VariableAccessLevel AsVariableAccessLevel(this Accessiblity accessibility, bool isAtomicVariable)
        {
            // Without the PlcProgram flag the variable gets no access; otherwise HmiMonReadOnly
            // selects a read-only level, and anything else is read-write, non-atomic when the
            // schema check holds and the variable is not atomic.
            if ((accessibility & Accessiblity.PlcProgram) != Accessiblity.PlcProgram)
            {
                return OpcConstants.VariableAccessLevel.None;
            }

            if ((accessibility & Accessiblity.HmiMonReadOnly) == Accessiblity.HmiMonReadOnly)
            {
                return GetReadOnlyAccessibilityBasedOnAtomicity(isAtomicVariable);
            }

            if (OpcUAKnownNodes.IsConfigurationCompactibleForNodeSetSchemaV1_04 && isAtomicVariable == false)
            {
                return OpcConstants.VariableAccessLevel.NonAtomicReadWrite;
            }

            return OpcConstants.VariableAccessLevel.ReadWrite;
        }

        /// <summary>
        /// Ignores the flags and always yields a read-only level.
        /// </summary>
        internal static OpcConstants.VariableAccessLevel AsVariableReadOnlyAccessLevel(this Accessiblity accessibility, bool isAtomicVariable)
        {
            return GetReadOnlyAccessibilityBasedOnAtomicity(isAtomicVariable);
        }

        static private OpcConstants.VariableAccessLevel GetReadOnlyAccessibilityBasedOnAtomicity(bool isAtomicVariable)
        {
            if (OpcUAKnownNodes.IsConfigurationCompactibleForNodeSetSchemaV1_04 && isAtomicVariable == false)
            {
                return OpcConstants.VariableAccessLevel.NonAtomicReadOnly;
            }

            return OpcConstants.VariableAccessLevel.ReadOnly;
        }
    }
}
