using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework;

/// <summary>
/// Class for hosting project wide :class:`ISnapIn`-derived services.
/// </summary>
public class SnapInHost : ServiceContainer, ISnapInHost
{
    private readonly SnapInContext context;

    /// <summary>
    /// Initializes a new instance of the :class:`SnapInHost` class.
    /// </summary>
    /// <param name="context">Context in which the service container is running in.</param>
    public SnapInHost(SnapInContext context) :
        base(null)
    {
        this.context = context;

        if (context.Parent != null)
        {
            // The parent context must provide an ISnapInHost that is also an
            // IUtahServiceContainer, or the cast throws. This links snap-in lookups up the context
            // chain.
            SetParent((IUtahServiceContainer)((IServiceProvider)context.Parent).GetService(typeof(ISnapInHost)));
        }
    }

    /// <summary>
    /// Add snap-in instance.
    /// </summary>
    /// <param name="hmiType">Actual hmi type of snapin to be added.</param>
    /// <param name="snapin">Snapin instance to be added.</param>
    public void Add(Type hmiType, ISnapIn snapin)
    {
        AddService(hmiType, snapin);
    }

    /// <summary>
    /// Remove snap-in.
    /// </summary>
    /// <param name="hmiType">Type of snap-in to be removed.</param>
    public void Remove(Type hmiType)
    {
        RemoveService(hmiType);
    }

    /// <summary>
    /// Indexer for type-safe access to snapins.
    /// </summary>
    /// <value>The snap-in interface.</value>
    public ISnapIn this[Type hmiType] => GetSnapIn(hmiType.FullName, LoadOptions.None);

    /// <summary>
    /// Indexer for name-based access to snapins.
    /// </summary>
    /// <value>The snap-in interface to the Snapin with the specified name.</value>
    public ISnapIn this[string typeName] => GetSnapIn(typeName, LoadOptions.None);

    /// <summary>
    /// Gets the snap-in for the specified type.
    /// </summary>
    /// <param name="hmiType">The type of the HMI present the snap-in.</param>
    /// <param name="loadOptions">Load options for the snapin (if in startup process).</param>
    /// <returns>The :class:`ISnapIn` interface instance.</returns>
    public ISnapIn GetSnapIn(Type hmiType, LoadOptions loadOptions)
    {
        return GetSnapIn(hmiType.FullName, loadOptions);
    }

    /// <summary>
    /// Gets the snapin for the specified name.
    /// </summary>
    /// <param name="typeName">Name of the Snapin.</param>
    /// <param name="loadOptions">Load Options of the snapin.</param>
    /// <returns>The :class:`ISnapIn` interface instance.</returns>
    public virtual ISnapIn GetSnapIn(string typeName, LoadOptions loadOptions)
    {
        ISnapIn snapin = null;

        // Null or empty names give null without asking the container.
        if (typeName != null && typeName != string.Empty)
        {
            // The second argument is passed as true on every lookup, and a service that is not an
            // ISnapIn yields null.
            snapin = GetService(typeName, true, loadOptions) as ISnapIn;
        }

        return snapin;
    }

    /// <summary>
    /// Return a string to be used as name to store state information of
    /// service container and: LoadState.
    /// </summary>
    /// <returns>The name for store of load state data.</returns>
    protected override string GetLoadStateSettingsName()
    {
        // Returning null for the CopyPaste purpose gives that project no settings name for its
        // load state.
        if ("CopyPaste".Equals(TheContext.ProjectPurpose))
        {
            return null;
        }

        return "ProjectSnapinHost";
    }

    /// <summary>Project context</summary>
    /// <value>The project's context.</value>
    public override IContext TheContext => context;

    /// <summary>
    /// Checks if this container provides service of the specified type.
    /// </summary>
    /// <param name="type">The type of the service.</param>
    /// <param name="attrTypes">Custom attribute types which should be considered when evaluating if type is a service.</param>
    /// <returns><c>true</c> if the type is a service provided by this container.</returns>
    protected override bool IsService(Type type, Type[] attrTypes)
    {
        if (!base.IsService(type, attrTypes))
        {
            return false;
        }

        // A type must pass the base service check and also implement ISnapIn.
        return typeof(ISnapIn).IsAssignableFrom(type);
    }

    /// <summary>
    /// Create the BackgroundLoader object used on main thread.
    /// </summary>
    protected override void SetupBackgroundLoader()
    {
    }
}
