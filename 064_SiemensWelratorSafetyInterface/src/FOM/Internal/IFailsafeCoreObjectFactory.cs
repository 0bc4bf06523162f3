using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
  /// <summary>
  /// Factory for new failsafe objects, which are associated with a core.
  /// </summary>
  public interface IFailsafeCoreObjectFactory : IAbstractFailsafeObjectFactory<ICoreObject>
  {
    /// <summary>
    /// Creates a failsafe block object of type <typeparamref name="T"/> from the given <paramref name="block"/>.
    /// </summary>
    /// <param name="block">Plc block.</param>
    /// <param name="blockIdentity">Block identity.</param>
    /// <exception cref="FWrongTypeException">Creation not possible because the type of the block is invalid.</exception>
    /// <exception cref="FException">Creation not possible because of other problems.</exception>
    T CreateBlock<T>(IBlock block, FBlockIdentity blockIdentity) where T : class, IFObject;
  }
}
