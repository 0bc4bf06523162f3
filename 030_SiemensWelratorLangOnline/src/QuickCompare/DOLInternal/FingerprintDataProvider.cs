using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Online.QuickCompare.DACPrivate;
using OMSPlus = Siemens.Automation.OMSPlus.Managed;
using FingerprintDataItem = Siemens.Welrator.Lang.Online.QuickCompare.DOL.FingerprintDataItem;
using IFingerprintDataItem = Siemens.Automation.DomainServices.Online.FingerprintData.IFingerprintDataItem;
using DomainServices = Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.QuickCompare.DOLInternal
{
    /// <summary>
    /// Represents the object used for acquisition of the fingerprint data from an CPU.
    /// </summary>
    internal static class FingerprintDataProvider
    {
        /// <summary>
        /// Collects the fingerprint data items by data access component from the CPU.
        /// </summary>
        public static IList<IFingerprintDataItem> GetFingerprintDataItems(IOmsHandler omsHandler)
        {
            // The list keeps a fixed order, DownloadId and then the two counters. It holds only
            // the items the device returned, so it may be empty.
            List<IFingerprintDataItem> dataItemList = new List<IFingerprintDataItem>();

            object oValue;
            OMSPlus.Error omsError = omsHandler.GetValue(OmsAttributes.DownloadGuid, out oValue);
            if (omsError.Succeeded)
            {
                // The raw download id bytes are stored as Base64 text.
                FingerprintDataItem dataItem = new FingerprintDataItem("DownloadId", Convert.ToBase64String((byte[])oValue));
                dataItemList.Add(dataItem);
            }
            else
            {
                // We support backward compatibility. DownloadId might not be present on all devices.
                ThrowExceptionIfNecessary(omsError, "Could not retrieve DownloadId fingerprint data item for Standard PLC Program.");
            }

            omsError = omsHandler.GetValue(OmsAttributes.ChangeCounterPersistent, out oValue);
            if (omsError.Succeeded)
            {
                // The unboxing cast needs an exact UInt64 in oValue. The counter is stored as
                // decimal text.
                FingerprintDataItem dataItem = new FingerprintDataItem("ChangeCounterPersistent", ((UInt64)oValue).ToString());
                dataItemList.Add(dataItem);
            }
            else
            {
                ThrowExceptionIfNecessary(omsError, "Could not retrieve ChangeCounterPersistent fingerprint data item for Standard PLC Program.");
            }

            omsError = omsHandler.GetValue(OmsAttributes.ChangeCounterRetain, out oValue);
            if (omsError.Succeeded)
            {
                FingerprintDataItem dataItem = new FingerprintDataItem("ChangeCounterRetain", ((UInt64)oValue).ToString());
                dataItemList.Add(dataItem);
            }
            else
            {
                // We support backward compatibility. DownloadId or ChangeCounter* might not be present on all devices.
                ThrowExceptionIfNecessary(omsError, "Could not retrieve ChangeCounterRetain fingerprint data item for Standard PLC Program.");
            }

            return dataItemList;
        }

        private static void ThrowExceptionIfNecessary(OMSPlus.Error omsError, string exceptionMessage)
        {
            if (!omsError.Succeeded)
            {
                // Attributes the device does not support are skipped rather than reported.
                if (omsError.GenericCode == OMSPlus.GenericErrorCode.NotSupported)
                {
                    return;
                }
                else if (omsError.GenericCode == OMSPlus.GenericErrorCode.AttributeNotFound ||
                         omsError.GenericCode == OMSPlus.GenericErrorCode.VariableNotFound ||
                         omsError.GenericCode == OMSPlus.GenericErrorCode.InvalidAccessToVariable)
                {
                    // We support backward compatibility. DownloadId or ChangeCounter* might not be present on all devices.
                    return;
                }
                else
                {
                    // Any other failure aborts the whole read and drops items already collected.
                    // The exception carries the device error code.
                    throw new DomainServices.OnlineException(omsError.CodeNumber, 0, exceptionMessage);
                }
            }
        }
    }
}
