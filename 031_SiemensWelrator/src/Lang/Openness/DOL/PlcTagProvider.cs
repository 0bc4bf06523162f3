/*
 * Provides a browsing node under a parent browsable that carries its own type name and id segment.
 * It borrows its deletion state, working context and localized names from the parent.
 * PlcTagProviderLoader creates one instance per parent, and the node can only navigate back to
 * that parent through the "Parent" relation. Unlike its sibling providers, its GetService does not
 * hand out the parent's core object or property container.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;

using System;


namespace Siemens.Welrator.Lang.Openness.DOL
{
    /// <summary>
    /// Every member that touches m_Parent assumes it is set. Only the loader's null check guards
    /// this; the constructor does not.
    /// </summary>
    internal class PlcTagProvider : IBrowsable, IBrowsableTypeInfo, IServiceProvider, IWorkingContextProvider, ICommonObjectIdSupport
    {
        private readonly IBrowsable m_Parent;

        /// <summary>
        /// The id segment written by WriteId matches the loader's RelationName, linking a stored id
        /// to the loader that rebuilds the node.
        /// </summary>
        private const string c_RelationName = "PlcTagProvider";
        private const string c_BrowsableTypeName = "Siemens.Engineering.SW.PlcTagProvider";
        private const string c_ResolverDlcId = "Siemens.Welrator.Lang.Openness.DOL.PlcTagProviderLoader";
        private const string c_Parent = "Parent";

        public PlcTagProvider(IBrowsable parent)
        {
            m_Parent = parent;
        }

        #region IBrowsable - Members

        bool IBrowsable.IsLink
        {
            get { return false; }
        }

        bool IBrowsable.IsDeleted
        {
            // The node is considered deleted exactly when its parent is.
            get { return m_Parent.IsDeleted; }
        }

        bool IBrowsable.SupportsMultiRelationQuery
        {
            get { return false; }
        }

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        string ICommonObjectIdSupport.ResolverDlcId
        {
            get { return c_ResolverDlcId; }
        }


        /// <summary>
        /// This private method is separate from the explicit IBrowsable member that returns this.
        /// It supplies the parent's type info for the localized-name members below.
        /// </summary>
        IBrowsableTypeInfo GetBrowsableType()
        {
            return m_Parent.GetBrowsableType();
        }

        #endregion

        #region IBrowsable - IBrowsable for childnodes

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
                throw new ArgumentNullException("relationNames");

            // A single relation name is required, matching SupportsMultiRelationQuery returning
            // false. The filter, sorter and preload arguments play no part.
            if (relationNames.Length != 1)
            {
                throw new ArgumentException("Multi relation query is not supported.", "relationNames");
            }

            string relationName = relationNames[0];

            // This is an ordinal, case-sensitive match on "Parent", the only relation served;
            // every other name throws.
            if (string.Equals(relationName, c_Parent))
            {
                return new BrowsableCollection(new[] { m_Parent }, collectionBehavior);
            }
            throw new NotSupportedException("The relation name '" + relationName + "' is not supported.");
        }

        #endregion

        #region IBrowsableTypeInfo Members

        string IBrowsableTypeInfo.TypeName
        {
            get { return c_BrowsableTypeName; }
        }

        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            return null;
        }

        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            throw new NotSupportedException();
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            // Localized attribute and type names are those of the parent's type, while TypeName
            // stays this node's own name.
            return GetBrowsableType().GetLocalizedAttributeName(attributeName);
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return GetBrowsableType().GetLocalizedTypeName(plural);
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return GetBrowsableType().GetNameOfNameAttribute();
        }

        #endregion

        #region IServiceProvider members

        object IServiceProvider.GetService(Type serviceType)
        {
            // Only the three interfaces the node implements itself are served. Requests for
            // ICoreObject, IPropertyContainer or anything else return null.
            if (serviceType == typeof(IBrowsable) || serviceType == typeof(IWorkingContextProvider) || serviceType == typeof(ICommonObjectIdSupport))
            {
                return this;
            }

            return null;
        }
        #endregion

        #region IWorkingContextProvider Member

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get
            {
                // The parent's provider is looked up on every read and never cached. If the parent
                // lacks one, an EnvironmentException names the parent's type.
                IWorkingContextProvider workingContextProvider = ((IServiceProvider)m_Parent).GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                if (workingContextProvider == null)
                {
                    throw new EnvironmentException("The browsable type '" + m_Parent.GetBrowsableType().TypeName + "' does not support IWorkingContextProvider.");
                }
                return workingContextProvider.WorkingContext;
            }
        }
        #endregion

        #region ICommonObjectIdSupport Member

        object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // The id segment is the relation name alone, the same for all instances. The parent
            // object is returned to the caller.
            writer.WriteString(c_RelationName);
            return m_Parent;
        }

        #endregion
    }
}
