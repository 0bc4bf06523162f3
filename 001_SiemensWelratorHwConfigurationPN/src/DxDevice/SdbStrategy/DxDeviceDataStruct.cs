/*
 * Holds a fixed 352-byte device record, exposes its fields as big-endian writes at fixed offsets,
 * and returns the buffer itself from ByteArray. The constructor writes 352 into the length field
 * and 256 into the version field, so a new record carries its size before any other field is set.
 * Several flags are single bits inside bytes that wider fields also cover, so where fields share
 * bytes the order of assignments decides the result.
 */
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class DxDeviceDataStruct
  {
    private byte[] m_Data;

    public DxDeviceDataStruct()
    {
      this.m_Data = new byte[352];
      BufferManager.Write16(this.m_Data, 0, 352);
      BufferManager.Write16(this.m_Data, 2, 256);
    }

    public byte[] ByteArray
    {
      get
      {
        return this.m_Data;
      }
    }

    public uint DeviceFunctionStatus
    {
      set
      {
        // Writes bytes 4 to 7, which include byte 7 used by IsActive. Setting DeviceFunctionStatus
        // after IsActive therefore replaces that bit.
        BufferManager.Write32(this.m_Data, 4, value);
      }
    }

    public bool IsActive
    {
      set
      {
        BufferManager.WriteBool(this.m_Data, 7, 0, value);
      }
    }

    public bool ShadowDevice
    {
      set
      {
        // ShadowDevice and iDevice are bits 0 and 1 of byte 8 and can be set independently.
        BufferManager.WriteBool(this.m_Data, 8, 0, value);
      }
    }

    public bool iDevice
    {
      set
      {
        BufferManager.WriteBool(this.m_Data, 8, 1, value);
      }
    }

    public int ToolChangerStationNumber
    {
      set
      {
        BufferManager.Write16(this.m_Data, 10, value);
      }
    }

    public int ToolChangerPortSlotNumber
    {
      set
      {
        BufferManager.Write16(this.m_Data, 12, value);
      }
    }

    public int ToolChangerPortSubSlotNumber
    {
      set
      {
        BufferManager.Write16(this.m_Data, 14, value);
      }
    }

    public int ToolID
    {
      get
      {
        return BufferManager.Read16(this.m_Data, 16);
      }
      set
      {
        BufferManager.Write16(this.m_Data, 16, value);
      }
    }


    public int VendorID
    {
      set
      {
        BufferManager.Write16(this.m_Data, 64, value);
      }
    }

    public int DeviceID
    {
      set
      {
        BufferManager.Write16(this.m_Data, 66, value);
      }
    }

    public int InstanceID
    {
      set
      {
        BufferManager.Write16(this.m_Data, 68, value);
      }
    }

    public uint AddressModeFlags
    {
      set
      {
        // Writes bytes 72 to 75, including bit 4 of byte 75 used by IpSuiteRemanenze, so that flag
        // must be set after this word.
        BufferManager.Write32(this.m_Data, 72, value);
      }
    }

    public bool IpSuiteRemanenze
    {
      set
      {
        BufferManager.WriteBool(this.m_Data, 75, 4, value);
      }
    }

    public byte[] IpAddress
    {
      set
      {
        // Copies the whole array from offset 76 with no length check. An array longer than 4 bytes
        // runs into the station name length at offset 80.
        BufferManager.WriteBuffer(this.m_Data, 76, value);
      }
    }

    public string NameOfStation
    {
      set
      {
        // Encodes the name as ASCII, where characters outside ASCII become '?', and copies it from
        // offset 82 with no padding or terminator. Earlier longer names are not cleared, and
        // StationNameLength must be set separately. Names over 256 bytes reach SlotCount at 338,
        // and names over 270 bytes throw ArgumentException.
        BufferManager.WriteBuffer(this.m_Data, 82, ASCIIEncoding.ASCII.GetBytes(value));
      }
    }

    public int StationNameLength
    {
      set
      {
        BufferManager.Write16(this.m_Data, 80, value);
      }
    }

    public int SlotCount
    {
      get
      {
        return BufferManager.Read16(this.m_Data, 338);
      }
      set
      {
        BufferManager.Write16(this.m_Data, 338, value);
      }
    }

    public int MaxSlotNumber
    {
      get
      {
        return BufferManager.Read16(this.m_Data, 340);
      }
      set
      {
        BufferManager.Write16(this.m_Data, 340, value);
      }
    }

    public int MaxRecordSize
    {
      set
      {
        BufferManager.Write16(this.m_Data, 342, value);
      }
    }

    public bool MultipleWriteSupported
    {
      set
      {
        BufferManager.WriteBool(this.m_Data, 347, 0, value);
      }
    }

    public bool FastStartupProcedure
    {
      set
      {
        // FastStartupProcedure and AcceleratedStartupProcedure are separate bits 1 and 2 of byte
        // 350.
        BufferManager.WriteBool(this.m_Data, 350, 1, value);
      }
    }

    public bool AcceleratedStartupProcedure
    {
      set
      {
        BufferManager.WriteBool(this.m_Data, 350, 2, value);
      }
    }

    public int HighPrioScanCycleIn10ms
    {
      set
      {
        // Uses the low 7 bits of byte 351 and leaves bit 7 untouched. Larger values are masked, so
        // 130 is stored as 2.
        BufferManager.WriteBitfieldBased8(this.m_Data, 351, 0, 7, value);
      }
    }
  }
}
