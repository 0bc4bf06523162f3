/*
 * Declares a public context contract that stores and retrieves arbitrary values by object key.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.ProDiag {
  [PublicUse]
  public interface IProDiagContext
  {
    void AddData(object key, object value);
    object GetData(object key);
  }
}
