/*
 * Provides a browsing node beneath a parent browsable that reports its own type name. It takes its
 * deletion state, working context, core object, property container and localized names from the
 * parent. VirtualPlcSettingsProviderLoader creates one instance per parent. The node navigates
 * only back up through the "Parent" relation, and its common object id is the relation name, with
 * the loader named as the resolver.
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
    /// Each member that reads m_Parent assumes a non-null parent. The loader enforces this before
    /// construction, while the constructor itself does not.
    /// </summary>
    internal class VirtualPlcSettingsProvider : IBrowsable, IBrowsableTypeInfo, IServiceProvider, IWorkingContextProvider, ICommonObjectIdSupport
    {
        private readonly IBrowsable m_Parent;

        /// <summary>
        /// This is the id segment WriteId writes, and it equals the loader's RelationName, which
        /// connects a stored id to the loader that rebuilds the node.
        /// </summary>
        private const string c_RelationName = "VirtualPlcSettingsProvider";
        private const string c_BrowsableTypeName = "Siemens.Engineering.SW.VirtualPlcSettingsProvider";
        private const string c_ResolverDlcId = "Siemens.Welrator.Lang.Openness.DOL.VirtualPlcSettingsProviderLoader";
        private const string c_Parent = "Parent";

        public VirtualPlcSettingsProvider(IBrowsable parent)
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
            // The node reports itself deleted exactly when its parent is deleted.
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
        /// This private helper differs from the explicit IBrowsable member, which returns this. It
        /// yields the parent's type info, which the localized-name members delegate to.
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

            // One relation name per call is the rule, matching SupportsMultiRelationQuery
            // returning false. The filter, sorter and preload attributes have no effect.
            if (relationNames.Length != 1)
            {
                throw new ArgumentException("Multi relation query is not supported.", "relationNames");
            }

            string relationName = relationNames[0];

            // The ordinal, case-sensitive match means only the exact "Parent" relation is served;
            // other names, including other casings, throw.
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
            // Names are localized as the parent's type, even though TypeName returns this node's
            // own type name.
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
            // The node answers for the three interfaces it implements itself. The core object and
            // property container are the parent's, and other service types return null.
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
                // The lookup on the parent happens on every read and is never cached. If the
                // parent has no provider, an EnvironmentException naming the parent's type
                // results.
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
            // The relation name is the only segment written, and it is the same for every
            // instance. The parent is handed back to the caller.
            writer.WriteString(c_RelationName);
            return m_Parent;
        }

        #endregion
    }
}
