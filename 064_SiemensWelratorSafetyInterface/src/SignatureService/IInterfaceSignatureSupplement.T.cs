using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Interface signature attached weakly to an object of type <typeparamref name="TObject"/>.
  /// </summary>
  public interface IInterfaceSignatureSupplement<TObject> : IInterfaceSignatureSupplement, IWeakSupplement<TObject>
    where TObject : class
  {
  }
}
