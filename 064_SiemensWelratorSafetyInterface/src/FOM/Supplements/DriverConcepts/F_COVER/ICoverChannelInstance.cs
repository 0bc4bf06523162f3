using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// The cover channel instance for a cover channel schema.
/// </summary>
/// <remarks>The cover channel schema represents F_ChannelDrv driver type.</remarks>
public interface ICoverChannelInstance : IContainedCoverMultiInstance
{
  /// <summary>
  /// Gets a single entity during runtime of the complex operand in the 
  /// given driver instance and channel instance.
  /// </summary> 
  /// <param name="subChannel">For coded blocks (and with type F_ChannelDrv).</param>
  /// <param name="libraryKnowHowPlus">The knowhow protection data provider.</param>
  /// <returns>An object which corresponds to the result of an element access, a "dot" in coded languages / string concatenation in plain languages.</returns>
  ICompileInterfaceMember GetCodedQualifierForSubChannel(byte subChannel, ILibraryKnowHowPlus libraryKnowHowPlus);

  /// <summary>
  /// Gets a single entity during runtime of the complex operand in the 
  /// given driver instance and channel instance.
  /// </summary> 
  /// <param name="subChannel">For coded blocks (and with type F_ChannelDrv).</param>
  /// <param name="libraryKnowHowPlus">The knowhow protection data provider.</param>
  /// <returns>An object which corresponds to the result of an element access, a "dot" in coded languages / string concatenation in plain languages.</returns>
  ICompileInterfaceMember GetCodedValueForSubChannel(byte subChannel, ILibraryKnowHowPlus libraryKnowHowPlus);

  /// <summary>
  /// Returns the compiled Version of a fitting member of this channel instance or throws <see cref="F_Cover.FException"/>
  /// </summary>
  /// <param name="overallBitAddress">The overall bit address of the value or qualifier to be cut out from the upper channel driver</param>
  /// <param name="libraryKnowHowPlus">The knowhow protection data provider.</param>
  /// <param name="forQualifier">true to refer to the bit address of a qualifier, false for a value</param>
  /// <returns>The multi instance member of qualifier or value</returns>
  ICompileInterfaceMember GetCodedQualifierOrValueForSubChannel(uint overallBitAddress, ILibraryKnowHowPlus libraryKnowHowPlus, bool forQualifier);

  /// <summary>
  /// Returns the compiled Version of a fitting member of this channel instance or throws <see cref="F_Cover.FException"/>
  /// </summary>
  /// <param name="overallBitAddress">the overall bit address of the value or qualifier to be cut out from the upper channel driver</param>
  /// <param name="bitAddressArea">The bit address area in which the used value or qualifier info resides</param>
  /// <param name="libraryKnowHowPlus">The knowhow protection data provider.</param>
  /// <returns>Returns the electron that represents the general representation of a value or qualifier in a compiled instance</returns>
  ICompileInterfaceMember GetCodedQualifierOrValueForSubChannel(uint overallBitAddress, Direction bitAddressArea,
    ILibraryKnowHowPlus libraryKnowHowPlus);
}
