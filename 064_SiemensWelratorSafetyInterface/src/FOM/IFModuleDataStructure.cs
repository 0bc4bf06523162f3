namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Contains information about a module's I/O structure and type.
  /// </summary>
  public interface IFModuleDataStructure
  {
    /// <summary>
    /// Gets the number of byte IN channel elements for Bool1v1.
    /// </summary>
    int CountByteBoolIn1v1 { get; }

    /// <summary>
    /// Gets the number of byte OUT channel elements for Bool.
    /// </summary>
    int CountByteBoolOut { get; }

    /// <summary>
    /// Gets the number of byte IN channel elements for a KuopCompositeType
    /// </summary>
    int CountByteCompositeIn { get; }

    /// <summary>
    /// Gets the number of byte OUT channel elements for a KuopCompositeType
    /// </summary>
    int CountByteCompositeOut { get; }

    /// <summary>
    /// Gets the number of byte IN channel elements for U8U8.
    /// </summary>
    int CountByteU8U8In { get; }

    /// <summary>
    /// Gets the number of byte OUT channel elements for U8U8.
    /// </summary>
    int CountByteU8U8Out { get; }

    /// <summary>
    /// Gets the number of channel IN elements for Bool1v1.
    /// </summary>
    int CountChannelBoolIn1v1 { get; }

    /// <summary>
    /// Gets the number of channel OUT elements for Bool.
    /// </summary>
    int CountChannelBoolOut { get; }

    /// <summary>
    /// Gets the number of channel IN elements for DInt.
    /// </summary>
    int CountChannelDIntIn { get; }

    /// <summary>
    /// Gets the number of channel OUT elements for DInt.
    /// </summary>
    int CountChannelDIntOut { get; }

    /// <summary>
    /// Gets the number of channel IN elements for Int.
    /// </summary>
    int CountChannelIntIn { get; }

    /// <summary>
    /// Gets the number of channel OUT elements for Int.
    /// </summary>
    int CountChannelIntOut { get; }

    /// <summary>
    /// Gets the number of channel IN elements for Real.
    /// </summary>
    int CountChannelRealIn { get; }

    /// <summary>
    /// Gets the number of channel OUT elements for Real.
    /// </summary>
    int CountChannelRealOut { get; }

    /// <summary>
    /// Gets the version of the module's I/O structure.
    /// </summary>
    uint DataStructureVersion { get; }

    /// <summary>
    /// A CRC of the I/O structure description, returned as a long.
    /// </summary>
    long FIOStructureDescCRC{ get; }

    /// <summary>
    /// Gets the byte length of all channels of a safety module including safety-controller-managed "ChannelMask"
    /// and "F_ChannelControl" variables (applicable to input modules).
    /// Is also known as InputRawLength.
    /// </summary>
    int LengthByteInWithFailsafe { get; }

    /// <summary>
    /// Gets the byte length of all channels of a safety module including
    /// safety-controller-managed "ChannelMask" and "F_ChannelControl" variables (applicable to output modules).
    /// Is also known as OutputRawLength.
    /// </summary>
    int LengthByteOutWithFailsafe { get; }
  }
}
