/*
 * Get/set property handler for a sync domain's send clock. It converts between the factor kept by
 * the domain's AcfSyncDomain and a shown value that is that factor divided by 32. Reading prefers
 * the ACF's selected factor and falls back to the sync master's PnIoSendClockFactor attribute.
 * Writing multiplies by 32 and hands the factor to the ACF.
 */
using System;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   internal class SendClockBLAspect : IGetSetHandlerBLAspect
   {
      #region "Variables"
      private readonly IConfigBase m_SyncDomain;
      private AcfSyncDomain m_AcfSyncDomain;
      /// <summary>
      /// The get factor is 1/32 and the set factor is 32, so each conversion undoes the other:
      /// factor 64 reads as 2.0, and writing 2.0 stores 64.
      /// </summary>
      private const float m_SendClockGetFactor = (float)(1.0 / (32 * 1));
      private const float m_SendClockSetFactor = 32;
      #endregion

      #region "Constructors"
      /// <summary>
      /// Initializes a new instance of the <see cref="SendClockBLAspect"/> class.
      /// </summary>
      /// <param name="syncDomain">The sync domain.</param>
      public SendClockBLAspect(IConfigBase syncDomain)
      {
         m_SyncDomain = syncDomain;
         // Null when the domain has no sync ACF; reads then fall back and writes are skipped.
         m_AcfSyncDomain = m_SyncDomain.AcfManager.GetSingleAcfByInterface(typeof(IAcfSyncDomain)) as AcfSyncDomain;
      }
      #endregion

      #region "IGetHandlerBLAspect Members"

      public object GetHandler(IPropertyAdapter adapter)
      {
         return GetSendClock();
      }
      public void SetHandler(IPropertyAdapter adapter, object value)
      {
         SetSendClock(value);
      }

      public object GetSendClock()
      {
         long val;
         var masterInterfaceSubmodule = m_AcfSyncDomain?.SyncMaster;
         // Zero when there is no ACF or it has no selected factor. A selected factor of 0 or less
         // also leads to the master fallback.
         float sendClock = m_AcfSyncDomain != null && m_AcfSyncDomain.TryGetSelectedSendClockfactor(out val) ? Convert.ToSingle(val, CultureInfo.InvariantCulture) * m_SendClockGetFactor : 0;
         if ((sendClock <= 0) && (masterInterfaceSubmodule != null))
         {
            val = masterInterfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor",
                                                                     new AttributeAccessCode(),
                                                                     0L);
            sendClock = Convert.ToSingle(val, CultureInfo.InvariantCulture) * m_SendClockGetFactor;
         }
         return sendClock;
      }
      public void SetSendClock(object value)
      {
         // Convert.ToInt64 rounds to the nearest integer, so 0.03 becomes 0.96 and then 1. With no
         // ACF, the value is still converted and then discarded.
         var factorValue = Convert.ToInt64(Convert.ToSingle(value, CultureInfo.InvariantCulture) * m_SendClockSetFactor);

         m_AcfSyncDomain?.ChangeSendClockFactor(factorValue);
      }
      #endregion
   }
}
