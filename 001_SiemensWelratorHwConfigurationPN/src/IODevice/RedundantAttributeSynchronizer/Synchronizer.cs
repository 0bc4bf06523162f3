/*
 * Copies one attribute value from a source config object to related objects and reports whether
 * every write succeeded. Sync reads the source value once, asks the factory for the strategy tied
 * to the attribute name, and pushes the value to each target that strategy returns.
 * SyncSecondHStationConnector does the same for one explicit destination, after checking that both
 * sides belong to redundant controller connectors. A target is written only when its stored value
 * differs, and each value read that implements IDisposable is disposed once it is no longer
 * needed.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
    internal class Synchronizer : IRedundantAttributeSynchronizer
    {
        private readonly ITargetLocatorFactory m_Factory;

        public Synchronizer(ITargetLocatorFactory targetProviderFactory)
        {
            m_Factory = targetProviderFactory ?? throw new ArgumentNullException("targetProviderFactory");
        }

        public bool Sync(IConfigObject source, string attributeName)
        {
            // Invalid input is reported as false rather than thrown, unlike in the constructor.
            if (source == null || string.IsNullOrEmpty(attributeName))
            {
                return false;
            }
            AttributeAccessCode readAttributeStatus = new AttributeAccessCode();
            object sourceAttributeValue = source.AttributeAccess.GetGenericAttribute(attributeName, readAttributeStatus);
            if (readAttributeStatus.IsOkay)
            {
                ITargetLocatorStrategy uploadTargetStrategy = m_Factory.GetTargetLocator(attributeName);
                bool isOkay = true;
                // Every target receives the same source instance, which is why that value is
                // disposed only after the loop has finished.
                foreach (IConfigObject target in uploadTargetStrategy.GetTargets(source))
                {
                    // The non-short-circuit &= calls SetAttributeValue for every target even after
                    // one has failed. With three targets where the second write fails, the third
                    // is still written and the result is false. An empty target list gives true.
                    isOkay &= SetAttributeValue(attributeName, target, sourceAttributeValue);
                }
                (sourceAttributeValue as IDisposable)?.Dispose();
                return isOkay;
            }
            return false;
        }

        public bool SyncSecondHStationConnector(IConfigObject destination, string attributeName, IConfigObject source)
        {
            if (destination == null || string.IsNullOrEmpty(attributeName) || source == null)
            {
                return false;
            }
            // The source and destination IO device connectors are each mapped to their IO
            // controller connector. Unless HSystemBasics reports both as redundant, nothing is
            // read or written.
            if (!(HSystemBasics.IsDeviceRedundant(NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(source.ConfigObject.CoreObject).GetConfigObject()) && HSystemBasics.IsDeviceRedundant(NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(destination.ConfigObject.CoreObject).GetConfigObject())))
            {
                return false;
            }
            AttributeAccessCode readAttributeStatus = new AttributeAccessCode();
            object sourceAttributeValue = source.AttributeAccess.GetGenericAttribute(attributeName, readAttributeStatus);
            bool isOkay = true;
            // The finally disposes the source value on every path after it has been read,
            // including the early return when that read failed.
            try
            {
                if (!readAttributeStatus.IsOkay)
                {
                    return false;
                }
                object destinationAttributeValue = destination.AttributeAccess.GetGenericAttribute(attributeName, readAttributeStatus.GetNew());
                IDisposable disposableDestinationAttributeValue = destinationAttributeValue as IDisposable;
                // object.Equals treats two nulls as equal and otherwise defers to the value's own
                // Equals, so an unchanged value causes no write.
                if (!object.Equals(destinationAttributeValue, sourceAttributeValue))
                {
                    // The old destination value is disposed before the write here and in the else
                    // branch, so it is released once on either path.
                    disposableDestinationAttributeValue?.Dispose();
                    readAttributeStatus = destination.AttributeAccess.SetGenericAttribute(attributeName, sourceAttributeValue);
                    if (!readAttributeStatus.IsOkay)
                    {
                        isOkay = false;
                    }
                }
                else
                {
                    disposableDestinationAttributeValue?.Dispose();
                }
            }
            finally
            {
                (sourceAttributeValue as IDisposable)?.Dispose();
            }
            return isOkay;
        }

        /// <summary>
        /// Writes newValue only if it differs from the target's current value. The read's status is
        /// not consulted, and only a failed write makes the result false. newValue is not disposed
        /// here because the caller reuses it for the other targets.
        /// </summary>
        private bool SetAttributeValue(string attributeName, IConfigObject target, object newValue)
        {
            bool isOkay = true;
            AttributeAccessCode getAttributeStatus = new AttributeAccessCode();
            object oldValue = target.AttributeAccess.GetGenericAttribute(attributeName, getAttributeStatus.GetNew());
            if (!object.Equals(oldValue, newValue))
            {
                getAttributeStatus = target.AttributeAccess.SetGenericAttribute(attributeName, newValue);
                if (!getAttributeStatus.IsOkay)
                {
                    isOkay = false;
                }
            }
            (oldValue as IDisposable)?.Dispose();
            return isOkay;
        }
    }
}
