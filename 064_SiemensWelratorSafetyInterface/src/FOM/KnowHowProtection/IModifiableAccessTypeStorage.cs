namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// See <see cref="IAccessTypeStorage"/>, this interface can modify the moduleid.
  /// </summary>
  public interface IModifiableAccessTypeStorage
  {
    /// <summary>
    /// See <see cref="IModuleAccess.ModuleId"/>.
    /// </summary>
    new string ModuleId { get; set; }
  }
}
