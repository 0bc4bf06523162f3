using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Framework;

/// <summary>
/// Context for :class:`SnapInHost`
/// </summary>
[UtahSerializable]
public class SnapInContext : Context
{
    /// <summary>
    /// May be null; every use of it checks for null first, either directly or through
    /// ManagerContext.
    /// </summary>
    private readonly Context managerContext;

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="parent">The parent context.</param>
    /// <param name="project">The associated HMI object (project or device).</param>
    /// <param name="managerContext">The manager context</param>
    public SnapInContext(SnapInContext parent, IHmiObject project, Context managerContext)
        : base(parent, project)
    {
        this.managerContext = managerContext;
    }

    /// <summary>
    /// Returns true if context is snap-in context.
    /// </summary>
    public override bool IsSnapinContext => true;

    /// <summary>
    /// Method for startup of services. (Called by container of this context.)
    /// </summary>
    /// <param name="serviceInstanceType">Service instance to start up.</param>
    /// <returns>True on success, false otherwise.</returns>
    public override bool StartupService(Type serviceInstanceType)
    {
        // Forwards with managers set to true, so a plain startup also asks the manager context
        // when this context's own startup returned false.
        return StartupService(serviceInstanceType, true);
    }

    /// <summary>
    /// Method for startup of services. (Called by container of this context.)
    /// </summary>
    /// <param name="serviceInstanceType">Service instance to start up.</param>
    /// <param name="managers">Search in managers.</param>
    /// <returns>True on success, false otherwise.</returns>
    public bool StartupService(Type serviceInstanceType, bool managers)
    {
        var disabled = base.StartupService(serviceInstanceType);

        // The manager context is only asked when the base call returned false, so a true result
        // from this context is never overridden.
        if (!disabled && managers && managerContext != null)
        {
            disabled = managerContext.StartupService(serviceInstanceType);
        }

        return disabled;
    }

    /// <summary>
    /// Gets the service matching the specified name and type.
    /// </summary>
    /// <param name="serviceTypeName">The type name of the service.</param>
    /// <param name="serviceType">The type of the service.</param>
    /// <param name="promote">Flag to indicate if search should also be done in outer contexts.</param>
    /// <param name="loadOptions">The load options for the service to get.</param>
    /// <returns>The service matching the specified name and type.</returns>
    public override object GetService(string serviceTypeName, Type serviceType, bool promote, LoadOptions loadOptions)
    {
        return GetService(serviceTypeName, serviceType, promote, loadOptions, true);
    }

    /// <summary>
    /// Gets the service matching the specified type.
    /// </summary>
    /// <param name="serviceType">The type of the service.</param>
    /// <param name="promote">Flag to indicate if search should also be done in outer contexts.</param>
    /// <param name="loadOptions">The load options for the service to get.</param>
    /// <param name="managers">Flag to indicate if search should be done in managers.</param>
    /// <returns>The service matching the specified name and type.</returns>
    public object GetService(Type serviceType, bool promote, LoadOptions loadOptions, bool managers)
    {
        return GetService(null, serviceType, promote, loadOptions, managers);
    }

    /// <summary>
    /// Gets the service matching the specified name .
    /// </summary>
    /// <param name="serviceTypeName">The type name of the service.</param>
    /// <param name="promote">Flag to indicate if search should also be done in outer contexts.</param>
    /// <param name="loadOptions">The load options for the service to get.</param>
    /// <param name="managers">Flag to indicate if search should be done in managers.</param>
    /// <returns>The service matching the specified name and type.</returns>
    public object GetService(string serviceTypeName, bool promote, LoadOptions loadOptions, bool managers)
    {
        return GetService(serviceTypeName, null, promote, loadOptions, managers);
    }

    /// <summary>
    /// Gets the service matching the specified name and type.
    /// </summary>
    /// <param name="serviceTypeName">The type name of the service.</param>
    /// <param name="serviceType">The type of the service.</param>
    /// <param name="promote">Flag to indicate if search should also be done in outer contexts.</param>
    /// <param name="loadOptions">The load options for the service to get.</param>
    /// <param name="managers">Flag to indicate if search should be done in managers.</param>
    /// <returns>The service matching the specified name and type.</returns>
    public object GetService(string serviceTypeName, Type serviceType, bool promote, LoadOptions loadOptions, bool managers)
    {
        object ret = null;

        // A request for IContext itself is answered with this context before any manager or parent
        // lookup.
        if (serviceType == typeof(IContext) || serviceTypeName == nameof(IContext))
        {
            return this;
        }

        if (managers)
        {
            // Try manager context for the service first
            if (managerContext != null)
            {
                // Managers are searched before this context, so a manager service shadows a
                // snap-in service registered under the same name or type.
                ret = managerContext.GetService(serviceTypeName, serviceType, promote, loadOptions);
            }
        }

        // If this does the application part
        if (ret == null)
        {
            // Promotion is passed as false here because the walk up the parents is done by the
            // loop below.
            ret = base.GetService(serviceTypeName, serviceType, false, loadOptions);
        }

        // Otherwise try looking in parent application context
        if (ret == null)
        {
            if (promote)
            {
                // Only ancestors that are SnapInContext are visited; the walk stops at the first
                // parent of any other type.
                for (var appContext = Parent as SnapInContext; appContext != null; appContext = appContext.Parent as SnapInContext)
                {
                    // Ancestors are searched without managers and without promotion, so each
                    // ancestor's manager context is skipped and no level is visited twice.
                    ret = appContext.GetService(serviceTypeName, serviceType, false, loadOptions, false);

                    if (ret != null)
                    {
                        break;
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Get the full (non-delta) service type name for the specified provider type name.
    /// </summary>
    /// <param name="providerTypeName">The provider type name to evaluate.</param>
    /// <returns>The full (non-delta) service type name for the specified service provider name.</returns>
    public override string GetServiceTypeName(string providerTypeName)
    {
        string serviceTypeName = null;

        if (managerContext != null)
        {
            serviceTypeName = managerContext.GetServiceTypeName(providerTypeName);
        }

        // A manager answer of string.Empty counts as found and is returned; only null falls back
        // to the base lookup. With no manager context the base lookup is used.
        if (serviceTypeName == null)
        {
            serviceTypeName = base.GetServiceTypeName(providerTypeName);
        }

        return serviceTypeName;
    }

    /// <summary>
    /// Post attach method called as part of ManagerContext attachment process.
    /// </summary>
    public override void PostAttach()
    {
        // The manager context is attached before this context, and Detach below releases them in
        // the opposite order.
        ManagerContext?.PostAttach();
        base.PostAttach();
    }

    /// <summary>
    /// Pre detach method called as part of ManagerContext detachment process.
    /// </summary>
    public override PreDetachResult PreDetach(bool canCloseQuery)
    {
        var result = base.PreDetach(canCloseQuery);
        // When canCloseQuery is true, a non-Ok result from this context is returned without asking
        // the manager context. Otherwise the manager's result replaces this context's result.
        if (canCloseQuery && result != PreDetachResult.Ok)
        {
            return result;
        }

        return ManagerContext?.PreDetach(canCloseQuery) ?? result;
    }

    /// <summary>
    /// Detach method called as part of ManagerContext detachment process.
    /// </summary>
    public override void Detach()
    {
        base.Detach();
        ManagerContext?.Detach();
    }

    /// <summary>
    /// Determines whether the specified context is equivalent to this context. Normally this
    /// method just performs an equal test but in some case it may perform
    /// some other check.
    /// </summary>
    /// <param name="otherContext">The other context.</param>
    /// <returns>True if equivalent.</returns>
    public override bool IsEquivalent(IContext otherContext)
    {
        // Equivalence is reference identity only.
        return this == otherContext;
    }

    /// <summary>
    /// Create the BackgroundLoader object used on main thread.
    /// </summary>
    protected override void SetupBackgroundLoader()
    {
    }

    /// <summary>Associated instance of ManagerContext</summary>
    public Context ManagerContext => managerContext;

    /// <summary>
    /// Check permission of attached services.
    /// </summary>
    public override void CheckRunPermissionOfAttachedServices()
    {
        var m = ManagerContext;
        m?.CheckRunPermissionOfAttachedServices();

        base.CheckRunPermissionOfAttachedServices();
    }
}
