/*
 * Gives the Openness objects of this assembly common browsing, service lookup, type info and
 * object id behavior. Each object has a required working context and an optional parent. A
 * related-object query answers the parent relation itself and passes every other relation to the
 * virtual OnGetRelatedObjects, turning a null answer into an empty collection. Subclasses adjust
 * behavior through the protected virtual members: deletion state, related objects, extra id parts,
 * the name attribute and the resolver id.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    /// <summary>
    /// This class is a basic class for OOM objects.
    /// </summary>
    internal abstract class BaseOpennessBrowsable : IBrowsable, IServiceProvider, IBrowsableTypeInfo, ICommonObjectIdSupport, IWorkingContextProvider
    {
        #region constructor

        /// <summary>
        /// The working context is required because CommandProcessor loads its service from it; a
        /// null parent marks a root object.
        /// </summary>
        protected BaseOpennessBrowsable(IBrowsable parent, IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            WorkingContext = workingContext;
            Parent = parent;
        }

        protected BaseOpennessBrowsable(IWorkingContext workingContext) : this(null, workingContext)
        {
        }

        #endregion

        #region IBrowsable
        

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        /// <summary>
        /// Exactly one relation name is accepted, so a null array or any other length throws.
        /// ["Parent"] or [""] yields the parent alone, or an empty collection at a root; any other
        /// name, and a null element, goes to OnGetRelatedObjects.
        /// </summary>
        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
            {
                throw new ArgumentNullException(nameof(relationNames));
            }
            if (relationNames.Length != 1)
            {
                var relations = EnumerableExtensions.Join(relationNames, ", ");
                throw new ArgumentException($"{nameof(relationNames)} must contain exactly 1 relation, but was {relationNames.Length} ({relations}).", nameof(relationNames));
            }
            var relationName = relationNames[0];
            IBrowsableCollection relatedObjects;
            if (IsParentRelation(relationName))
            {
                relatedObjects = new BrowsableCollection(Parent == null
                    ? Array.Empty<IBrowsable>()
                    : new[] { Parent }, collectionBehavior);
            }
            else
            {
                relatedObjects = OnGetRelatedObjects(relationName, filter, collectionBehavior);
            }
            // Subclasses may return null, so callers always receive a collection.
            return relatedObjects ?? new BrowsableCollection(Array.Empty<IBrowsable>(), collectionBehavior);
        }

        bool IBrowsable.IsLink => false;

        /// <summary>
        /// An object counts as deleted when its parent is; OnIsDeleted is then not called because
        /// of short-circuit evaluation.
        /// </summary>
        bool IBrowsable.IsDeleted => Parent?.IsDeleted == true || OnIsDeleted();
        
        bool IBrowsable.SupportsMultiRelationQuery => false;
             
        #endregion

        #region IServiceProvider

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }
            // Returns only this object, for any type it implements such as IBrowsable or
            // IServiceProvider; any other type gives null.
            return serviceType.IsInstanceOfType(this) ? this : null;
        }
        
        #endregion
        #region IBrowsableTypeInfo

        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            return Array.Empty<IBrowsableTypeInfo>();
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return NameOfNameAttribute;
        }


        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            throw new NotSupportedException("Not supported by EOM Object.");
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            throw new NotSupportedException("Not supported by EOM Object.");
        }
        
        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return null;
        }   
        #endregion

        #region IBrowsableTypeInfo

        string IBrowsableTypeInfo.TypeName => TypeName;

        #endregion
        #region interface IResolve support

        object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
        {
            return DoWriteId(writer);
        }
        
        string ICommonObjectIdSupport.ResolverDlcId => ResolverDlcId;

        #endregion

        #region Internal IWorkingContextProvider
        /// <summary>
        /// Describes the related working context.
        /// </summary>
        internal IWorkingContext WorkingContext { get; }

        #endregion
        #region Properties
        protected virtual string NameOfNameAttribute => string.Empty;
        protected IBrowsable Parent { get; }
        /// <summary>
        /// Runtime type, so each subclass reports its own full name here, as the default
        /// ResolverDlcId and as the first id string.
        /// </summary>
        protected string TypeName => GetType().FullName;
        /// <summary>
        /// Loads anew on each access and throws when the result is null or not an
        /// ICommandProcessor.
        /// </summary>
        protected ICommandProcessor CommandProcessor 
        {
            get 
            {
                if(!(WorkingContext.DlcManager.Load(Interface.Dlcs.CommandProcessor, false) is ICommandProcessor commandProcessor))
                {
                    throw new InvalidOperationException("Could not retrieve ICommandProcessor");
                }
                return commandProcessor;
            }
        }

        #endregion
        #region methods
        protected virtual IBrowsableCollection OnGetRelatedObjects(string relationName, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
        {
            return null;
        }

        protected virtual bool OnIsDeleted()
        {
            return false;
        }

        protected virtual string ResolverDlcId => TypeName;

        #endregion
        #region Additional Ids

        protected virtual void OnWriteAdditionalIds(ICommonObjectIdWriter writer)
        {
        }

        #endregion
        #region private methods

        /// <summary>
        /// Writes this object's id part, the type name first and then any subclass parts, and
        /// returns the parent, null for a root, as the WriteId result.
        /// </summary>
        private object DoWriteId(ICommonObjectIdWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            writer.WriteString(TypeName);
            OnWriteAdditionalIds(writer);
            return Parent;
        }

        private bool IsParentRelation(string relationName)
        {
            // An empty name counts as the parent relation; a null name does not, because
            // null?.Length compares as null rather than 0.
            return relationName == "Parent" || relationName?.Length == 0;
        }
        #endregion


        IWorkingContext IWorkingContextProvider.WorkingContext => WorkingContext;
    }
}
