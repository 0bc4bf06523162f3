// Stands in for a device: a controller (PLC) on the network, as the online side of the PLC languages (parts 027, 030)
// reaches it through the framework's connection service. It stands at one address, which a setting gives: the
// environment variable START_CONTROLLER_ADDRESS, else this machine's name (the start calls no other machine). It
// answers there and nowhere else (download and upload are not called yet).
using System;

namespace Stubs.Devices
{
    public sealed class Controller
    {
        /// <summary>The setting that says at which address the stand-in controller stands.</summary>
        public const string AddressSetting = "START_CONTROLLER_ADDRESS";

        static readonly Controller s_Controller = new Controller();

        /// <summary>The address the controller stands at, as the setting gives it.</summary>
        public static string Address => Environment.GetEnvironmentVariable(AddressSetting) is string address && address.Length > 0 ? address : Environment.MachineName;

        /// <summary>The controller standing at the address; null where none answers there.</summary>
        public static Controller At(string address) => string.Equals(address, Address, StringComparison.OrdinalIgnoreCase) ? s_Controller : null;
    }
}
