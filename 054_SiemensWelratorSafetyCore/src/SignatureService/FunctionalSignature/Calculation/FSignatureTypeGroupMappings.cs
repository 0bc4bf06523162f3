using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
  /// <summary>
  /// Maps signature types to the bit masks of their type groups and type groups to their order algorithms.
  /// </summary>
  internal class FSignatureTypeGroupMappings : IFSignatureTypeGroupMappings
  {
    /// <summary>
    /// Each value is a bit mask over type groups: bit n set means the type belongs to the group
    /// whose numeric value is n.
    /// </summary>
    private IDictionary<FSignatureType, short> m_Signature2TypeGroupMappings;
    private IDictionary<FSignatureTypeGroup, FSignatureOrderAlgorithm> m_TypeGroup2OrderAlgorithmMappings;

    public FSignatureTypeGroupMappings()
    {
      InitializeMappings();
    }

    /// <summary>
    /// Defines the assignment of the signature type and the FC signature group to which the signatures belongs.
    /// </summary>
    private void InitializeMappings()
    {
      // 13 sets bits 0, 2 and 3, 12 sets bits 2 and 3, and 2 sets bit 1, so one type can belong to
      // several groups at once. A signature type missing from this table makes
      // IsSignatureTypeInGroup throw for it.
      m_Signature2TypeGroupMappings = new Dictionary<FSignatureType, short> { 
        { FSignatureType.IdentitySignature, (short)13 },
        { FSignatureType.CallSignature, (short)13 },
        { FSignatureType.InstanceSignature, (short)13 },
        { FSignatureType.BlockTypeSignature, (short)13 },
        { FSignatureType.ElementSignature, (short)13 },
        { FSignatureType.OuterSignature, (short)13 },
        { FSignatureType.InnerSignature, (short)13 },
        { FSignatureType.Identificator, (short)13 },
        { FSignatureType.PositionSignature, (short)13 },
        { FSignatureType.IdentifierSignature, (short)13 },
        { FSignatureType.ConcreteSignature, (short)13 },

        { FSignatureType.SystemSignature, (short)2 },
        { FSignatureType.CompileSignature, (short)12 },
        { FSignatureType.InputExpectationCompileSignature, (short)12 },
        { FSignatureType.OutputExpectationCompileSignature, (short)12 },
        { FSignatureType.SystemHardwareSignature, (short)2 },

        { FSignatureType.FuncHardwareSignature, (short)13 },
        { FSignatureType.CommunicationAddressSignature, (short)13 },
        { FSignatureType.CommunicationPropertiesSignature, (short)13 },
        { FSignatureType.OpcUaSignature, (short)13 },
        { FSignatureType.ModuleInitializationSignature, (short)13 },
      };
      m_TypeGroup2OrderAlgorithmMappings = new Dictionary<FSignatureTypeGroup, FSignatureOrderAlgorithm> {
        { FSignatureTypeGroup.FunctionalSignature, FSignatureOrderAlgorithm.OrderInvariant },
        { FSignatureTypeGroup.FunctionalSignature64, FSignatureOrderAlgorithm.OrderInvariant },
        { FSignatureTypeGroup.CompileSignature, FSignatureOrderAlgorithm.OrderInvariant },
        { FSignatureTypeGroup.SystemSignature, FSignatureOrderAlgorithm.OrderVariant }
      };
    }

    /// <summary>
    /// Returns the <see cref="FSignatureOrderAlgorithm"/> of the <see cref="FSignatureTypeGroup"/>.
    /// </summary>
    /// <param name="signatureTypeGroup">The <see cref="FSignatureTypeGroup"/>.
    /// </param>
    /// <returns>The order algorithm to calculate the partial functional signature.</returns>
    public FSignatureOrderAlgorithm GetOrderAlgorithm(FSignatureTypeGroup signatureTypeGroup)
    {
      // A group missing from the table throws KeyNotFoundException; there is no default algorithm.
      return m_TypeGroup2OrderAlgorithmMappings[signatureTypeGroup];
    }

    /// <summary>
    /// Evaluated if the signature type in the type group.
    /// </summary>
    /// <param name="signatureType">The signature type.</param>
    /// <param name="signatureTypeGroup">The FC signature group.</param>
    /// <returns>True if signature type is in type group, else false.</returns>
    public bool IsSignatureTypeInGroup(FSignatureType signatureType, FSignatureTypeGroup signatureTypeGroup)
    {
      // Example: mask 13 with group value 2 gives 13 & 4 = 4, so true; with group value 1 it gives
      // 13 & 2 = 0, so false. Group values from 16 to 31 never match the masks above, which all
      // fit in 15 bits.
      return (m_Signature2TypeGroupMappings[signatureType] & (1 << (short)signatureTypeGroup)) > 0;
    }
  }
}
