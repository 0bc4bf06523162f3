/*
 * Wraps a variable table device in a new VatDeviceAccess on each call, rejecting a null device
 * with ArgumentNullException so the returned access always holds a device.
 */
using System;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection
{
    internal class VatDeviceAccessFactory : IVatDeviceAccessFactory
    {
        /// <inheritdoc />
        public IVatDeviceAccess CreateVatDeviceAccessFor(IVatDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            return new VatDeviceAccess(device);
        }
    }
}
