using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   /// <summary>
   /// The purpose of this task is to delete inner coded block interfaces in SLBs because they often are missing data types if imported from other projects
   /// without the required libraries. As a downside user-programmed coded blocks in SLBs can no longer be copied seperately with CTRL-T, but this is minor compared
   /// to the advantage we won't have user facing inconsistencies after SLB import, in particular in cases where SLBs will be imported without their revision of a library,
   /// for example in cases of Remote Modernization. Without this convert task a conversion from V19 to V20 would generate compile errors after SLB import which can not be
   /// corrected without the missing library.
   /// </summary>
   internal class RemoveIncompleteBlockInterfacesTask : BaseConvertTask<MainConvertContext>
   {
      private readonly IObjectCollector m_ObjectCollector;

      internal RemoveIncompleteBlockInterfacesTask(IObjectCollector objectCollector)
      {
         m_ObjectCollector = objectCollector;
      }

      public override void Run()
      {
         // Each library being upgraded is searched in its own context, and matches are deleted per
         // context.
         foreach (ICoreContext libraryContext in GetLibraryContextsToBeSearchedForCodedBlocks())
         {
            IQueryExpression removalQuery = GenerateQueryExpressionForFindingCodedBLocksInLibrary(libraryContext);
            IList<ICoreObject> objectsToDelete = FindCoreObjectsToDelete(libraryContext, removalQuery);
            // Deletion runs in a single call after the query results are closed, so the collection
            // being enumerated is never modified.
            libraryContext.DeleteObjects(objectsToDelete.ToArray());
         }
      }

      private IEnumerable<ICoreContext> GetLibraryContextsToBeSearchedForCodedBlocks()
      {
         foreach (ICoreObject libraryObject in m_ObjectCollector.GetObjectsToUpgrade(typeof(LibraryData)))
         {
            yield return libraryObject.Context;
         }
      }

      private IQueryExpression GenerateQueryExpressionForFindingCodedBLocksInLibrary(ICoreContext libraryContext)
      {
         // The query matches code blocks that are linked from a plain block, are not a visible
         // part, and are neither a current interface nor a current library interface.
         string removalQueryText = $"USING Siemens.Automation.ObjectFrame  " +
                                   $"USING Siemens.Simatic.Lang.Model.Blocks " +
                                   $"USING Siemens.Simatic.Lang.Model.Idents " +
                                   $"USING Siemens.Simatic.Lang.Model.Structures " +
                                   $"USING Siemens.Simatic.Lang.Model.OOP " +
                                   $"SELECT block.OBJECTS " +
                                   $"FROM TYPES({CodeBlockData.FullName}) block " +
                                   $"WHERE HASLINKS(block, FromCodedToPlainNeverCopy) " +
                                   $"AND NOT HASLINKS(block, CoreObject.VisiblePartInverse) " +
                                   $"AND NOT HASLINKS(block, CurrentInterface) " +
                                   $"AND NOT HASLINKS(block, CurrentLibraryInterface)";
         // The query is built against the persistence of the given library context, so the query
         // and the deletion stay within that library.
         return libraryContext.Persistence.CreateQuery(removalQueryText);
      }

      private IList<ICoreObject> FindCoreObjectsToDelete(ICoreContext libraryContext, IQueryExpression query)
      {
         var removedObjects = new List<ICoreObject>();

         // The collection is disposed before deletion happens, so only the list of matches is used
         // after enumeration.
         using (ICoreObjectCollection unmatchedObjects = libraryContext.GetCoreObjectCollection(query))
         {
            foreach (ICoreObject removedObject in unmatchedObjects)
            {
               // IMPORTANT: Never remove anything outside TypeLibraries
               if (removedObject.IsInsideTypeLibrary())
               {
                  removedObjects.Add(removedObject);

                  ICoreObject parent = removedObject.GetParent();

                  // Remove empty group folder in TypeLibrary if no other object is contained in it
                  if (parent.GetLinkCount(CoreObject.Children) == 1)
                  {
                     removedObjects.Add(parent);
                  }
               }
            }
         }

         return removedObjects;
      }
   }
}
