namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
  /// <summary>
  /// Selects how a payload string is parameterised. GenericName is first, so it has the value 0 and
  /// is the default.
  /// </summary>
  public enum PayloadStringParameters
  {
    GenericName,
    None,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    generic_name = GenericName,
  }
}
