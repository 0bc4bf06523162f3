using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Extensions
{
  /// <summary>
  /// Class containing extension methods for the <see cref="T:Siemens.Automation.Basics.IWorkingContext" /> class.
  /// </summary>
  internal static class IWorkingContextExtensions
  {
    /// <summary>
    /// Gets a <see cref="T:Siemens.Automation.Basics.IDlc" /> from DLC manager associated and throws if it is not available
    /// </summary>
    /// <param name="workingContext">Working context object.</param>
    /// <param name="dlcId">Required DLC identifier.</param>
    /// <returns>Instance of requested DLC.</returns>
    /// <exception cref="T:System.ArgumentNullException">If <paramref name="workingContext" /> is null or <paramref name="dlcId" /> is null or empty.</exception>
    public static T GetRequiredDlc<T>(this IWorkingContext workingContext, string dlcId) where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      if (string.IsNullOrEmpty(dlcId))
        throw new ArgumentNullException(nameof (dlcId));
      // Loading with the flag set to true asks the manager to throw when the service is missing. A
      // service that is not a T gives an invalid cast.
      return (T) workingContext.DlcManager.Load(dlcId, true);
    }

    /// <summary>
    /// Loads a DLC for an interface which has to be supplied as generic parameter. The DLC is taken from the <see cref="T:Siemens.Automation.Basics.DlcManager" />
    /// and if none could be located, an exception will be thrown. If more DLCs which provide this interface exist,
    /// an exception will also be thrown.
    /// </summary>
    public static T GetRequiredDlc<T>(
      this IWorkingContext workingContext,
      DlcLoadFilter dlcLoadFilter)
      where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      if (dlcLoadFilter == null)
        throw new ArgumentNullException(nameof (dlcLoadFilter));
      T dlcImpl = workingContext.LoadDlcImpl<T>(dlcLoadFilter);
      if ((object) dlcImpl == null)
      {
        throw new InvalidOperationException("Failed to load a DLC for the interface specification " + typeof (T).FullName + "!");
      }
      return dlcImpl;
    }

    /// <summary>
    /// Loads a DLC for an interface which has to be supplied as generic parameter. The DLC is taken from the <see cref="T:Siemens.Automation.Basics.DlcManager" />
    /// and if none could be located, an exception will be thrown. If more DLCs which provide this interface exist,
    /// an exception will also be thrown.
    /// </summary>
    public static T GetRequiredDlc<T>(this IWorkingContext workingContext) where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      T dlcImpl = workingContext.LoadDlcImpl<T>();
      if ((object) dlcImpl == null)
      {
        throw new InvalidOperationException("Failed to load a DLC for the interface specification " + typeof (T).FullName + "!");
      }
      return dlcImpl;
    }

    /// <summary>Gets a <see cref="T:Siemens.Automation.Basics.IDlc" />from DLC manager associated without failing.</summary>
    /// <param name="workingContext">The working context.</param>
    /// <param name="dlcId">The dlc id.</param>
    /// <returns>Instance of requested DLC, can be null.</returns>
    public static T GetOptionalDlc<T>(this IWorkingContext workingContext, string dlcId) where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      if (string.IsNullOrEmpty(dlcId))
        throw new ArgumentNullException(nameof (dlcId));
      // Same as the required variant, but the flag asks the manager not to throw when the service
      // is missing.
      return (T) workingContext.DlcManager.Load(dlcId, false);
    }

    /// <summary>
    /// Loads a DLC for an interface which has to be supplied as generic parameter. The DLC is taken from the <see cref="T:Siemens.Automation.Basics.DlcManager" />
    /// and if none could be located, NULL will be returned. If more DLCs which provide this interface exist,
    /// an exception will be thrown.
    /// </summary>
    public static T GetOptionalDlc<T>(this IWorkingContext workingContext, DlcLoadFilter loadFilter) where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      if (loadFilter == null)
        throw new ArgumentNullException(nameof (loadFilter));
      return workingContext.LoadDlcImpl<T>(loadFilter, false);
    }

    /// <summary>
    /// Loads a DLC for an interface which has to be supplied as generic parameter. The DLC is taken from the DLC manager of the context
    /// and if none could be located, NULL will be returned. If more DLCs which provide this interface exist,
    /// an exception will be thrown.
    /// </summary>
    public static T GetOptionalDlc<T>(this IWorkingContext workingContext) where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      return workingContext.LoadDlcImpl<T>(null, false);
    }

    private static T LoadDlcImpl<T>(
      this IWorkingContext workingContext,
      DlcLoadFilter dlcLoadFilter = null,
      bool throwOnError = true)
      where T : class
    {
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      DlcLoadFilter dlcLoadFilter1;
      if (dlcLoadFilter != null)
      {
        dlcLoadFilter1 = dlcLoadFilter;
      }
      else
      {
        // With no filter given, the service is looked up by the full name of T as its interface
        // id.
        DlcLoadFilter loadFilter = new DlcLoadFilter();
        loadFilter.InterfaceIds = (ICollection<string>) new string[1]
        {
          typeof (T).FullName
        };
        dlcLoadFilter1 = loadFilter;
      }
      // SingleOrDefault throws when more than one service matches, and gives null when none match.
      IDlcMetaInfo dlcMetaInfo = workingContext.DlcManager.FindDlcMetaInfos(dlcLoadFilter1).SingleOrDefault<IDlcMetaInfo>();
      return dlcMetaInfo != null ? (T) workingContext.DlcManager.Load(dlcMetaInfo.ServiceId, dlcMetaInfo.DlcVersion, throwOnError) : default (T);
    }
  }
}
