/*
 * Provides a browsing node under a parent browsable with its own type name and id segment. It
 * mirrors the parent's deletion state, working context, core object and property container.
 * ProcessImageProviderLoader creates one instance per parent, and the only navigation from the
 * node is back to that parent. Unlike its sibling providers, it does not borrow localized names
 * from the parent: those members throw, and the name attribute is empty.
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
    /// Members that read m_Parent rely on it being non-null. The loader rejects null before
    /// constructing a node, and the constructor performs no check.
    /// </summary>
    internal class ProcessImageProvider : IBrowsable, IBrowsableTypeInfo, IServiceProvider, IWorkingContextProvider, ICommonObjectIdSupport
    {
        private readonly IBrowsable m_Parent;

        /// <summary>
        /// WriteId writes this value, and it equals the loader's RelationName, so a stored id leads
        /// back to the loader that recreates the node.
        /// </summary>
        private const string c_RelationName = "ProcessImageProvider";
        private const string c_BrowsableTypeName = "Siemens.Engineering.SW.ProcessImageProvider";
        private const string c_ResolverDlcId = "Siemens.Welrator.Lang.Openness.DOL.ProcessImageProviderLoader";

        public ProcessImageProvider(IBrowsable parent)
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
            // The deletion state follows the parent exactly.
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

        #endregion

        #region IBrowsable - IBrowsable for childnodes

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
                throw new ArgumentNullException("relationNames");

            // Exactly one relation name is accepted, consistent with SupportsMultiRelationQuery
            // being false. The filter, sorter and preload attributes are ignored.
            if (relationNames.Length != 1)
            {
                throw new ArgumentException("Multi relation query is not supported.", "relationNames");
            }

            string relationName = relationNames[0];

            // This is an ordinal, case-sensitive check against the literal "Parent", the only
            // relation served; any other name throws NotSupportedException.
            if (string.Equals(relationName, "Parent"))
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
            // No localized attribute or type name is offered, so callers that request one get
            // NotSupportedException rather than the parent's names.
            throw new NotSupportedException();
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            throw new NotSupportedException();
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            // Returning an empty string means no attribute is declared as the node's name.
            return string.Empty;
        }

        #endregion

        #region IServiceProvider members, ICoreObjectSupport Member

        object IServiceProvider.GetService(Type serviceType)
        {
            // The node serves its own browsing, working-context and id interfaces. ICoreObject and
            // IPropertyContainer are resolved through the parent, and all other types give null.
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
                // The parent's provider is fetched on each access, with no caching. If the parent
                // does not supply one, an EnvironmentException naming the parent's type is thrown.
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
            // Only the relation name is written, which is identical for every instance, and the
            // parent is returned to the caller.
            writer.WriteString(c_RelationName);
            return m_Parent;
        }

        string ICommonObjectIdSupport.ResolverDlcId
        {
            get { return c_ResolverDlcId; }
        }
        #endregion
    }
}
