/*
 * Selects a transfer service for a device type from a context. A device type whose generation is
 * known gets the service registered under ITransferService2, and any other type gets the one
 * registered under ITransferService. The generation lookup returns Unknown for every failure, so
 * callers fall back to the base service.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    /// <summary>
    /// Helper class for IHmiDevice interface
    /// </summary>
    public static class TransferServiceExtensions
    {
        /// <summary>
        /// Returns null for a null context, and also when the resolved service does not implement
        /// ITransferService.
        /// </summary>
        public static ITransferService GetTransferService(this IContext context, Type deviceType)
        {
            if (context == null)
            {
                return null;
            }

            if (context.GetGeneration(deviceType) != DeviceGeneration.Unknown)
            {
                return context.GetService(typeof(ITransferService2)) as ITransferService;
            }
            else
            {
                return context.GetService(typeof(ITransferService)) as ITransferService;
            }
        }

        /// <summary>
        /// Get Device Generation
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="deviceType">Device type string</param>
        /// <returns>Device Generation</returns>
        public static DeviceGeneration GetGeneration(this IContext context, Type deviceType)
        {
            try
            {
                var service = context.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService;
                if (service != null)
                {
                    var proxy = service.GetDeviceTypeProxy(deviceType);
                    if (proxy != null)
                    {
                        object value = proxy.GetProperty("Transfer_DeviceGeneration", out PropertyResults result);
                        if (result == PropertyResults.Success)
                        {
                            // The cast runs only on Success; a stored value of another type throws
                            // InvalidCastException, which the catch below turns into Unknown.
                            return (DeviceGeneration)value;
                        }
                    }
                }

                return DeviceGeneration.Unknown;
            }
            catch
            {
                // The catch-all keeps this query from throwing.
                return DeviceGeneration.Unknown;
            }
        }
    }
}
