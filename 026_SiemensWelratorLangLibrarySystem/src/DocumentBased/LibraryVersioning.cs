/*
 * Stores system library versions for a software target through the library version service. The
 * constructor creates one system library from the factory, which is later used to check library
 * names. SetLibraryVersions resolves the target's core object, maps each library name to its
 * identifier and GUID, reduces each version to major and minor, and stores the result per GUID.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
   internal class LibraryVersioning : ILibraryVersioning
   {
      private readonly ILibraryVersionService m_LibraryVersionService;
      private readonly IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
      private readonly ISystemLibrary m_SystemLibrary;

      public LibraryVersioning(ILibraryVersionService libraryVersionService, [ServiceId("Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider")] IDomainToCoreObjectSupport domainToCoreObjectSupport, ISystemLibraryFactory systemLibraryFactory)
      {
         m_LibraryVersionService = libraryVersionService ?? throw new ArgumentNullException(nameof(libraryVersionService));
         m_DomainToCoreObjectSupport = domainToCoreObjectSupport ?? throw new ArgumentNullException(nameof(domainToCoreObjectSupport));
         if (systemLibraryFactory is null)
         {
            throw new ArgumentNullException(nameof(systemLibraryFactory));
         }
         m_SystemLibrary = systemLibraryFactory.Create();
      }

      /// <summary>
      /// Returns without storing anything when the target has no core object or any name is unknown
      /// to the system library; a GUID lookup that yields Guid.Empty ends the second loop, and
      /// versions already stored by then stay stored.
      /// </summary>
      public void SetLibraryVersions(ISwTarget swTarget, IEnumerable<(string libraryName, string version)> versions)
      {
         if (swTarget is null)
            throw new ArgumentNullException(nameof(swTarget));

         if (versions is null)
            throw new ArgumentNullException(nameof(versions));

         if (m_DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), (IDomainObject)(ISplSwTarget)swTarget) is not ICoreObject targetCore)
         {
            return;
         }

         // Keyed by library identifier, so a repeated name keeps its last version: A with 1.0
         // followed by A with 2.0 stores only 2.0.
         Dictionary<LibraryIdentifier, string> elementsToSet = new();

         foreach ((string libraryName, string version) in versions)
         {
            if (m_SystemLibrary.TryGetElement(new LibraryIdentifier(libraryName)) is not DOL.LibraryModel.ISystemLibraryElementInternal systemLibraryElement)
            {
               return;
            }

            elementsToSet[systemLibraryElement.LibraryNameIdentifier] = version;
         }

         foreach (var element in elementsToSet)
         {
            var guid = LibraryGuidMapper.GetGuid(element.Key.FullyQualifiedName);

            if (guid == Guid.Empty)
            {
               return;
            }

            var version = LibraryVersion.Parse(element.Value);

            // Parts beyond minor are dropped, so a version parsed as 1.2.3 is stored as a display
            // version with major 1 and minor 2.
            var displayVersion = new LibraryDisplayVersion(version.Major, version.Minor);

            m_LibraryVersionService.StoreLibDisplayVersionForLibGuid(targetCore, guid, displayVersion.ToString(), true);
         }
      }
   }
}
