/*
 * Acts as a DLC implementing VelvoTroContentFingerprintReaderFactory, and hands out
 * PlcContentFingerprintReader instances.
 */
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Serialization
{
    /// <summary>
    /// Provides a plc content fingerprint reader.
    /// </summary>
	[DebuggerNonUserCode]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal class FingerprintReaderFactoryDlc : AbstractDlc, VelvoTroContentFingerprintReaderFactory
	{
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through the factory
        /// interface. Each call creates a new reader.
        /// </summary>
        VelvoTroContentFingerprintReader VelvoTroContentFingerprintReaderFactory.GetInstance()
        {
            return new PlcContentFingerprintReader();
        }
    }
}
