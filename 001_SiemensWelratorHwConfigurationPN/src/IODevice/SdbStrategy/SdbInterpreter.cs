using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Reads a PN SDB of an IO device (upload) and hands its blocks to the device's
    /// <see cref="IPnDeviceSdbUploadStrategy"/>. The layout read is the one SdbGenerator writes:
    /// a 64-byte main content directory, whose ARTablePointer (2003 layout) leads to the AR table;
    /// the AR table's pointers are relative to the AR table's start.
    /// </summary>
    internal class SdbInterpreter
    {
        /// <summary>Length of the main content directory.</summary>
        private const int MainContentLength = 64;

        /// <summary>Length of the AR block header in front of the AR table data.</summary>
        private const int ArBlockHeaderLength = 8;

        /// <summary>Offsets of the pointers in the AR table data (after the header), see ARTableDataStruct.</summary>
        private const int PointerCommunicationOffset = 4;
        private const int PointerConfigurationOffset = 6;
        private const int PointerIOCRDataOffset = 8;

        private readonly IConfigBase configObject;
        private readonly IPnDeviceSdbUploadStrategy strategy;
        private readonly byte[] sdb;

        public SdbInterpreter(IConfigBase configObject, IPnDeviceSdbUploadStrategy strategy)
            : this(configObject, strategy, null)
        {
        }

        public SdbInterpreter(IConfigBase configObject, IPnDeviceSdbUploadStrategy strategy, byte[] sdb)
        {
            this.configObject = configObject;
            this.strategy = strategy;
            this.sdb = sdb;
        }

        /// <summary>The device interface the SDB belongs to.</summary>
        public IConfigBase ConfigObject
        {
            get { return this.configObject; }
        }

        /// <summary>
        /// Interprets the SDB given in the constructor in the 2003 layout: communication data and
        /// configuration data of the AR table go to the upload strategy. Without strategy, SDB or
        /// AR table (an I-device SDB has ARTablePointer 0) nothing is done.
        /// </summary>
        public void InterpretSdb2003()
        {
            if (this.strategy == null || this.sdb == null || this.sdb.Length < MainContentLength)
            {
                return;
            }

            byte[] mainContentData = new byte[MainContentLength];
            Array.Copy(this.sdb, 0, mainContentData, 0, MainContentLength);
            MainContentStructSdb2003 mainContent = new MainContentStructSdb2003(mainContentData);

            int arTableStart = mainContent.ARTablePointer;
            if (arTableStart <= 0 || arTableStart + ArBlockHeaderLength + PointerIOCRDataOffset + 2 > this.sdb.Length)
            {
                return;
            }

            int arTableEnd = GetArTableEnd(mainContent, arTableStart);
            int pointersStart = arTableStart + ArBlockHeaderLength;
            int pointerCommunication = BufferManager.Read16(this.sdb, pointersStart + PointerCommunicationOffset);
            int pointerConfiguration = BufferManager.Read16(this.sdb, pointersStart + PointerConfigurationOffset);
            int pointerIOCRData = BufferManager.Read16(this.sdb, pointersStart + PointerIOCRDataOffset);

            byte[] communication = Slice(arTableStart, pointerCommunication, pointerConfiguration, arTableEnd);
            if (communication != null)
            {
                this.strategy.InterpretCommunicationData(communication);
            }

            byte[] configuration = Slice(arTableStart, pointerConfiguration, pointerIOCRData, arTableEnd);
            if (configuration != null)
            {
                this.strategy.InterpretConfigurationData(configuration);
            }
        }

        /// <summary>
        /// Interprets an SDB in the 2008 layout. That layout carries only the main content directory
        /// and the IR data block; the upload strategy has no target for IR data, so only the
        /// directory is checked and nothing is written back.
        /// </summary>
        /// <param name="sdb2008">The SDB.</param>
        /// <returns>true if the SDB has a valid main content directory.</returns>
        public bool InterpretSdb2008(byte[] sdb2008)
        {
            if (sdb2008 == null || sdb2008.Length < MainContentLength)
            {
                return false;
            }
            return BufferManager.Read16(sdb2008, 0) == MainContentLength;
        }

        /// <summary>
        /// End of the AR table in the SDB: the start of the station name alias table when the main
        /// content directory names one, else the end of the SDB. (The AR table's own length field
        /// holds the length of its pointer table only, not of the whole table.)
        /// </summary>
        private int GetArTableEnd(MainContentStructSdb2003 mainContent, int arTableStart)
        {
            int next = mainContent.StationNameAliasTablePointer;
            if (next > arTableStart && next <= this.sdb.Length)
            {
                return next;
            }
            return this.sdb.Length;
        }

        /// <summary>
        /// Bytes of one block of the AR table: from its pointer up to the next pointer (or the end of
        /// the AR table when the next pointer is 0). Null when the pointer is 0 or out of range.
        /// </summary>
        private byte[] Slice(int arTableStart, int pointer, int nextPointer, int arTableEnd)
        {
            if (pointer <= 0)
            {
                return null;
            }
            int start = arTableStart + pointer;
            int end = nextPointer > pointer ? arTableStart + nextPointer : arTableEnd;
            if (end > arTableEnd)
            {
                end = arTableEnd;
            }
            if (start >= end || end > this.sdb.Length)
            {
                return null;
            }
            byte[] block = new byte[end - start];
            Array.Copy(this.sdb, start, block, 0, block.Length);
            return block;
        }
    }
}
