/*
 * Parses a raw SDB byte array in the constructor into three read-only results: the IP address
 * list, an AR UUID and a GeoAddress of station, IO-system and position numbers. Most offsets are
 * relative: a pointer stored in the header is added to the main directory offset 110 to find the
 * IO device data or the AR table. Reads go through GetUShort, a big-endian two-byte read, and
 * fixed positions inside those sections. Out-of-range pointers raise index exceptions from the
 * array access or Array.Copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
   internal class Sdb2003Wrapper
   {
      private static readonly int s_MainDirectoryPointer = 110;
      private static readonly int s_StationsNumberPosition = 114;
      private static readonly int s_IoSystemNumberPosition = 116;
      private static readonly int s_IoDevDataPointerPosition = 120;
      private static readonly int s_ArDataPointerPosition = 122;
      private static readonly int s_AddressInformationPositionInIoDeviceData_V1_0 = 76;
      private static readonly int s_PositionOfNumberOfEntriesInIoDeviceData = 82;
      private static readonly int s_PositionOfRelevantAddressFlagsInIoDeviceData = 75;
      private static readonly int s_AddressFlagsValueToIgnoreIpAddress = 5;
      private static readonly int s_AddressInformationPositionInIoDeviceData_V1_1 = 84;
      private static readonly int s_AddressInformationBlockLength = 262;

      public List<byte[]> IpAddresses { get; private set; }
      public CoreBlob ARUuid { get; private set; }
      public GeoAddress GeoAddress { get; private set; }

      public Sdb2003Wrapper(byte[] sdbData)
      {
         if (sdbData == null)
         {
            // Only null is rejected here; a too-short array fails later with an index exception.
            throw new ArgumentException("sdbData is null!");
         }
         IpAddresses = GetIpAddresses(sdbData);
         ARUuid = GetModuleIdentNumber(sdbData);
         GeoAddress = new GeoAddress()
                         {
                            StationNumber = GetStationsNumber( sdbData),
                            IoSystemNumber = GetIoSystemNumber( sdbData),
                            PositionNumber = GetPositionNumber( sdbData)
                         };
      }

      private static ushort GetStationsNumber(byte[] sdbData)
      {
         return GetUShort(sdbData, (ushort)s_StationsNumberPosition);
      }

      private static ushort GetIoSystemNumber(byte[] sdbData)
      {
         return BitConverter.ToUInt16(new[] { sdbData[s_IoSystemNumberPosition], sdbData[s_IoSystemNumberPosition + 1] }, 0);
      }

      /// <summary>
      /// The header word at 122 is relative to offset 110. For example, a stored 20 gives an AR
      /// table at 130.
      /// </summary>
      private static ushort GetArTabellePtr(byte[] sdbData)
      {
         return (ushort)(GetUShort(sdbData, (ushort)s_ArDataPointerPosition) + s_MainDirectoryPointer);
      }

      private List<byte[]> GetIpAddresses(byte[] sdbData)
      {
         // The IO device data pointer is relative to offset 110 in the same way as the AR table
         // pointer.
         ushort ioDevDatenPtr = (ushort)(GetUShort(sdbData, (ushort)s_IoDevDataPointerPosition) + s_MainDirectoryPointer);

         List<byte[]> ipAddresses = new List<byte[]>();
         byte[] ipAddress = new byte[4];

         // We don't need the IP address in the case none is assigned.
         // This SDB-entry is used for "disable IP Assignemt service".
         if ((sdbData[(int)(ioDevDatenPtr + s_PositionOfRelevantAddressFlagsInIoDeviceData)] & s_AddressFlagsValueToIgnoreIpAddress) == s_AddressFlagsValueToIgnoreIpAddress)
         {
            return ipAddresses;
         }

         if (IsIoDeviceDatenVersion1_1(sdbData, ioDevDatenPtr))
         {
            // V1.1
            ushort entriesNo = GetUShort(sdbData, (ushort)(ioDevDatenPtr + s_PositionOfNumberOfEntriesInIoDeviceData));

            // Each entry is a 262-byte block whose first 4 bytes are copied. For example, with the
            // section at 200 the second entry (i = 1) starts at 200 + 84 + 262 = 546.
            for (int i = 0; i < entriesNo; i++)
            {
               int startPos = ioDevDatenPtr + s_AddressInformationPositionInIoDeviceData_V1_1 + (i * s_AddressInformationBlockLength);
               Array.Copy(sdbData, startPos, ipAddress, 0, 4);
               // ToArray copies the shared 4-byte buffer, so later iterations do not overwrite
               // addresses already added.
               ipAddresses.Add(ipAddress.ToArray());
            }
         }
         else
         {
            // V1.0
            Array.Copy(sdbData, ioDevDatenPtr + s_AddressInformationPositionInIoDeviceData_V1_0, ipAddress, 0, 4);
            // Only one address is read here, so the buffer can be added without copying.
            ipAddresses.Add(ipAddress);
         }

         return ipAddresses;
      }

      /// <summary>
      /// Reads the high byte first: bytes 0x01 0x02 give 258 regardless of host byte order.
      /// </summary>
      private static ushort GetUShort(byte[] sdbData, ushort ptr)
      {
         var data = new[] { sdbData[ptr], sdbData[ptr + 1] };
         if (BitConverter.IsLittleEndian)
         {
            Array.Reverse(data);
         }
         return BitConverter.ToUInt16(data, 0);
      }

      private static bool IsIoDeviceDatenVersion1_1(byte[] data, ushort ioDevDatenPtr)
      {
         // 257 is the big-endian word made of the bytes 0x01 0x01.
         return GetUShort(data, (ushort)(ioDevDatenPtr + 2)) == 257;
      }

      private static CoreBlob GetModuleIdentNumber(byte[] sdbData)
      {
         ushort arTabellePtr = GetArTabellePtr(sdbData);
         // The word at AR table + 12 is an offset relative to the AR table start. The first word
         // of the block it points to is the block's length, and the copy includes that length
         // word.
         ushort positionAufrufKommunikationsdaten = (ushort)(arTabellePtr + 12);
         ushort posAufrufKommunikationsdaten = GetUShort(sdbData, positionAufrufKommunikationsdaten);
         ushort commLength = GetUShort(sdbData, (ushort)(arTabellePtr + posAufrufKommunikationsdaten));
         return GetARUuid(GetDataBlock(sdbData, (ushort)(arTabellePtr + posAufrufKommunikationsdaten), commLength));
         
      }

      private static ushort GetPositionNumber(byte[] sdbData)
      {
         ushort arTabellePtr = GetArTabellePtr(sdbData);
         ushort positionAufrufKommunikationsdaten = (ushort)(arTabellePtr + 14);
         // Same lookup as GetModuleIdentNumber but through the word at AR table + 14; the position
         // number is the big-endian word at byte 20 of that block.
         ushort posAufrufKommunikationsdaten = GetUShort(sdbData, positionAufrufKommunikationsdaten);
         ushort commLength = GetUShort(sdbData, (ushort)(arTabellePtr + posAufrufKommunikationsdaten));
         byte[] commStructData = GetDataBlock(sdbData, (ushort)(arTabellePtr + posAufrufKommunikationsdaten), commLength);

         return GetUShort(commStructData, 20);
      }

      private static CoreBlob GetARUuid(byte[] commData)
      {
         CommunicationStruct communicationStruct = new CommunicationStruct(commData);
         return new CoreBlob(communicationStruct.ARUuid);
      }

      private static byte[] GetDataBlock(byte[] sdbData, ushort ptr, uint commDataLength)
      {
         byte[] commStructData = new byte[commDataLength];
         // Array.Copy throws when ptr + commDataLength runs past the end of sdbData.
         Array.Copy(sdbData, ptr, commStructData, 0, commDataLength);
         return commStructData;
      }
   }
}
