using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  ///   Provides functionality regarding iecpl names
  /// </summary>
  public interface IIecplNameFacade
  {
    /// <summary>
    ///   Gets the fully qualified (absolute) name of the referenced iecpl object. The name 
    ///   will not include any unit informations.
    /// </summary>
    /// <param name="iecplObject">The referenced iecpl object</param>
    /// <returns>the absolute name which identifies the iecpl object in the project.</returns>
    string GetAbsoluteName(IIECPLObject iecplObject);

    /// <summary>
    ///   Gets the fully qualified extended name
    /// </summary>
    /// <param name="iecplObject">The iecpl object</param>
    string GetExtendedName(IIECPLObject iecplObject);

    /// <summary>
    ///   Gets the fully qualified name of the referenced iecpl object including the IEC part. 
    /// </summary>
    /// <param name="iecplObject">The referenced iecpl object</param>
    /// <returns>the absolute name with IEC part which identifies the iecpl object in the project.</returns>
    string GetNameWithUnit(IIECPLObject iecplObject);
  }
}
