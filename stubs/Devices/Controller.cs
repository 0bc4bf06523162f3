// Stands in for a device: a controller (PLC) on the network, as the online side of the PLC languages (parts 027, 030)
// reaches it through the framework's connection service. It stands at one address, which a setting gives: the
// environment variable START_CONTROLLER_ADDRESS, else this machine's name (the start calls no other machine). It
// answers there and nowhere else (download and upload are not called yet). Its device description (MDD) is the plain
// data file beside it, Controller.mdd (an S7-1500 CPU, named at the file's top).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs.Devices
{
    public sealed class Controller
    {
        /// <summary>The setting that says at which address the stand-in controller stands.</summary>
        public const string AddressSetting = "START_CONTROLLER_ADDRESS";

        static readonly Controller s_Controller = new Controller();

        static readonly Lazy<IReadOnlyDictionary<string, string>> s_Description = new Lazy<IReadOnlyDictionary<string, string>>(ReadDescription);

        /// <summary>The address the controller stands at, as the setting gives it.</summary>
        public static string Address => Environment.GetEnvironmentVariable(AddressSetting) is string address && address.Length > 0 ? address : Environment.MachineName;

        /// <summary>The controller standing at the address; null where none answers there.</summary>
        public static Controller At(string address) => string.Equals(address, Address, StringComparison.OrdinalIgnoreCase) ? s_Controller : null;

        /// <summary>The controller's device description: its properties by name, their values as the data file gives them.</summary>
        public static IReadOnlyDictionary<string, string> Description => s_Description.Value;

        /// <summary>The NAME=VALUE lines of the data file (carried in this assembly); lines starting with # are comments.</summary>
        static IReadOnlyDictionary<string, string> ReadDescription()
        {
            using (Stream stream = typeof(Controller).Assembly.GetManifestResourceStream("Stubs.Devices.Controller.mdd"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line.Length > 0 && !line.StartsWith("#", StringComparison.Ordinal))
                    .Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(field => field[0], field => field[1], StringComparer.Ordinal);
            }
        }
    }
}
