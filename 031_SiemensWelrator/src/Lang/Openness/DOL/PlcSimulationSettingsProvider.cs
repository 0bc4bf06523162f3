/*
 * Provides a browsing node that hangs under a parent browsable and reports its own type name. It
 * takes its deletion state, working context, core object, property container and localized names
 * from that parent. PlcSimulationSettingsProviderLoader creates one instance per parent. The only
 * way to navigate from the node is back up through the "Parent" relation. Its common object id
 * consists of the relation name, with the loader named as the resolver.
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
    /// Every member that reads m_Parent assumes it is non-null. The constructor does not check
    /// this, but the loader throws on a null parent before constructing a node.
    /// </summary>
    internal class PlcSimulationSettingsProvider : IBrowsable, IBrowsableTypeInfo, IServiceProvider, IWorkingContextProvider, ICommonObjectIdSupport
    {
        private readonly IBrowsable m_Parent;

        /// <summary>
        /// WriteId writes this value, and it equals the loader's RelationName, which ties a stored
        /// id back to the loader that recreates the node.
        /// </summary>
        private const string c_RelationName = "PlcSimulationSettingsProvider";
        private const string c_BrowsableTypeName = "Siemens.Engineering.SW.PlcSimulationSettingsProvider";
        private const string c_ResolverDlcId = "Siemens.Welrator.Lang.Openness.DOL.PlcSimulationSettingsProviderLoader";
        private const string c_Parent = "Parent";

        public PlcSimulationSettingsProvider(IBrowsable parent)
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
            // The node has no lifetime of its own: it counts as deleted exactly when its parent
            // does.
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
        /// This private helper is not the IBrowsable implementation. It returns the parent's type
        /// info, which the localized-name members delegate to, whereas the explicit
        /// GetBrowsableType returns this node.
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

            // Only one relation name per call is accepted, consistent with
            // SupportsMultiRelationQuery returning false. The filter, sorter and preload
            // attributes are ignored.
            if (relationNames.Length != 1)
            {
                throw new ArgumentException("Multi relation query is not supported.", "relationNames");
            }

            string relationName = relationNames[0];

            // The comparison is ordinal and case-sensitive, so "parent" is rejected. "Parent" is
            // the only relation answered; every other name throws NotSupportedException.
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
            // Attribute and type names are localized as the parent's type, even though TypeName
            // returns this node's own name.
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
            // The node answers for its own browsing, working-context and id interfaces. The core
            // object and property container come from the parent, and any other service type
            // yields null.
            if (serviceType == typeof(IBrowsable) || serviceType == typeof(IWorkingContextProvider) || serviceType == typeof(ICommonObjectIdSupport))
            {
                return this;
            }
            if (serviceType == typeof(ICoreObject))
            {
                return m_Parent.GetService<ICoreObject>();
            }
            if (serviceType == typeof(IPropertyContainer))
            {
                return m_Parent.PropertyContainer();
            }
            return null;

        }
        #endregion

        #region IWorkingContextProvider Member

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get
            {
                // The parent is asked for its context provider on every read, and nothing is
                // cached. If the parent offers no provider, an EnvironmentException naming the
                // parent's type is thrown.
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
            // The only segment written is the relation name, which is the same for every instance.
            // The parent is returned to the caller rather than written here.
            writer.WriteString(c_RelationName);
            return m_Parent;
        }

        #endregion
    }
}
