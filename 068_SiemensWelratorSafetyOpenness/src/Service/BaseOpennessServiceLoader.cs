using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Safety.Openness.Service
{
    /// <summary>
    /// A base class for openness loaders providing the children of a single relation.
    /// </summary>
    internal abstract class BaseOpennessServiceLoader : AbstractDlc, IGenericBrowserBrowsingExtension
    {
        /// <summary>
        /// Gets the relationname.
        /// </summary>
        protected abstract string RelationName { get; }

        IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
        {
            // Only GetChildren is supported. Asking for additional children always throws.
            throw new NotSupportedException("Not supported by EOM-BLMO");
        }

        IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(
            IBrowsable parent,
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            if (relationNames == null)
                throw new ArgumentNullException("relationNames");

            // Exactly one relation is accepted per call, which matches SupportsMultiRelationQuery
            // returning false.
            if (relationNames.Length != 1)
            {
                string relationNamesJoined = relationNames.Join(", ");
                throw new ArgumentException(
                    string.Format("{0} must contain exactly 1 relation, but was {1} ({2}).",
                    "relationNames", relationNames.Length, relationNamesJoined),
                    "relationNames");
            }

            // The comparison with RelationName is ordinal and case-sensitive. Any other relation
            // gets an empty collection rather than an error.
            if (relationNames[0] != RelationName)
            {
                // Return empty collection if relationname is not supported
                return new BrowsableCollection(new IBrowsable[0], collectionBehavior);
            }

            return OnGetChildren(parent, collectionBehavior);
        }

        /// <summary>
        /// Defines a new object as child. If the object exists, 
        /// it will not be deleted before but override the existing data.
        /// </summary>
        /// <param name="parent">The parent to whom a new child have to be assigned</param>
        /// <param name="collectionBehavior"><see cref="BrowsableCollectionBehavior"/></param>
        /// <returns>the child-objects</returns>
        protected abstract IBrowsableCollection OnGetChildren(IBrowsable parent,
                                                              BrowsableCollectionBehavior collectionBehavior);


        bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a working context.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        protected bool TryGetWorkingContext(ICoreObject coreObject, out IWorkingContext workingContext)
        {
            // A null core object, a core object without the provider service, or a provider
            // without a working context all return false with workingContext set to null.
            IWorkingContextProvider workingContextProvider = coreObject?.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
            workingContext = workingContextProvider?.WorkingContext;

            return workingContext != null;
        }

        /// <summary>
        /// Tries to create a FOM object
        /// </summary>
        /// <typeparam name="T">Type of the FOM object</typeparam>
        /// <param name="parent">Parent of the FOM object</param>
        /// <param name="fomObject">FOM object</param>
        /// <returns></returns>
        protected bool TryCreateFomObject<T>(ICoreObject parent, out T fomObject)
                           where T : class, IFObject
        {
            // The out value is set to null first, so it is null whenever this method returns false
            // without asking the factory.
            fomObject = null;

            if (parent == null)
            {
                return false;
            }

            // This cast assumes FailsafeObjectFactory implements the ICoreObject factory
            // interface. If it does not, an InvalidCastException is thrown instead of false being
            // returned.
            return ((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate(parent, out fomObject);
        }
    }
}
