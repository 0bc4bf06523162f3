using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.Openness.Mapper.ObjectIdentifier;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// Wraps the <see cref="IBrowsable"/> for Plc struct because typeinfo for the same doesn't exists
   /// </summary>
   internal sealed class PlcStructWrapper : IBrowsable, IBrowsableTypeInfo, IStrongCommonObjectIdSupport,
      IBusinessLogicObject, IServiceProvider
   {
      private readonly IBrowsable m_WrappedBrowsable;
      private const string s_PlcTypeStrongCommonObjectIdResolver =
         "Siemens.Simatic.PlcLanguages.BlockLogic.Openness.PlcTypeStrongCommonObjectIdResolver";

      internal PlcStructWrapper(IBrowsable wrappedBrowsable)
      {
         if(wrappedBrowsable == null)
         {
            throw new ArgumentNullException("wrappedBrowsable");
         }
         m_WrappedBrowsable = wrappedBrowsable;
      }

      IBrowsableTypeInfo IBrowsable.GetBrowsableType()
      {
         // Returns the wrapper itself as type info so that TypeName reports the PlcStruct name,
         // but only when the wrapped object has a type; otherwise null, since every
         // IBrowsableTypeInfo member below delegates to that wrapped type.
         return GetBrowsableType() == null ? null : this;
      }

      IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
         string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
      {
         return m_WrappedBrowsable.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
      }

      bool IBrowsable.IsLink => m_WrappedBrowsable.IsLink;

      /// <summary>
      /// The null check never fires after construction, because the constructor rejects null.
      /// </summary>
      bool IBrowsable.IsDeleted => m_WrappedBrowsable == null || m_WrappedBrowsable.IsDeleted;

      bool IBrowsable.SupportsMultiRelationQuery => m_WrappedBrowsable.SupportsMultiRelationQuery;

      IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
      {
         // The wrapped model type is reported as the single base type, so type checks against the
         // UDT type still succeed.
         return new IBrowsableTypeInfo[] {GetBrowsableType()};
      }

      string IBrowsableTypeInfo.GetNameOfNameAttribute()
      {
         return GetBrowsableType().GetNameOfNameAttribute();
      }

      MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
      {
         return GetBrowsableType().GetLocalizedTypeName(plural);
      }

      MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
      {
         return GetBrowsableType().GetLocalizedAttributeName(attributeName);
      }

      ImageResource IBrowsableTypeInfo.GetIcon()
      {
         return GetBrowsableType().GetIcon();
      }

      /// <inheritdoc/>
      string IBrowsableTypeInfo.TypeName
      {
         get
         {
            // This name differs from the wrapped model type name, which is what lets the
            // navigation extension tell wrapped structs apart.
            return "Siemens.Simatic.Lang.Openness.DOL.Types.PlcType.PlcStruct";
         }
      }

      /// <summary>
      /// The ResolverDlcId will be used during the writing of an id to instanciate the right resolver during resolving.
      /// Whats has to be returned? The resolverDlcId is applied to the Dlc system,
      /// in fact it should return the name of a file in the appropriate type folder.
      /// </summary>
      string IStrongCommonObjectIdSupport.ResolverDlcId
      {
         get
         {
            return s_PlcTypeStrongCommonObjectIdResolver;
         }
      }

      /// <summary>
      /// Returns the object which is used for creating a resolver instance later on.
      /// </summary>
      /// <param name="commonObject">The common object, which has to define the id.</param>
      /// <param name="writer">An instance of the <see cref="ICommonObjectIdWriter"/> interface.
      /// It provides methods for writing a relative CommonObjectId.</param>
      /// <returns>The reference to the object,
      /// which should be used for creating a resolver instance later on.
      /// </returns>
      object IStrongCommonObjectIdSupport.WriteId(object commonObject, ICommonObjectIdWriter writer)
      {
         // This pointer is used at creating the resolver instance later on.
         return m_WrappedBrowsable;
      }

      /// <summary>
      /// Relative CommonObjectIds are not supported.
      /// </summary>
      /// <param name="commonObject">The PlcType, which has to define the id.</param>
      /// <param name="writer">An instance of the <see cref="ICommonObjectIdWriter"/> interface.</param>
      /// <param name="baseObject">The base object (the same as the 'RelativeBaseObject')</param>
      /// <exception cref="NotSupportedException">Always thrown.</exception>
      object IStrongCommonObjectIdSupport.WriteRelativeId(object commonObject, ICommonObjectIdWriter writer, object baseObject)
      {
         throw new NotSupportedException("BLMO does not support relative CommonObjectIds.");
      }

      ICoreObject IBusinessLogicObject.CoreObject
      {
         get
         {
            // Null when the wrapped browsable is not a core object.
            return m_WrappedBrowsable as ICoreObject;
         }
         set
         {
            throw new NotImplementedException();
         }
      }

      object IServiceProvider.GetService(Type serviceType)
      {
         if(serviceType == null)
         {
            throw new ArgumentNullException("serviceType");
         }

         // Checked before the self query because the wrapper does not implement
         // IEngineeringObjectIdentifier itself; a new identifier is created per call.
         if(typeof(IEngineeringObjectIdentifier) == serviceType)
         {
            return new PlcStructEngineeringObjectIdentifier(this);
         }

         // Allow self query
         if (serviceType.IsInstanceOfType(this))
         {
            return this;
         }

         // Services the wrapper does not offer fall through to the wrapped object, or null when it
         // is no service provider.
         var serviceProvider = m_WrappedBrowsable as IServiceProvider;
         return serviceProvider == null ? null : serviceProvider.GetService(serviceType);
      }

      private IBrowsableTypeInfo GetBrowsableType()
      {
         return m_WrappedBrowsable.GetBrowsableType();
      }
   }
}
