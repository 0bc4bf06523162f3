/*
 * Checks whether the number of active interfaces in an MRP ring exceeds the limit of 50 for an
 * interface that has an MRP role, and supplies the values for a message about it.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  internal class MrpDomainCountOfParticipants : IMrpDomainCountOfParticipants
  {
    private const int  cMaximumNumberOfDevicesInRing = 50;
    private const uint cMrpRoleNone = 0u;


    public MrpDomainCountOfParticipants(int activeInterfaceCount, PnMrpRole roleOfInterface)
    {
      m_ActiveInterfaceCount = activeInterfaceCount;
      m_MrpRoleOfInterface = roleOfInterface;
    }


    public bool IsMaxPermittedDevicesExceeded
    {
      // Both conditions must hold. With 51 active interfaces and a role value other than 0 the
      // limit counts as exceeded; with exactly 50, or with role 0 (none), it does not.
      get { return m_ActiveInterfaceCount > cMaximumNumberOfDevicesInRing && 
                  (uint)m_MrpRoleOfInterface != cMrpRoleNone; }
    }


    public string[] GetParameterString(string domainName)
    {
      // The values are the domain name, the limit and the excess. For example, 53 active
      // interfaces give "50" and "3"; a count under 50 would give a negative excess.
      return new[] { domainName,
                    cMaximumNumberOfDevicesInRing.ToString(),
                    (m_ActiveInterfaceCount - cMaximumNumberOfDevicesInRing).ToString() };
    }


    private int               m_ActiveInterfaceCount;
    private PnMrpRole         m_MrpRoleOfInterface;
  }
}
