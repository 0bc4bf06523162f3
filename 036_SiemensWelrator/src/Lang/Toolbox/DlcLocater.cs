using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Toolbox;

/// <summary>
/// Represents a DLC locator that provides methods for loading dynamic link components (DLCs) and retrieving common services.
/// </summary>
public struct DlcLocater
{
    /// <summary>
    /// Gets the working context associated with the DLC locator.
    /// </summary>
    /// <value>The working context.</value>
    public IWorkingContext WorkingContext { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DlcLocater"/> struct with the specified working context.
    /// </summary>
    /// <param name="workingContext">The working context.</param>
    public DlcLocater(IWorkingContext workingContext)
    {
        // All three constructors end here, so a null provider or a core context that is not an
        // IDlc also throws ArgumentNullException.
        if (workingContext == null)
        {
            throw new ArgumentNullException(nameof(workingContext));
        }

        WorkingContext = workingContext;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DlcLocater"/> struct with the specified working context provider.
    /// </summary>
    /// <param name="wcp">The working context provider.</param>
    public DlcLocater(IWorkingContextProvider wcp)
        : this(wcp?.WorkingContext)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DlcLocater"/> struct with the specified core context.
    /// </summary>
    /// <param name="coreContext">The core context.</param>
    public DlcLocater(ICoreContext coreContext)
        : this((coreContext as IDlc)?.WorkingContext)
    {
    }

    /// <summary>
    /// Loads the specified DLC component.
    /// </summary>
    /// <typeparam name="T">The type of the DLC component to load.</typeparam>
    /// <param name="serviceID">The service ID of the DLC component.</param>
    /// <returns>The loaded DLC component.</returns>
    public T LoadDlc<T>(string serviceID) where T : class
    {
        return ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<T>(WorkingContext, serviceID);
    }

    /// <summary>
    /// Tries to load the specified DLC if it does not exist yet.
    /// </summary>
    /// <typeparam name="T">The type of the DLC component to load.</typeparam>
    /// <param name="serviceID">The service ID of the DLC component.</param>
    /// <returns>The loaded DLC component, or null if the DLC could not be loaded.</returns>
    public T? TryLoadDlc<T>(string serviceID) where T : class
    {
        // Unlike LoadDlc, this is documented to return null when the component cannot be loaded.
        return ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<T>(WorkingContext, serviceID);
    }

    /// <summary>
    /// Gets the common service of the specified type.
    /// </summary>
    /// <typeparam name="T">The type of the common service.</typeparam>
    /// <returns>The common service instance.</returns>
    public T? GetCommonService<T>() where T : class
    {
        // Standard services come first; the DLC resolver is asked only when none is registered,
        // and the result can still be null.
        T? service = ServiceContainer.GetStandardService<T>(WorkingContext);
        if (service == null)
        {
            service = WorkingContext.DlcResolver.Get<T>();
        }

        return service;
    }

    /// <summary>
    /// Gets all the available servers of the specified type.
    /// </summary>
    /// <typeparam name="T">The type of the servers.</typeparam>
    /// <returns>All the available servers of the specified type.</returns>
    public IReadOnlyList<T> GetAllServer<T>() where T : class
    {
        // Queries the resolver only, without the standard service lookup used in GetCommonService.
        return WorkingContext.DlcResolver.GetAll<T>();
    }

    /// <summary>
    /// Unloads the specified DLC component.
    /// </summary>
    /// <param name="dlc">The DLC component to unload.</param>
    public void Unload(IDlc dlc)
    {
        WorkingContext.DlcManager.Unload(dlc);
    }
}
