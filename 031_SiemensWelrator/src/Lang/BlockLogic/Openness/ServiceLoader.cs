using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockLogic.Openness;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   internal abstract class ServiceLoader : IGenericBrowserBrowsingExtension
   {
      #region IGenericBrowserBrowsingExtension

      bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery => false;

      IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(
         IBrowsable parent,
         string[] relationNames,
         IBrowsingFilter filter,
         IBrowsingSorter sorter,
         IBrowsableCollection targetCollection)
      {
         throw new NotSupportedException("Not supported by EOM-BLMO");
      }

      /// <summary>
      /// Get children related to specified object by relation name.
      /// </summary>
      /// <param name="parent">Parent object</param>
      /// <param name="relationNames">Relation name of child</param>
      /// <param name="filter">Filter for objects</param>
      /// <param name="sorter">Sorter for objects</param>
      /// <param name="collectionBehavior"></param>
      /// <returns>Browsable collection that contains children of given parent</returns>
      IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
      {
         if (parent == null)
         {
            throw new ArgumentNullException("parent");
         }

         if (relationNames == null)
         {
            throw new ArgumentNullException("relationNames");
         }

         // Exactly one relation name is expected; other counts throw rather than being split.
         if (relationNames.Length != 1)
         {
            throw new ArgumentException("Unexpected count.", "relationNames");
         }

         // Relations handled by other extensions get an empty collection rather than an error, so
         // several loaders can share a parent.
         if (relationNames[0] != RelationName)
         {
            return new BrowsableCollection(collectionBehavior);
         }
         return OnGetChildren(parent, relationNames[0], collectionBehavior);
      }

      #endregion

      /// <summary>
      /// Gets the actual relation name.
      /// </summary>
      protected abstract string RelationName { get; }
      protected abstract IBrowsableCollection OnGetChildren(
         IBrowsable parent,
         string relationName,
         BrowsableCollectionBehavior collectionBehavior);
   }
}
