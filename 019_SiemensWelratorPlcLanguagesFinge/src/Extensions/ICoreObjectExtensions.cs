/*
 * Null and deletion-state checks on ICoreObject. IsAliveAndNotNull and IsDeleted treat an object
 * that is still deleting as gone, so for such an object both IsAliveAndNotNull and IsDeletedOrNull
 * with its default flag return false.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Extensions
{
  internal static class ICoreObjectExtensions
  {
    public static bool IsAliveAndNotNull(this ICoreObject coreObject)
    {
      if (coreObject == null)
        return false;
      return !ICoreObjectExtensions.IsDeleted(coreObject);
    }

    /// <summary>
    /// Null gives true here instead of the exception IsDeleted throws, and IsDeleting is read only
    /// when checkForIsDeletingAlso is true.
    /// </summary>
    public static bool IsDeletedOrNull(this ICoreObject coreObject, bool checkForIsDeletingAlso = false)
    {
      if (coreObject == null)
        return true;
      return coreObject.IsDeleted || checkForIsDeletingAlso && coreObject.IsDeleting;
    }

    /// <summary>Returns true if the object is marked as “deleted” or “deleting”.</summary>
    public static bool IsDeleted(this ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException(nameof (coreObject), "Extension-Method - This must not be NULL!");
      }
      return coreObject.IsDeleted || coreObject.IsDeleting;
    }
  }
}
