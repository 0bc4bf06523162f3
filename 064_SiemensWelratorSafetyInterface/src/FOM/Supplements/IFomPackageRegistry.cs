namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Registry to register <see cref="IFomPackage"/>s and <see cref="IFSupplementBuilder"/>s.
  /// </summary>
  public interface IFomPackageRegistry
  {
    /// <summary>
    /// Registers the given <see cref="IFomPackage"/>.
    /// </summary>
    void Register(IFomPackage fomPackage);

    /// <summary>
    /// Registers the given <see cref="IFSupplementBuilder"/>.
    /// </summary>
    /// <remarks>
    /// If the registry is already beeing used, Register should not be called but implicit registration with <see cref="IFomPackage"/> should be preferred.
    /// </remarks>
    void Register(IFSupplementBuilder supplementBuilder);
  }
}
