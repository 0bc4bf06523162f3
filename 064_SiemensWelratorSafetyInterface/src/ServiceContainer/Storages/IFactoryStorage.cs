using System;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
  /// <summary>
  /// Offer the storing of a Factory class.
  /// </summary>
  internal interface IFactoryStorage : IStorage
  {
    /// <summary>
    /// Check the right type.
    /// </summary>
    /// <param name="type">The type to be checked</param>
    void CheckType(Type type);
  }
}
