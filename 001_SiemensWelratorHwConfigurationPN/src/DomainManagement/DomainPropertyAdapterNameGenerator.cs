/*
 * Builds a unique property name for an MRP domain from the prefix "secMrp_", the domain's number
 * and the property name.
 */
using System;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  internal class DomainPropertyAdapterNameGenerator : IPropertyAdapterNameGenerator
  {
    public DomainPropertyAdapterNameGenerator(IConfigBase domain)
    {
      m_Domain = domain;
      // The single ACF implementing IAcfDomain is looked up on the domain's manager; the as cast
      // yields null if it does not implement that interface.
      m_AcfMrpDomain = ((IConfigObject)m_Domain).AcfManager.GetSingleAcfByInterface(typeof(IAcfDomain)) as IAcfDomain;
    }


    public string GetUniqueName(string propertyName)
    {
      // For example, a domain numbered 2 and the property "Name" give "secMrp_2.Name".
      return GetUniqueNameMethod(DomainManagementUtility.GetNumberOfDomain, "secMrp_", propertyName);
    }


    private string GetUniqueNameMethod(Func<IConfigBase, string, int> domainNumberProvider, 
                                      string sectionPrefixMrpDomain, 
                                      string propertyName)
    {
      // The number comes from the provider, given the domain and its DomainName; m_AcfMrpDomain
      // must not be null here.
      int number = domainNumberProvider(m_Domain, m_AcfMrpDomain.DomainName);

      return sectionPrefixMrpDomain + number + "." + propertyName;
    }


    private IConfigBase m_Domain;
    private IAcfDomain m_AcfMrpDomain;
  }
}
