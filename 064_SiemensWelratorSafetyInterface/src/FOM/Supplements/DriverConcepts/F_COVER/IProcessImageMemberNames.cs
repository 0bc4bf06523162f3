namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// Gets names for additional coded process image members used by diverse fmodules or krcyclic instances
  /// The channel instances must know their first subchannel
  /// </summary>
  public interface IProcessImageMemberNames
  {
    /// <summary>
    /// Gets name of one coded qualifier for one member of the provided subchannel array
    /// </summary>
    /// <param name="subChannel">The byte index of the array of subchannels</param>
    string GetCodedQualifierMemberName(uint subChannel);

    /// <summary>
    /// Gets name of one coded value for one member of the provided subchannel array
    /// </summary>
    /// <param name="subChannel">The byte index of the array of subchannels</param>
    string GetCodedValueMemberName(uint subChannel);

    /// <summary>
    /// Gets the name of a driver channel instance that has direct access to a user signal 
    /// </summary>
    string GetDriverUserSignal(string userSignal);
  }
}
