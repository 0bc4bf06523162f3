namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Contains global module information for a failsafe module and corresponds to the
  /// data model defined in <see cref="Siemens.Simatic.Safety.Interface.FailsafeDriverDevices.ModuleInformation.IFailsafeModuleInformation">IFailsafeModuleInformation</see>.
  /// </summary>
  public interface IFModuleInformationExtension
  {
    /// <summary>
    /// Gets the F_BaseId.
    /// </summary>
    long F_BaseId { get; }
      
    /// <summary>
    /// Gets the F_BaseId_CRC.
    /// </summary>
    uint F_BaseId_CRC { get; }

    /// <summary>
    /// Gets the IsBaseIdSupported.
    /// </summary>
    bool IsBaseIdSupported { get; }
 
    /// <summary>
    /// Gets the IsBaseIdDelayed.
    /// </summary>
    bool IsBaseIdDelayed { get; }
 
    /// <summary>
    /// Gets the F_WD_Time2.
    /// </summary>
    uint F_WD_Time2 { get; }

    /// <summary>
    /// Gets the F_CRC_Seed.
    /// </summary>
    int F_CRC_Seed { get; }

    /// <summary>
    /// Gets the F_CRC_Seed_Supported.
    /// </summary>
    bool F_CRC_Seed_Supported { get; }

    /// <summary>
    /// Gets the F_CRC_Seed_Length.
    /// </summary>
    int F_CRC_Seed_Length { get; }

    /// <summary>
    /// Gets the F_Passivation.
    /// </summary>
    int F_Passivation { get; }

    /// <summary>
    /// Gets the HwcnName.
    /// </summary>
    string HwcnName { get; }

    /// <summary>
    /// A CRC value over the failsafe parameters.
    /// </summary>
    uint F_CRC_FPP { get; }

    int ModuleFDestAdd { get; }

    int ModuleFSrcAdd { get; }

    /// <summary>
    /// The qualifier bits as raw bytes.
    /// </summary>
    byte[] QualiBits { get; }

    bool IsCentral();

    uint SlotNumber { get; }  

    uint SubSlotNumber { get;}
   
    object RootModule { get; }

    /// <summary>
    /// The CRC7 value as the hardware configuration reports it.
    /// </summary>
    uint Crc7Hwcn { get; }
  } // end of interface
} // end of namespace
