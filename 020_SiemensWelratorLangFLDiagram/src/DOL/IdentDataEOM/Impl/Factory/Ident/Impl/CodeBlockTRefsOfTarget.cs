/*
 * Collects the textual references to code-block objects found under a target. The target is first
 * resolved with GetTarget. Its root folders are enumerated, and each root folder's subfolders are
 * walked depth-first. For every folder visited, the folder's context is asked to search textual
 * references of the code-block object type. All three methods are lazy iterators, so no search
 * runs and no argument is checked until the caller starts enumerating. Each collection they open
 * is disposed when its loop ends or when the enumerator is disposed early.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
   internal static class CodeBlockTRefsOfTarget
   {
      public static IEnumerable<ICoreObject> GetAllTextualReferencesForCodeBlocksOnTarget( ICoreObject target )
      {
         IObjectTypeInfo typeInfo = target.Context.Meta.GetObjectType( CodeBlockData.FullName );

         foreach( ICoreObject folder in GetAllFoldersOfTarget( target ) )
         {
            // One search is issued per folder, and its collection is disposed only after all of
            // that folder's references have been yielded.
            using( ICoreObjectCollection textRefs = folder.Context.SearchTextualReferences( folder, typeInfo ) )
            {
               foreach( ICoreObject textualReference in textRefs )
               {
                  yield return textualReference;
               }
            }
         }
      }

      private static IEnumerable<ICoreObject> GetAllFoldersOfTarget( ICoreObject target )
      {
         // This method is an iterator, so the check fires on the first MoveNext rather than at the
         // call.
         if( target == null )
            throw new ArgumentNullException( "target" );

         // Folders are gathered from the object that GetTarget returns, not from the object passed
         // in.
         target = target.GetTarget();

         using( ICoreObjectCollection rootFolders = target.GetLinkedObjects( FolderParentData.Folders, GetLinkedObjectsFlags.Descending | GetLinkedObjectsFlags.Parent | GetLinkedObjectsFlags.Recursive ) )
         {
            foreach( ICoreObject rootFolder in rootFolders )
            {
               // Each root folder is yielded before its subfolders, giving a pre-order sequence.
               yield return rootFolder;

               foreach( ICoreObject subfolder in GetSubFolders( rootFolder ) )
               {
                  yield return subfolder;
               }
            }
         }
      }

      private static IEnumerable<ICoreObject> GetSubFolders( ICoreObject folder )
      {
         using( ICoreObjectCollection children = folder.GetLinkedObjects( CoreObject.Children, GetLinkedObjectsFlags.Descending | GetLinkedObjectsFlags.Parent | GetLinkedObjectsFlags.Recursive ) )
         {
            foreach( ICoreObject child in children )
            {
               // Only folder children are yielded and recursed into, so a folder nested under a
               // non-folder child is never reached.
               if( child.IsFolder() )
               {
                  yield return child;

                  foreach( ICoreObject subFolder in GetSubFolders( child ) )
                  {
                     yield return subFolder;
                  }
               }
            }
         }
      }
   }
}
