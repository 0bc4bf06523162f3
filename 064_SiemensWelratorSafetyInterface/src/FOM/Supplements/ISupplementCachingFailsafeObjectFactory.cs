using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// Factory for new failsafe objects, which are associated with a core.
  /// </summary>
  public interface ISupplementCachingFailsafeObjectFactory
  {
    /// <summary>
    /// Creates a failsafe object of type <typeparamref name="T"/> from the given <paramref name="coreObject"/>.
    /// </summary>
    /// <exception cref="FWrongTypeException">Creation not possible because the type of <paramref name="coreObject"/> is invalid for the destination object.</exception>
    /// <exception cref="FException">Creation not possible because of other problems.</exception>
    T Create<T>(ICoreObject coreObject) where T : class, IFObject;

    /// <summary>
    /// Creates a failsafe object, a supplement object for a given f-object, of the base f-object <typeparamref name="T"/>.
    /// </summary>
    /// <param name="obj">Base f-object, for which a supplement object should be returned.</param>
    /// <returns>In case a new supplement could be created for the base f-object, it will be returned, otherwise the base f-object is identical to the returned object.</returns>
    T Create<T>(IFObject obj) where T : class, IFObject;

    /// <summary>
    /// Tries to create a failsafe object of type <typeparamref name="T"/> from the given <paramref name="coreObject"/>.
    /// </summary>
    /// <returns><c>true</c> if new object could be created, <c>false</c> otherwise.</returns>
    bool TryCreate<T>(ICoreObject coreObject, out T fObject) where T : class, IFObject;

    /// <summary>
    /// Cleans up the cache of valid failsafe objects.
    /// </summary>
    void CleanCache();
  }
}
