using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
   /// <summary>
   /// Builds a configuration id by concatenating IP addresses, data blocks and redundancy values,
   /// then running a 64-bit CRC-style hash over the result.
   /// </summary>
   internal class ConfigIdGenerator
   {
      /// <summary>
      /// m_IPAddress1.
      /// </summary>
      private byte[] m_IPAddress1;

      /// <summary>
      /// m_IPAddress2.
      /// </summary>
      private byte[] m_IPAddress2;

      /// <summary>
      /// m_BufferConfigurationDataBlock.
      /// </summary>
      private byte[] m_BufferConfigurationDataBlock;

      /// <summary>
      /// m_BufferIOCRDataBlock.
      /// </summary>
      private byte[] m_BufferIOCRDataBlock;

      /// <summary>
      /// m_BufferIOCRMulticastDataBlock.
      /// </summary>
      private byte[] m_BufferIOCRMulticastDataBlock;

      /// <summary>
      /// m_BufferARRecordTable.
      /// </summary>
      private byte[] m_BufferARRecordTable;

      /// <summary>
      /// m_RedundancyDataHoldTime.
      /// </summary>
      private byte[] m_RedundancyDataHoldTime;

      /// <summary>
      /// m_SRProperties.
      /// </summary>
      private byte[] m_SRProperties;

      /// <summary>
      /// m_Buffer.
      /// </summary>
      private List<byte> m_Buffer;


      public ConfigIdGenerator()
      {
         // Every part starts empty, so a part never set contributes no bytes to the hash.
         m_IPAddress1 = new byte[] { };
         m_IPAddress2 = new byte[] { };
         m_BufferConfigurationDataBlock = new byte[] { };
         m_BufferIOCRDataBlock = new byte[] { };
         m_BufferIOCRMulticastDataBlock = new byte[] { };
         m_BufferARRecordTable = new byte[] { };
         m_RedundancyDataHoldTime = new byte[] { };
         m_SRProperties = new byte[] { };
         m_Buffer = new List<byte>();
      }

      /// <summary>
      /// Sets the configuration data block.
      /// </summary>
      /// <param name="value">The value.</param>
      public void SetConfigurationDataBlock(byte[] value)
      {
         if (value != null)
         {
            // Copies the caller's array, so later changes to it do not alter the id; null keeps
            // the previous value.
            m_BufferConfigurationDataBlock = new byte[value.Length];
            Array.Copy(value, m_BufferConfigurationDataBlock, value.Length);
         }
      }

      /// <summary>
      /// Sets the IOCR data block.
      /// </summary>
      /// <param name="value">The value.</param>
      public void SetIOCRDataBlock(byte[] value)
      {
         if (value != null)
         {
            m_BufferIOCRDataBlock = new byte[value.Length];
            Array.Copy(value, m_BufferIOCRDataBlock, value.Length);
         }
      }

      /// <summary>
      /// Sets the IOCR multicast data block.
      /// </summary>
      /// <param name="value">The value.</param>
      public void SetIOCRMulticastDataBlock(byte[] value)
      {
         if (value != null)
         {
            m_BufferIOCRMulticastDataBlock = new byte[value.Length];
            Array.Copy(value, m_BufferIOCRMulticastDataBlock, value.Length);
         }
      }

      /// <summary>
      /// Sets the AR record table.
      /// </summary>
      /// <param name="value">The value.</param>
      public void SetARRecordTable(byte[] value)
      {
         if (value != null)
         {
            m_BufferARRecordTable = new byte[value.Length];
            Array.Copy(value, m_BufferARRecordTable, value.Length);
         }
      }

      /// <summary>
      /// Sets the SRInfo data with the given SRInfoDataRecordStruct value.
      /// </summary>
      /// <param name="value">The value.</param>
      public void SetSRInfoDataRecord(SRInfoDataRecordStructForSdb2003 value)
      {
         if (value != null)
         {
            m_RedundancyDataHoldTime = BitConverter.GetBytes((UInt16)value.RedundancyDataHoldTime);
            m_SRProperties = BitConverter.GetBytes((UInt32)value.SRProperties);

            // Both values are stored big-endian so the hashed bytes do not depend on host byte
            // order.
            if (BitConverter.IsLittleEndian)
            {
               Array.Reverse(m_RedundancyDataHoldTime);
               Array.Reverse(m_SRProperties);
            }
         }
      }

      /// <summary>
      /// Set the IP address(es).
      /// </summary>
      /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
      public void SetIpAddresses(IConfigBase deviceInterfaceSubmodule)
      {
         if (deviceInterfaceSubmodule == null)
         {
            throw new ArgumentNullException("deviceInterfaceSubmodule");
         }

         IConfigBase container = deviceInterfaceSubmodule.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);
         if (container == null)
         {
            return;
         }

         // With a leading partner, that partner's address goes first and this submodule's second;
         // with only a plain partner, this submodule comes first. The order decides which bytes
         // lead the hash.
         IConfigBase primaryIPAddress = container.LinkAccess.GetLinkedObject((int)Model.DeviceItemBaseData.LeadingRedundantPartner);
         if (primaryIPAddress != null)
         {
            SetIpAddress(primaryIPAddress, true);
            SetIpAddress(deviceInterfaceSubmodule, false);
            return;
         }

         IConfigBase secondaryIPAddress = container.LinkAccess.GetLinkedObject((int)Model.DeviceItemBaseData.RedundantPartner);
         if (secondaryIPAddress != null)
         {
            SetIpAddress(deviceInterfaceSubmodule, true);
            SetIpAddress(secondaryIPAddress, false);
            return;
         }

         // Without a partner only the first address is set and the second stays empty.
         SetIpAddress(deviceInterfaceSubmodule, true);
      }

      /// <summary>
      /// Generates the configuration identifier.
      /// </summary>
      /// <returns>The configuration identifier.</returns>
      public byte[] GenerateConfigId()
      {
         // The concatenation order is fixed; reordering it changes every generated id.
         m_Buffer.Clear();
         m_Buffer.AddRange(m_IPAddress1);
         m_Buffer.AddRange(m_IPAddress2);
         m_Buffer.AddRange(m_BufferConfigurationDataBlock);
         m_Buffer.AddRange(m_BufferIOCRDataBlock);
         m_Buffer.AddRange(m_BufferIOCRMulticastDataBlock);
         m_Buffer.AddRange(m_BufferARRecordTable);
         m_Buffer.AddRange(m_RedundancyDataHoldTime);
         m_Buffer.AddRange(m_SRProperties);

         // m_Buffer is cleared at the start of each call, so only the current parts are hashed.
         return ComputeHash2(m_Buffer.ToArray());
      }

      /// <summary>
      /// Sets the IP address.
      /// </summary>
      /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
      /// <param name="isPrimaryIpAddress">True if it is primary, false if it is backup</param>
      private void SetIpAddress(IConfigBase deviceInterfaceSubmodule, bool isPrimaryIpAddress)
      {
         IConfigBase node = NavigationUtilities.GetNode(deviceInterfaceSubmodule, 3);
         if (node != null)
         {
            Int64 ipAddress = node.AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress", new AttributeAccessCode(), 0);
            if (isPrimaryIpAddress)
            {
               this.m_IPAddress1 = BitConverter.GetBytes((UInt32)ipAddress);
               // Reversal is unconditional, giving big-endian bytes only on little-endian hosts,
               // e.g. 0xC0A80001 becomes C0 A8 00 01.
               Array.Reverse(this.m_IPAddress1);
            }
            else
            {
               this.m_IPAddress2 = BitConverter.GetBytes((UInt32)ipAddress);
               Array.Reverse(this.m_IPAddress2);
            }
         }
      }

      /// <summary>
      /// HASH Method described here:  https://de.wikipedia.org/wiki/Cyclic_redundancy_check#Beispiel_in_C.
      /// </summary>
      /// <param name="buffer">The buffer.</param>
      /// <returns>The hash method.</returns>
      private byte[] ComputeHash2(byte[] buffer)
      {
         ulong result = 0x00000001; //Set initial result = 1
         // Loop through the complete Buffer
         for (int y = 0; y < (buffer.Length + 8); y++)
         {
            byte zeichen = (byte)0;
            if (y < buffer.Length)
            {
               zeichen = buffer[y];
            }

            for (int z = 7; z >= 0; z--)
            {
               ulong BitM = 0;
               if (zeichen != 0)
               {
                  BitM = (ulong)(zeichen >> z & 1);
               }

               // When the top bit is set before the shift, the shifted-in value is XORed with the
               // polynomial.
               if ((result & 0x8000000000000000) != 0)
               {
                  result = result << 1;
                  result |= BitM;
                  result = result ^ 0x42F0E1EBA9EA3693;
               }
               else
               {
                  result = result << 1;
                  result |= BitM;
               }
            }
         }
         
         //Resultate nie '0'
         if (result == 0)
         {
            // Zero is reserved, so a zero result is mapped to 1.
            result = 1;
         }

         // Bytes are returned in host order, little-endian on common hardware.
         return BitConverter.GetBytes(result);
      }
   }
}
