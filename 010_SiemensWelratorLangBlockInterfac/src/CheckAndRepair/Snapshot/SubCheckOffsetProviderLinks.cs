/*
 * Checks that a snapshot's offset provider is linked to some block and, in repair mode, adds the
 * missing link. Check tries VersionElementToBlock, then UsedByBlock, then the first
 * UsedByLibraryBlocks entry, and accepts the provider if any of them yields an object. It also
 * accepts any declaration that reports IsLibraryBlockOrIDB. Repair links the provider to the IDB's
 * source block or to the block itself.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class SubCheckOffsetProviderLinks : ISubCheckOffsetProviderLinks
   {
      private readonly ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

      public SubCheckOffsetProviderLinks(ICoreObjectExtensionWrapper coreObjectExtensionWrapper)
      {
         m_CoreObjectExtensionWrapper = coreObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(coreObjectExtensionWrapper));
      }

      public bool Check(ICoreObject providingOffsets, IDeclaration decl)
      {
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         if (decl == null)
         {
            throw new ArgumentNullException(nameof(decl));
         }

         var block = providingOffsets.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock) ??
                     providingOffsets.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) ??
                     providingOffsets.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);

         return block != null || decl.IsLibraryBlockOrIDB;
      }

      public void Repair(ICoreObject providingOffsets, IDeclaration decl)
      {
         if (providingOffsets == null)
         {
            throw new ArgumentNullException(nameof(providingOffsets));
         }
         if (decl == null)
         {
            throw new ArgumentNullException(nameof(decl));
         }

         // Instance DBs link to their source block; all other blocks link to their own core
         // object.
         var blockCoreObject = decl.IsInstanceDB ? decl.SourceBlockOfIDB : decl.CoreObject;
         var parent = providingOffsets.GetParent();
         // The name comes from the provider's parent. StartsWith here is case-sensitive, so a name
         // such as "Removed x" would still get the link.
         var name = m_CoreObjectExtensionWrapper.GetName(parent);

         // Do not link versionElementToBlock if it is about to be deleted
         if (!name.StartsWith("removed "))
         {
            providingOffsets.AddLink(InterfaceVersionRootData.VersionElementToBlock, blockCoreObject);
         }
      }
   }
}
