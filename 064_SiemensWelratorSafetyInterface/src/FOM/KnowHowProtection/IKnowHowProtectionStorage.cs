using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Extensions for know how protection storage.
  /// </summary>
  public interface IKnowHowProtectionStorage
  {
    /// <summary>
    /// Gets the <see cref="ICodedTreeStorage"/>.
    /// </summary>
    IStorage<ICodedTreeStorage> CodedTreeStorage { get; }

    /// <summary>
    /// Gets the <see cref="IPlainTreeStorage"/>.
    /// </summary>
    IStorage<IPlainTreeStorage> PlainTreeStorage { get; }
  }
}
