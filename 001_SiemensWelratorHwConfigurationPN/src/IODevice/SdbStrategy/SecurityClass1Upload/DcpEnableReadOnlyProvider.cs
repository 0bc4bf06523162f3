/*
 * Decides whether DCP read-only mode applies to a head module. The result is true if either the
 * head module's DcpEnableBackPackValue attribute or the flag in the communication data is set.
 * Both arguments are required, and a null argument throws.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload
{
  internal class DcpEnableReadOnlyProvider : IDcpEnableReadOnlyProvider
  {
    public bool GetDcpEnableReadOnlyValue(ICoreObject headModuleObject, CommunicationStruct commData)
    {
      if (headModuleObject == null)
      {
        throw new ArgumentNullException("headModuleObject");
      }
      if (commData == null)
      {
        throw new ArgumentNullException("commData");
      }
      // This is a short-circuit OR: when the attribute is true, commData.DCPEnableReadOnly is not
      // read.
      return GetDcpEnableReadOnlyBackPackValue(headModuleObject) || commData.DCPEnableReadOnly;
    }

    private bool GetDcpEnableReadOnlyBackPackValue(ICoreObject headModuleObject)
    {
        bool dcpValue;
        // The access code returned by GetAttribute is discarded, and whatever the call leaves in
        // dcpValue is returned.
        CoreAttributeAccess.GetAttribute(headModuleObject, "DcpEnableBackPackValue", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out dcpValue, false, false);
        return dcpValue;
    }
  }
}
