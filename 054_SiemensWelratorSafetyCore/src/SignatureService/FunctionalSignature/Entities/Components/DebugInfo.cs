using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// data class for DebugInfo (aggregates the information retrieved by the LogicProvider)
    /// </summary>
    internal class DebugInfoData : IDebugInfoData
    {
        /// <inheritdoc/>
        public string DebugInfo { get; }

        /// <summary>
        /// Both null and empty strings count as no debug info.
        /// </summary>
        public bool HasDebugInfo => !string.IsNullOrEmpty(DebugInfo);

        /// <summary>
        /// returns an empty DebugInfo instance
        /// </summary>
        public static IDebugInfoData Empty => s_Empty;

        /// <summary>
        /// factory method for creating a simple debug info instance
        /// </summary>
        /// <param name="debugInfo">debug Info string</param>
        /// <returns>DebugInfoData-Instance</returns>
        public static IDebugInfoData Create(string debugInfo)
        {
            // Each call makes a new instance; use Empty for the shared empty value.
            return new DebugInfoData(debugInfo);
        }

        /// <summary>
        /// c´tor for DebugInfoData
        /// </summary>
        /// <param name="debugInfo">simple DebugInfo string (could be an empty string)</param>
        public DebugInfoData(string debugInfo)
        {
            DebugInfo = debugInfo;
        }
        /// <summary>
        /// Shared instance with DebugInfo set to string.Empty, so HasDebugInfo is false.
        /// </summary>
        private static readonly DebugInfoData s_Empty = new DebugInfoData(string.Empty);
    }

    /// <summary>
    /// Operand Description Data for easy transfer of debug info data
    /// </summary>
    internal class OperandDescriptionData : DebugInfoData, IOperandDescriptionData
    {
        /// <summary>
        /// Last part of the path of interface members to the addressed tag of the definining block
        /// </summary>
        public IEnumerable<uint> InstanceIdentifiers { get; }
        /// <summary>
        /// name of the field that was used to access the item
        /// </summary>
        public string FieldName { get; }

        /// <summary>
        /// c´tor
        /// </summary>
        /// <param name="instanceIdentifiers">Last part of the path of interface members to the addressed tag of the definining block</param>
        /// <param name="fieldName">name of the field that was used to access the item</param>
        /// <param name="debugInfo">optional DebugInfo</param>
        public OperandDescriptionData(IEnumerable<uint> instanceIdentifiers, string fieldName, string debugInfo = "")
            : base(debugInfo)
        {
            // The sequence is stored as given, not copied; ToString enumerates it each time and
            // throws if it is null.
            InstanceIdentifiers = instanceIdentifiers;
            FieldName = fieldName;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Explicit debug info takes priority over the generated description.
            if (!string.IsNullOrEmpty(DebugInfo))
            {
                return DebugInfo;
            }

            // Example: field "Speed" with identifiers 3 and 7 gives "Operand:Speed(3,7)".
            return $"Operand:{FieldName}({string.Join(",", InstanceIdentifiers)})";
        }
    }

    /// <summary>
    /// provides debug info for object of type IOperatorCall
    /// </summary>
    internal class OperatorDescriptionData : DebugInfoData, IOperatorDescriptionData
    {
        /// <summary>
        /// Get Identifier of the performed operator
        /// </summary>
        public uint OperatorIdentifier { get; }
        /// <summary>
        /// Returns true if external source and destination type are relevant for calculation
        /// for the current operator (is the case for copy operations)
        /// </summary>
        public bool TypeIdentifiersAreRelevant { get; }
        /// <summary>
        /// Get type identifier of the operator source
        /// </summary>
        public uint SourceTypeIdentifier { get; }
        /// <summary>
        /// Get type identifier of the operator destination
        /// </summary>
        public uint DestinationTypeIdentifier { get; }

        /// <summary>
        /// Returns the identifier related to the macro block the call instruction resides in
        /// </summary>
        /// <returns>related macro interface identifier</returns>
        public uint GetRelatedMacroInterfaceIdentifier()
        {
            return m_RelatedMacroInterfaceIdentifier;
        }

        /// <summary>
        /// c´tor for the operator description instance
        /// </summary>
        /// <param name="operatorIdentifier">Get Identifier of the performed operator</param>
        /// <param name="sourceTypeIdentifer">Get type identifier of the operator source</param>
        /// <param name="destTypeIdentifier">Get type identifier of the operator destination</param>
        /// <param name="typeIdentifiersAreRelevant">Returns true if external source and destination type are relevant for calculation</param>
        /// <param name="relatedMacroInterfaceIdentifier">Returns the identifier related to the macro block the call instruction resides in</param>
        /// <param name="debugInfo">DebugInfo</param>
        public OperatorDescriptionData(uint operatorIdentifier, uint sourceTypeIdentifer, uint destTypeIdentifier, bool typeIdentifiersAreRelevant,
            uint relatedMacroInterfaceIdentifier, string debugInfo = "")
            : base(debugInfo)
        {
            m_RelatedMacroInterfaceIdentifier = relatedMacroInterfaceIdentifier;
            OperatorIdentifier = operatorIdentifier;
            SourceTypeIdentifier = sourceTypeIdentifer;
            DestinationTypeIdentifier = destTypeIdentifier;
            TypeIdentifiersAreRelevant = typeIdentifiersAreRelevant;
        }

        /// <summary>
        /// identifier of the associated macro interface instance
        /// </summary>
        private readonly uint m_RelatedMacroInterfaceIdentifier;

        /// <inheritdoc/>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(DebugInfo))
            {
                return DebugInfo;
            }

            // Only the operator identifier is shown; the type identifiers and macro interface
            // identifier are left out.
            return string.Format("Operator:{0}", OperatorIdentifier);
        }
    }
}
