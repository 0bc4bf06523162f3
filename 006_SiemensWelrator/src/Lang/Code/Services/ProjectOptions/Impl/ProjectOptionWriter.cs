using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
  /// <summary>
  /// Provider for null project options writer.
  /// </summary>
  internal class NullWriter : IProjectOptionWriter
  {
    /// <summary>
    /// This holds a single shared instance created on first use through Instance. The private
    /// constructor prevents any other instances.
    /// </summary>
    static NullWriter s_NullInstance;

    /// <summary>
    /// Gets the null instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static NullWriter Instance
    {
      get
      {
        // LazyValue.Get fills the field on first access and then returns the same object each
        // time.
        return LazyValue.Get(ref s_NullInstance, () => new NullWriter());
      }
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="NullWriter"/> class from being created.
    /// </summary>
    private NullWriter()
    {
    }

    /// <summary>
    /// Write project options.
    /// </summary>
    public void Write()
    {
    }
  }

  /// <summary>
  /// Provider for an writer for project options.
  /// </summary>
  internal class ProjectOptionWriter : IProjectOptionWriter
  {
    /// <summary>
    /// The writer holds no state of its own. Each Write pushes the current storage through the
    /// persistence strategy, so what gets saved depends on when Write is called.
    /// </summary>
    private readonly IProjectOptionStorage m_Storage;
    private readonly IProjectOptionPersistence m_Persistence;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectOptionWriter"/> class.
    /// </summary>
    /// <param name="storage">The store to write the project options from.</param>
    /// <param name="persistence">The strategy to write the project options.</param>
    public ProjectOptionWriter(IProjectOptionStorage storage, IProjectOptionPersistence persistence)
    {
      m_Storage = storage ?? throw new System.ArgumentNullException(nameof(storage));
      m_Persistence = persistence ?? throw new System.ArgumentNullException(nameof(persistence));
    }

    /// <summary>
    /// Writes project options.
    /// </summary>
    public void Write()
    {
      // Any failure from the persistence strategy propagates to the caller unchanged.
      m_Persistence.Store(m_Storage);
    }
  }
}
