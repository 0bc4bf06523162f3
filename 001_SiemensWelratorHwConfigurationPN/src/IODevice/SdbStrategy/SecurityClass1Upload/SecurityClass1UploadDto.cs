/*
 * Bundles the inputs for a security class 1 upload and exposes the DCP read-only flag and the two
 * SNMP community names as properties. Each getter forwards to an injected provider with the stored
 * head module. Every read therefore queries the attribute store again, and nothing is cached.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload
{
  internal class SecurityClass1UploadDto : ISecurityClass1UploadDto
  {
    private readonly ICoreObject m_HeadModuleObject;
    private readonly CommunicationStruct m_CommData;
    private readonly IDcpEnableReadOnlyProvider m_DcpValueProvider;
    private readonly ISnmpCommunityNameProvider m_CommunityNameValueProvider;

    /// <summary>
    /// Delegates to the DCP provider with both the head module and the communication data.
    /// </summary>
    public bool DcpEnableReadOnlyValue
    {
      get
      {
        return m_DcpValueProvider.GetDcpEnableReadOnlyValue(m_HeadModuleObject, m_CommData);
      }
    }

    /// <summary>
    /// Both community name properties use the same provider and differ only in the attribute id,
    /// which equals the property name.
    /// </summary>
    public string SnmpReadOnlyCommunityNameBackPackValue
    {
      get
      {
        return m_CommunityNameValueProvider.GetSnmpCommunityNameFromBackPack(m_HeadModuleObject, "SnmpReadOnlyCommunityNameBackPackValue");
      }
    }

    public string SnmpReadWriteCommunityNameBackPackValue
    {
      get
      {
        return m_CommunityNameValueProvider.GetSnmpCommunityNameFromBackPack(m_HeadModuleObject, "SnmpReadWriteCommunityNameBackPackValue");
      }
    }

    /// <summary>
    /// Every dependency is required, so the getters never see a null field.
    /// </summary>
    public SecurityClass1UploadDto(ICoreObject headModuleObject, CommunicationStruct commData, IDcpEnableReadOnlyProvider dcpValueProvider, ISnmpCommunityNameProvider communityNameValueProvider)
    {
        m_HeadModuleObject = headModuleObject ?? throw new ArgumentNullException("headModuleObject");
        m_CommData = commData ?? throw new ArgumentNullException("commData");
        m_DcpValueProvider = dcpValueProvider ?? throw new ArgumentNullException("dcpValueProvider");
        m_CommunityNameValueProvider = communityNameValueProvider ?? throw new ArgumentNullException("communityNameValueProvider");
    }
  }
}
