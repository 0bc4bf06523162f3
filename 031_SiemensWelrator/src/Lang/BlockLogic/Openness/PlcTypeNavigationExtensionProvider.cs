/*
 * Browsing extension that serves a PLC type folder and its types as shortcuts, answering exactly
 * one relation per request. When a controller or system data type folder is asked for
 * "AggregatedElements", it returns the folder's types. Before engineering version V15_00 it
 * gathers them by walking core-object links, and a controller folder also gathers the types of its
 * system data type subfolder. From V15_00 on it takes the folder's own relation and wraps it in
 * PlcTypeBrowsableCollection, so each item becomes a PlcStructWrapper. A PlcStruct or UDT asked
 * for "AggregatingFolder" gets its containing folder, and any other request gets an empty
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using System;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Openness.ObjectModel;
using IFeatureSet = Siemens.Automation.Features.IFeatureSet;


namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// This is a navigation extension for the plctype folder belonging to a controller
   /// </summary>
   internal class PlcTypeNavigationExtensionProvider : IGenericBrowserBrowsingExtension
   {

      /// <summary>
      /// Relation name that asks a type folder for its contained types.
      /// </summary>
      private const string c_AggregatedElements = "AggregatedElements";
      /// <summary>
      /// Relation name that asks a type for the folder that holds it.
      /// </summary>
      private const string c_PlcTypeParent = "AggregatingFolder";
      private readonly IFeatureSet m_FeatureSet = FeatureSet.Current;

      /// <summary>
      /// Type name prefixes matched by CanGetRelatedObjects; both append a folder subtype name to
      /// the folder type's full name.
      /// </summary>
      private string SystemDataTypeFolder = FolderData.FullName + ".SystemDataTypeFolder";
      private string ControllerDataTypeFolder
      {
         get
         {
            return FolderData.FullName + ".ControllerDataTypeFolder";
         }
      }

      /// <inheritdoc/>
      bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
      {
         // Returns false, matching GetChildren, which accepts only a single relation name.
         get
         {
            return false;
         }
      }

      /// <inheritdoc/>
      IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames,
         IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
      {
         // Additional children are never produced; every call throws NotSupportedException.
         throw new NotSupportedException("Not supported by EOM-BLMO");
      }

      /// <inheritdoc/>
      IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames,
         IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
      {
         if (parent == null)
         {
            throw new ArgumentNullException("parent", "Invalid parent instance");
         }

         // Exactly one relation name is required: null, an empty array or two names throw
         // ArgumentException, and only relationNames[0] is matched below.
         if (relationNames == null || relationNames.Length != 1)
         {
            throw new ArgumentException("Parameter containes invalid data", "relationNames");
         }
         // The PlcTypeFolder is a shortcut to the systemtypefolder and to the controller typefolder

         if (this.CanGetRelatedObjects(parent, ControllerDataTypeFolder, relationNames[0], c_AggregatedElements)
            || this.CanGetRelatedObjects(parent, SystemDataTypeFolder, relationNames[0], c_AggregatedElements))
         {
            // CompareTo below zero means the running engineering version is older than V15_00,
            // which selects the core-object traversal instead of standard browsing.
            if (EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) < 0)
            {
               return GetTypesInLegacyMode(parent, filter, sorter, collectionBehavior);
            }
            else
            {
               // First call base functionality to get typefolders
               IBrowsableCollection result = parent.GetRelatedObjects(relationNames, filter, sorter, null, collectionBehavior);

               // The wrapper delegates counting, filtering and sorting to the standard result, and
               // wraps each item in a PlcStructWrapper when it is indexed, enumerated or copied,
               // so a new wrapper is created on every access.
               var filteredResult = new PlcTypeBrowsableCollection(result);
               return filteredResult;
            }
         }
         // And in addition the plc types are a shortcut to the parent folderfolders
         if (this.CanGetRelatedObjects(parent, "Siemens.Simatic.Lang.Openness.DOL.Types.PlcType.PlcStruct",
            relationNames[0], c_PlcTypeParent) || this.CanGetRelatedObjects(parent, Model.Blocks.UserTypeData.FullName,
            relationNames[0], c_PlcTypeParent))
         {
            // Same version split as for folders: older versions work out the parent folder by
            // hand.
            if (EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) < 0)
            {
               return GetParentInLegacyMode(parent, filter, sorter, collectionBehavior);
            }
            else
            {
               // From V15_00 on, the type's own relation answers, and its items are returned
               // unwrapped.
               return parent.GetRelatedObjects(relationNames, filter, sorter, null, collectionBehavior);
            }
         }
         // Any other parent type or relation name yields an empty collection with the caller's
         // behavior, never null.
         return new BrowsableCollection(new IBrowsable[0], collectionBehavior);
      }

      /// <summary>
      /// The type name is matched by prefix and the relation name exactly. For example, a parent of
      /// type FolderData.FullName + ".ControllerDataTypeFolder" asked for "AggregatedElements"
      /// matches, while the same parent asked for "AggregatingFolder" does not.
      /// </summary>
      private bool CanGetRelatedObjects(IBrowsable parent, string expectedParentTypeNamePreFix, string relationName, string expectedRelationName)
      {

         string parentName = parent.GetBrowsableType().TypeName;
         return parentName.StartsWith(expectedParentTypeNamePreFix) && relationName.Equals(expectedRelationName);
      }

      /// <summary>
      /// The type object must be an ICoreObject. The type's parent is its folder; when that
      /// folder's subtype is "SystemDataTypeFolder", the folder's own parent is returned instead,
      /// so a system type reports the folder above the system folder.
      /// </summary>
      private IBrowsableCollection GetParentInLegacyMode(IBrowsable typeObject,
         IBrowsingFilter filter,
         IBrowsingSorter sorter,
         BrowsableCollectionBehavior collectionBehavior)
      {
         // In 14SP1 and earlier only the parent was returned with standard browsing
         // There fore we use a workaround
         var coreObjectTypeObject = (ICoreObject)typeObject;

         // typeCoreObject holds the type's parent folder, whose core attributes give the subtype
         // tested below.
         var typeCoreObject = coreObjectTypeObject.GetParent();
         var parentFolder = typeCoreObject.GetAttributeSet<ICoreAttributes>();
         if (parentFolder.Subtype.Equals("SystemDataTypeFolder"))
         {
            // This branch applies filter and sorter, like the one below.
            return new BrowsableCollection(new[] { (IBrowsable)typeCoreObject.GetParent() }, sorter, filter, collectionBehavior);
         }
         // For any other folder subtype the direct parent is returned, with sorter and filter
         // applied.
         return new BrowsableCollection(new[] { (IBrowsable)typeCoreObject }, sorter, filter, collectionBehavior);

      }

      /// <summary>
      /// Collects every UDT-typed object linked through AggregatedElements of the folder, which
      /// must be an ICoreObject.
      /// </summary>
      private IBrowsableCollection GetTypesInLegacyMode(IBrowsable folder, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
      {
         var coreObjectFolder = (ICoreObject)folder;
         var typeTypeInfo = coreObjectFolder.Context.Meta.GetObjectType(Model.Blocks.UserTypeData.FullName);
         var typesInFolder = new List<IBrowsable>();
         using (ICoreObjectCollection allTypeObjects = coreObjectFolder.GetLinkedObjects(FolderData.AggregatedElements, typeTypeInfo, GetLinkedObjectsFlags.CacheRelationCollection))
         {
            // ToList copies the linked objects into the list before the using block disposes the
            // collection they came from.
            typesInFolder.AddRange(allTypeObjects.Cast<IBrowsable>().ToList());
         }
         // If the plctypefolder belongs to a controller the typefolder of the systemtypefolder
         // should be returned as well.
         if (folder.GetBrowsableType().TypeName.Equals(ControllerDataTypeFolder))
         {
            // Only an exact match on the controller folder type name adds the system data type
            // folder's types, unlike the prefix match that admitted this folder.
            typesInFolder.AddRange(GetTypesFromSystemfolder(coreObjectFolder, typeTypeInfo));
         }

         // Sorter and filter are handed to the collection over the combined list, so they cover
         // both sets of types.
         return new BrowsableCollection(typesInFolder, sorter, filter, collectionBehavior);
      }

      /// <summary>
      /// Looks among the folders aggregated by the controller folder for the first with subtype
      /// "SystemDataTypeFolder" and returns its UDT-typed children.
      /// </summary>
      private IList<IBrowsable> GetTypesFromSystemfolder(ICoreObject plcTypeSystemfolder, IObjectTypeInfo typeTypeInfo)
      {
         var folderTypeInfo = plcTypeSystemfolder.Context.Meta.GetObjectType(FolderData.FullName);
         using (ICoreObjectCollection allfolderObjects = plcTypeSystemfolder.GetLinkedObjects(FolderData.AggregatedElements, folderTypeInfo, GetLinkedObjectsFlags.CacheRelationCollection))
         {
            // Only the first matching folder is used; further folders with the same subtype are
            // ignored.
            var folder = allfolderObjects.ToArray().FirstOrDefault(c => c.GetAttributeSet<ICoreAttributes>().Subtype.Equals("SystemDataTypeFolder"));
            if (folder != null)
            {
               using (var allTypeObjects = folder.GetLinkedObjects(FolderData.AggregatedElements, typeTypeInfo, GetLinkedObjectsFlags.CacheRelationCollection))
               {
                  var typesInFolder = new List<IBrowsable>();
                  typesInFolder.AddRange(allTypeObjects.Cast<IBrowsable>().ToList());
                  return typesInFolder;
               }

            }
         }
         // When no system data type folder is found, an empty list is returned, so the caller adds
         // nothing.
         return new List<IBrowsable>();
      }


   }
}
