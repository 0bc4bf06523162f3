/*
 * Keeps a selection of library elements, each a fully qualified name with a version string, and
 * acts as its own element predicate, so GetElementPredicate returns this instance for every target
 * and library name. Matches checks elements against the selection recorded through
 * SetSelectedLibraryElementInfo. ClearAllElements empties the selection and tells listeners that
 * the first target was reset and then deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryInfo;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
   internal class SystemLibraryElementSelectionService : LibraryElementPredicate, ISystemLibraryElementSelectionService, ILibraryVersionHandler
   {
      /// <summary>
      /// Maps a fully qualified element name to its recorded version; the first version recorded
      /// for a name is the one kept.
      /// </summary>
      private readonly Dictionary<string, string> m_ElementsInfo = new Dictionary<string, string>();
      private readonly ISwTargetService m_SwTargetService;

      /// <inheritdoc/>
      public event EventHandler<LibraryVersionChangedEventArgs> LibraryVersionChanged;

      /// <inheritdoc/>
      public event EventHandler<LibraryTargetResetEventArgs> LibraryTargetReset;

      /// <inheritdoc/>
      public event EventHandler<LibraryTargetDeletedEventArgs> LibraryTargetDeleted;

      public SystemLibraryElementSelectionService(ISwTargetService swTargetService)
      {
         m_SwTargetService = swTargetService ?? throw new ArgumentNullException(nameof(swTargetService));
      }

      /// <inheritdoc/>
      public void ClearAllElements()
      {
         // Only the first target is used; when there are no targets, the selection is left as it
         // is and no event fires.
         var target = m_SwTargetService.Targets.FirstOrDefault();

         if (target is null)
         {
            return;
         }

         m_ElementsInfo.Clear();

         // Reset is raised before deleted, and both events refer to the same target.
         FireTargetResetEvent(new LibraryTargetResetEventArgs(target, LibraryChangedAction.ReplaceCompletely));
         FireTargetDeletedEvent(new LibraryTargetDeletedEventArgs(target.Id));
      }

      /// <inheritdoc/>
      public void SetSelectedLibraryElementInfo(string fullyQualifiedName, string version)
      {
         // A second call for the same name is ignored rather than overwriting the stored version;
         // a null name makes the dictionary throw ArgumentNullException.
         if (!m_ElementsInfo.ContainsKey(fullyQualifiedName))
         {
            m_ElementsInfo.Add(fullyQualifiedName, version);
         }
      }

      internal IEnumerable<KeyValuePair<string, string>> GetSelectedLibraryElementInfo() => m_ElementsInfo;

      /// <inheritdoc/>
      public LibraryElementPredicate GetElementPredicate(ISwTarget target, string libraryName)
      {
         return this;
      }

      /// <inheritdoc /> 
      public override bool Matches(Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel.ISystemLibraryElement element,
                                   ISystemLibraryVersion version)
      {
         if (element is null || version is null)
         {
            return false;
         }

         // An element that was never recorded, a null recorded version or a null version string
         // gives false; a recorded version of length zero matches any non-null version string.
         var versionStr = version.VersionString;
         // Prefix match, ignoring case: a recorded "1.2" matches version strings such as "1.2.0"
         // but not "1.20".
         return versionStr is not null
             && m_ElementsInfo.TryGetValue(element.GetFullyQualifiedName(), out var ver)
             && ver is not null
             && versionStr.StartsWith(ver, StringComparison.OrdinalIgnoreCase)
             && (versionStr.Length == ver.Length || ver.Length == 0 || versionStr[ver.Length] == '.');
      }

      #region Fire Events

      private void FireVersionChangedEvent(LibraryVersionChangedEventArgs args)
      {
         LibraryVersionChanged?.Invoke(this, args);
      }

      private void FireTargetResetEvent(LibraryTargetResetEventArgs args)
      {
         LibraryTargetReset?.Invoke(this, args);
      }

      private void FireTargetDeletedEvent(LibraryTargetDeletedEventArgs args)
      {
         LibraryTargetDeleted?.Invoke(this, args);
      }
      #endregion

   }
}
