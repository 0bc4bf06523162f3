using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Browsable
{

/// <summary>
/// The SysLogServerTopLevelBrowsable represents the types as instances of ISysLogServerTopLevelBrowsable interface.
/// A THINGCONTROLCLIENT will query <see cref="IBrowsable.GetBrowsableType"/> to retrieve the corresponding <see cref="IBrowsableTypeInfo"/> 
/// for the respective instance. The <see cref="IBrowsableTypeInfo"/> will be used as the heading information in the overview dialog.
/// </summary>
internal class SysLogServerTopLevelBrowsable : ISysLogServerTopLevelBrowsable
{

   #region Properties

   #region Implements IBrowsable

      /// <summary>
      /// Gets a Boolean value indicates whether this instance represents a reference TO this object or the object itself.
      /// </summary>
      bool IBrowsable.IsLink
      {
          // Always false: the instance is the top-level object itself, not a link to another
          // object.
          get { return false; }
      }

      /// <summary>
      /// Gets a Boolean value indicates whether this instance represents a deleted object.
      /// </summary>
      bool IBrowsable.IsDeleted
      {
          // Always false: the top-level object is never reported as deleted.
          get { return false; }
      }

      /// <summary>
      /// Gets a Boolean value indicates whether the browsing implementation supports null as "relationNames" parameters in <see cref="IBrowsable.GetRelatedObjects"/>
      /// and therefore allows performance optimized queries querying multiple objects by multiple association types with one single method call.
      /// </summary>
      bool IBrowsable.SupportsMultiRelationQuery
      {
          // False tells callers that GetRelatedObjects must not be called with null relation
          // names, so each relation has to be queried on its own.
          get { return false; }
      }

   #endregion

   #endregion

   #region Methods

   #region Implements IBrowsable

   /// <summary>
   /// Gets the type information for this browsable object.
   /// </summary>
   IBrowsableTypeInfo IBrowsable.GetBrowsableType()
   {
      // The same instance answers the IBrowsableTypeInfo members below, so the heading information
      // for the overview dialog comes from this class.
      return this; // because ISysLogServerTopLevelBrowsable is an IBrowsableTypeInfo to provide the required information itself
   }

   /// <summary>
   /// Gets the browsable objects that are connected to this browsable object by association with <paramref name="relationNames"/> .
   /// <para>The connection BrowsableObject is providing may be limited to connections added with <see cref="IBrowsable.AddRelated"/> .</para>
   /// </summary>
   /// <param name="relationNames">An array of associations used to find the connected objects. <para/>
   /// A <paramref name="relationNames" /> value of null is only supported by BrowsingServices that return <c>true</c> on <see cref="IBrowsable.SupportsMultiRelationQuery"/>. <para/>
   /// To specify a certain type of objects in the result use <see cref="IBrowsingFilter.TypeFilter"/>. <para/>
   /// <paramref name="filter" /> is only used in this type of query.</param>
   /// <param name="filter">A <see cref="IBrowsingFilter"/> to filter the results.</param>
   /// <param name="sorter">Sorter specification describing in which order and possibly with which metadata the result for each relation shall be sorted.
   /// <para /> If not set, the result as defined by the underlying BrowsingService for the association will be returned.
   /// <para /> Sorting possibilities depend on the underlying BrowsingServices.</param>
   /// <param name="preloadAttributes">List of attributes that can be preloaded efficiently by the implementation into the returned IBrowsableColletions.<para>
   /// This can improve performance of external access to the properties in case that the number of remote calls can be minimized, for example, when an overview control iterates
   /// over the results in a pulling way. You must not assume any specific behavior of preloading attributes! All values that are not preloaded must be put on demand when they are accessed. 
   /// Any preloaded values must be treated in the same way as non-preloaded values. They can be modified, set etc. In other words: this must only be considered as a hint at preload, e.g. it makes sense to 
   /// preload a specific attribute when a specific collection is known to be used in an overview control etc.</para></param>
   /// <param name="collectionBehavior">The behavior of the returned collection.</param>
   IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
   {
      // Returns null for any relation, filter, sorter or behavior, so callers get no collection at
      // all rather than an empty one and must allow for null.
      return null; // There are no related objects yet
   }

   #endregion

   #region Implements IBrowsableTypeInfo

   #region Properties

      /// <summary>
      /// Gets the type name that is to be displayed by browser components.
      /// The type name shall be localizable
      /// </summary>
      string IBrowsableTypeInfo.TypeName
      {
        // Yields the namespace-qualified name of the runtime type, so a derived class would report
        // its own name.
        get { return GetType().ToString(); }
      }

   #endregion


   /// <summary>
   /// Gets the BrowsableTypeInfo objects that are base types of the type represented by this BrowsableTypeInfo instance.
   /// </summary>
   IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
   {
      // Null means no base types are reported.
      return null;
   }

      /// <summary>
      /// Gets an ImageResource that represents the type that is to be displayed by browser components.
      /// </summary>
      ImageResource IBrowsableTypeInfo.GetIcon()
      {
          // No icon is supplied for the type.
          return null;
      }

      /// <summary>
      /// Gets a multilanguage string that represents the localizable name of the given attribute name.
      /// </summary>
      MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
      {
          // No localized name is supplied for any attribute name.
          return null;
      }

      /// <summary>
      /// Gets a multilanguage string with the type's localized display name
      /// </summary>
      MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
      {
          // No localized type name is supplied, whether plural or singular is asked for.
          return null;
      }

      /// <summary>
      /// Gets the name of the type's attribute that holds the elements' name.
      /// </summary>
      string IBrowsableTypeInfo.GetNameOfNameAttribute()
      {
         // Returns an empty string rather than null, so no attribute is named as holding the
         // element name.
         return string.Empty;
      }

   #endregion

   #endregion

}

}
