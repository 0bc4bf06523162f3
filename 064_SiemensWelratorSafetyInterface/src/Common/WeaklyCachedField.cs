namespace Siemens.Welrator.Safety.Interface.Common {
  using System;

  /// <summary>
  /// This Class provides a simple caching mechanism which holds the data in a weak reference
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class WeaklyCachedField<T> where T : class {
    private readonly Func<T> m_CreateFieldAction;
    private readonly Func<T, bool> m_IsValidAction;

    private WeakReference m_Reference;
    /// <summary>
    /// Creates a WeaklyCachedField
    /// </summary>
    /// <param name="createFieldAction">Function to recreate the data, when it is garbage collected</param>
    /// <param name="isValidAction">Function to check if the field is valid</param>
    public WeaklyCachedField(Func<T> createFieldAction, Func<T, bool> isValidAction) {
      if (createFieldAction == null) {
        throw new ArgumentNullException("createFieldAction");
      }
      if (isValidAction == null) {
        throw new ArgumentNullException("isValidAction");
      }
      m_CreateFieldAction = createFieldAction;
      m_IsValidAction = isValidAction;
    }
    /// <summary>
    /// Gets the stored data. If the data was garbage collected the provided function will be invoked
    /// </summary>
    public T Value {
      get {
        // A collected target reads as null and is recreated; a live instance the validity check
        // rejects is also replaced rather than returned.
        T instance = m_Reference?.Target as T;
        if (instance != null && m_IsValidAction(instance)) {
          return instance;
        }
        // The new instance is returned strongly, so it survives at least while the caller holds
        // it; only the cache entry is weak.
        instance = m_CreateFieldAction();
        m_Reference = new WeakReference(instance);
        return instance;
      }
    }
  }
}
