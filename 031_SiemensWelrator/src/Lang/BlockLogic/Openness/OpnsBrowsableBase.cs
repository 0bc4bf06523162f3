/*
 * Base for browsable objects that always sit under a parent, which the constructor requires to be
 * non-null. Deletion state, the single supported relation and the object id all come from that
 * parent. Relation queries must name exactly one relation, and only the parent relation resolves,
 * to a one-element collection holding the parent. The object is its own type info. GetService
 * returns the object itself when it implements the requested type and otherwise asks the
 * overridable OnGetService hook.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   internal abstract class OpnsBrowsableBase : IBrowsable, IServiceProvider, IBrowsableTypeInfo, ICommonObjectIdSupport
   {
      public abstract string TypeName { get; }
      public abstract string ResolverDlcId { get; }
      /// <summary>
      /// Never null after construction; it backs IsDeleted, the parent relation and WriteId.
      /// </summary>
      private IBrowsable Parent { get; }

      protected abstract string ParentRelationName { get; }
      /// <summary>
      /// Derived classes override this to report which attribute holds the object's name;
      /// GetNameOfNameAttribute returns it unchanged.
      /// </summary>
      protected virtual string NameOfNameAttribute
      {
         get
         {
            return string.Empty;
         }
      }

      protected OpnsBrowsableBase(IBrowsable parent)
      {
         if (parent == null)
         {
            throw new ArgumentNullException("parent");
         }

         Parent = parent;
      }

      /// <summary>
      /// The object has no deletion state of its own, so once the parent is deleted this object
      /// also reports deleted.
      /// </summary>
      public bool IsDeleted
      {
         get
         {
            return Parent.IsDeleted;
         }
      }

      public bool IsLink
      {
         get
         {
            return false;
         }
      }

      public bool SupportsMultiRelationQuery
      {
         get
         {
            return false;
         }
      }

      public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preLoadAttributes, BrowsableCollectionBehavior collectionBehavior)
      {
         if (relationNames == null)
         {
            throw new ArgumentNullException("relationNames");
         }

         // Exactly one name is accepted, matching SupportsMultiRelationQuery returning false; an
         // empty array is rejected here too.
         if (relationNames.Length != 1)
         {
            throw new ArgumentException("Multi relation query is not supported.", "relationNames");
         }

         string relationName = relationNames[0];
         IBrowsableCollection result = OnGetRelatedObjects(relationName, filter, collectionBehavior);

         // A null from the hook means the relation is unknown, so callers get an exception and
         // never a null collection.
         if (result == null)
         {
            throw new NotSupportedException("The relation name '" + relationName + "' is not supported.");
         }

         return result;
      }

      private IBrowsableCollection OnGetRelatedObjects(string relationName, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
      {
         // Plain string equality: when a derived class returns string.Empty here, only an empty
         // relation name matches.
         if (relationName == ParentRelationName)
         {
            return new BrowsableCollection(new IBrowsable[] { Parent }, collectionBehavior);
         }

         return null;
      }

      public IBrowsableTypeInfo[] GetBaseTypes()
      {
         return new IBrowsableTypeInfo[0];
      }

      public IBrowsableTypeInfo GetBrowsableType()
      {
         return this;
      }

      public Automation.Basics.ImageResource GetIcon()
      {
         return null;
      }

      public MultiLanguageString GetLocalizedAttributeName(string attributeName)
      {
         throw new NotSupportedException("Not required by EOM-BLMO!");
      }

      public MultiLanguageString GetLocalizedTypeName(bool plural)
      {
         throw new NotSupportedException("Not required by EOM-BLMO!");
      }

      public string GetNameOfNameAttribute()
      {
         return NameOfNameAttribute;
      }

      public virtual object GetService(Type serviceType)
      {
         if (Equals(serviceType, null))
         {
            throw new ArgumentNullException("serviceType");
         }

         // The self check runs first, so the hook only sees types this object does not implement;
         // asking for IBrowsable returns this without calling OnGetService.
         if (serviceType.IsInstanceOfType(this))
         {
            return this;
         }

         return OnGetService(serviceType);
      }

      protected virtual object OnGetService(Type serviceType)
      {
         return null;
      }

      /// <summary>
      /// Writes only the type name for this object and returns the parent to the caller.
      /// </summary>
      object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
      {
         if (Equals(writer, null))
         {
            throw new ArgumentNullException("writer");
         }

         writer.WriteString(TypeName);
         return Parent;
      }
   }
}
