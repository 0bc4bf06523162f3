using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Builds the PN SDB in its 2008 layout: the 64-byte main content directory
    /// (<see cref="MainContentStructSdb2008"/>), followed by the IR data block when there is one.
    /// Used by the IO device (SdbGenerator) and the DX device (PnDxSdbGenerator).
    /// </summary>
    internal class Sdb2008Generator
    {
        /// <summary>Length of the main content directory; the first block starts right after it.</summary>
        private const int MainContentLength = 64;

        /// <summary>Version written into the main content directory, as in the 2003 layout.</summary>
        private const int MainContentVersion = 0x0100;

        /// <summary>
        /// Generates the SDB.
        /// </summary>
        /// <param name="deviceItf">Interface submodule of the device (not read yet; kept for the callers' signature).</param>
        /// <param name="strategy">SDB strategy of the device; station and IO system number are taken from it
        /// when it is an <see cref="IPnDeviceSdbStrategy"/> (IO device) or an <see cref="IAcfPnDxSdbStrategyDevice"/> (IO system number of a DX device).</param>
        /// <param name="irData">IR data block; null or empty gives an SDB without IR data (IRDataPointer 0).</param>
        /// <returns>The SDB as byte array.</returns>
        public byte[] GenerateSdb2008(IConfigBase deviceItf, IPnDeviceSdbStrategyBase strategy, byte[] irData = null)
        {
            MainContentStructSdb2008 mainContent = new MainContentStructSdb2008();
            mainContent.BlockLength = MainContentLength;
            mainContent.Version = MainContentVersion;

            IPnDeviceSdbStrategy deviceStrategy = strategy as IPnDeviceSdbStrategy;
            if (deviceStrategy != null)
            {
                mainContent.StationNr = deviceStrategy.GetStationNr();
                mainContent.IOSystemNr = deviceStrategy.GetIOSystemNr();
            }
            else
            {
                IAcfPnDxSdbStrategyDevice dxStrategy = strategy as IAcfPnDxSdbStrategyDevice;
                if (dxStrategy != null)
                {
                    mainContent.IOSystemNr = dxStrategy.GetIOSystemNr();
                }
            }

            bool hasIrData = irData != null && irData.Length > 0;
            if (hasIrData)
            {
                mainContent.NumberOfPointers = 1;
                mainContent.IRDataPointer = MainContentLength;
            }
            else
            {
                mainContent.NumberOfPointers = 0;
                mainContent.IRDataPointer = 0;
            }

            List<byte> sdb = new List<byte>(mainContent.ToByteArray);
            if (hasIrData)
            {
                sdb.AddRange(irData);
            }
            return sdb.ToArray();
        }
    }
}
