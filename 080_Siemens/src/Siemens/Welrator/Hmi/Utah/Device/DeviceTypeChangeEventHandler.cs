/*
 * Handler for events that report a device's type change, along with its old screen size.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	public delegate void DeviceTypeChangeEventHandler(object sender, DeviceTypeChangeEventArgs e);
}
