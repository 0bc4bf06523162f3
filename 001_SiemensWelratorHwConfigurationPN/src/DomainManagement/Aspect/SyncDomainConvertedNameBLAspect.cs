/*
 * Read-only property handler that returns the sync domain's name as encoded by
 * PnNameOfStationConverter.EncodePnNameOfStation. The encoder is called through a private
 * delegate, with no interface name and no IO system name.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Automation = Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   internal class SyncDomainConvertedNameBLAspect : IGetHandlerBLAspect
   {
      #region "Variables"
      private Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase m_SyncDomain;
      #endregion

      #region "Constructors"
      /// <summary>
      /// Initializes a new instance of the <see cref="SyncDomainConvertedNameBLAspect"/> class.
      /// </summary>
      /// <param name="syncDomain">The sync domain.</param>
      public SyncDomainConvertedNameBLAspect(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase syncDomain)
      {
         m_SyncDomain = syncDomain;
      }
      #endregion
	  	  
      #region "IGetHandlerBLAspect Members"
	  
      /// <summary>
      /// The name is read from the domain on each call and the adapter is ignored, so a renamed
      /// domain shows up at the next read.
      /// </summary>
      public object GetHandler(Automation.Basics.DataBinding.IPropertyAdapter adapter)
      {
         return GetHandlerMethod(PnNameOfStationConverter.EncodePnNameOfStation,AttributeUtilities.GetName(m_SyncDomain));
      }
      
      #endregion

      #region "Private Methods"

      /// <summary>
      /// The converter's status is discarded, and only the out string is returned, whatever status
      /// is reported.
      /// </summary>
      private object GetHandlerMethod(EncodePnNameOfStation encodePnNameOfStation, string domainName)
      {
         string cpuNameInDns;

         encodePnNameOfStation(domainName,null,null,out cpuNameInDns);

         return cpuNameInDns;
      }

      #endregion

      #region "Private Delegate"

      /// <summary>
      /// Must match the converter method's signature for the method group conversion. Calls through
      /// it omit the last argument, so its default of false applies.
      /// </summary>
      private delegate PnNameOfStationConverter.DnsNameConvertStatus EncodePnNameOfStation(string cpuOrHeadName, string interfaceName, string ioSystemName, out string output, bool allowLabelStartWithDigit = false);

      #endregion
   }
}
