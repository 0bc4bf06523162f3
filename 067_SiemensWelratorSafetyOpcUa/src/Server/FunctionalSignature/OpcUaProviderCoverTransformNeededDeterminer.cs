/*
 * Remembers which provider covers have already been turned into functional elements, so an equal
 * cover is transformed only once while this instance lives. Two covers count as equal when their
 * code templates are equal and their safety and non-safety data UDT names match. CoverFinished
 * records a cover, and CoverAlreadyHandled checks for an equal record.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderCoverTransformNeededDeterminer : IOpcUaProviderCoverTransformNeededDeterminer
  {
    public bool CoverAlreadyHandled(IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor) => m_HandledCoverBlocks.Contains(new OpcUaProviderCoverTransformNeededDeterminer.RelevantOpcUaProviderCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor));

    public void CoverFinished(IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor) => m_HandledCoverBlocks.Add(new OpcUaProviderCoverTransformNeededDeterminer.RelevantOpcUaProviderCoverInformation(coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor));

    private readonly HashSet<OpcUaProviderCoverTransformNeededDeterminer.RelevantOpcUaProviderCoverInformation> m_HandledCoverBlocks = new HashSet<OpcUaProviderCoverTransformNeededDeterminer.RelevantOpcUaProviderCoverInformation>();

    private class RelevantOpcUaProviderCoverInformation
    {
      private readonly CodeTemplate m_CodeTemplate;
      private readonly string m_SafetyDataUdtName;
      private readonly string m_NonSafetyDataUdtName;

      public RelevantOpcUaProviderCoverInformation(
        CodeTemplate codeTemplate,
        IOpcUaProviderCoverBlockInfoAccessor blockInfoAccessor)
      {
        m_CodeTemplate = codeTemplate;
        // A provider without a safety data UDT contributes an empty name, so it matches another
        // provider that also lacks one, given the same template and non-safety UDT name.
        m_SafetyDataUdtName = blockInfoAccessor.GetOpcUaProvider().HasSafetyDataUdt ? blockInfoAccessor.GetOpcUaProvider().SafetyDataUdt.Name : "";
        m_NonSafetyDataUdtName = blockInfoAccessor.GetOpcUaProvider().HasNonSafetyDataUdt ? blockInfoAccessor.GetOpcUaProvider().NonSafetyDataUdt.Name : "";
      }

      public override int GetHashCode()
      {
        // Combines the same three parts that Equals compares, each multiplied by its own factor
        // before the XOR, so equal keys always give equal hashes.
        return m_SafetyDataUdtName.GetHashCode() * 19541 ^ m_NonSafetyDataUdtName.GetHashCode() * 19457 ^ m_CodeTemplate.GetHashCode() * 18959;
      }

      public override bool Equals(object obj)
      {
        if (!(obj is OpcUaProviderCoverTransformNeededDeterminer.RelevantOpcUaProviderCoverInformation providerCoverInformation))
          return false;
        // Template equality uses CodeTemplate.Equals, consistent with the template's GetHashCode
        // used above.
        return providerCoverInformation.m_SafetyDataUdtName == m_SafetyDataUdtName && providerCoverInformation.m_NonSafetyDataUdtName == m_NonSafetyDataUdtName && providerCoverInformation.m_CodeTemplate.Equals(m_CodeTemplate);
      }
    }
  }
}
