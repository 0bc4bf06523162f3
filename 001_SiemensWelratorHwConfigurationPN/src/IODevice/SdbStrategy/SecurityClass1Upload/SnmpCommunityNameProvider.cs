/*
 * Reads an SNMP community name that is stored as an expando attribute of a head module; the caller
 * chooses the attribute id.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload
{
  internal class SnmpCommunityNameProvider : ISnmpCommunityNameProvider
  {
    public string GetSnmpCommunityNameFromBackPack(ICoreObject headModuleObject, string snmpCommunityNameBackPackId)
    {
      if (headModuleObject == null)
      {
        throw new ArgumentNullException("headModuleObject");
      }

      string attributeValue = string.Empty;

      // The value starts as string.Empty and the access code is ignored, so whatever the read
      // leaves in attributeValue is returned.
      CoreAttributeAccess.GetAttribute(headModuleObject, snmpCommunityNameBackPackId, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out attributeValue, string.Empty, false);

      return attributeValue;
    }
  }
}
