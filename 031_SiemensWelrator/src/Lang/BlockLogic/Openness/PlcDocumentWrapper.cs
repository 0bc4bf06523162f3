/*
 * Wraps a document-handle browsable so it reports a fixed type name of its own while forwarding
 * almost everything else. Relations, link and deletion state are read from the wrapped object.
 * Type-info members other than TypeName and GetBaseTypes forward to the wrapped object's type
 * info, and that type info becomes the wrapper's only base type. The IPropertyContainer service is
 * instead taken from the matching document browsable. That browsable is found by listing the
 * document browsables of the handle's parent folder through a browsing extension loaded by DLC ID.
 */
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.PlcLanguages.Documents.SelectionMarker.UI.Browsables;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Documents.UI.Browsables;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Documents.DocumentCache.Openness;
using Siemens.Welrator.PlcLanguages.Documents.DocumentData;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel.UnitFieldLogger;
using System.Collections;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
    /// <summary>
    /// Provides partially the IPropertyContainer from wrapped browsable. If not available it returns null.
    /// In all other cases it delegates to the wrapped document handle browsable.
    /// </summary>
    internal sealed class PlcDocumentWrapper : IBrowsable, IBrowsableTypeInfo, IServiceProvider
    {
        /// <summary>
        /// Guaranteed non-null by the constructor; every forwarding member depends on it.
        /// </summary>
        private readonly IBrowsable m_WrappedBrowsable;

        internal PlcDocumentWrapper(IBrowsable wrappedBrowsable)
        {
            if (wrappedBrowsable == null)
            {
                throw new ArgumentNullException("wrappedBrowsable");
            }
            m_WrappedBrowsable = wrappedBrowsable;
        }

        /// <summary>
        /// The wrapper acts as its own type info, but only while the wrapped object has one;
        /// otherwise this returns null.
        /// </summary>
        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            if (this.GetBrowsableType() != null)
            {
                return this;
            }
            return null;
        }
        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return m_WrappedBrowsable.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
        }
        bool IBrowsable.IsLink
        {
            get
            {
                return m_WrappedBrowsable.IsLink;
            }
        }
        bool IBrowsable.IsDeleted
        {
            get
            {
                if (m_WrappedBrowsable == null)
                {
                    return true;
                }
                return m_WrappedBrowsable.IsDeleted;
            }
        }
        bool IBrowsable.SupportsMultiRelationQuery
        {
            get
            {
                return m_WrappedBrowsable.SupportsMultiRelationQuery;
            }
        }
        /// <summary>
        /// Reports exactly one base type, the wrapped object's own type info.
        /// </summary>
        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            return new IBrowsableTypeInfo[] { this.GetBrowsableType() };
        }
        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return this.GetBrowsableType().GetNameOfNameAttribute();
        }
        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return this.GetBrowsableType().GetLocalizedTypeName(plural);
        }
        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            return this.GetBrowsableType().GetLocalizedAttributeName(attributeName);
        }
        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return this.GetBrowsableType().GetIcon();
        }
        /// <summary>
        /// A fixed name that does not depend on the wrapped object's type name.
        /// </summary>
        string IBrowsableTypeInfo.TypeName
        {
            get
            {
                return "Siemens.Welrator.Lang.Documents.UI.Browsables.DocumentBrowsableTypeInfo";
            }
        }

        /// <summary>
        /// Provides the IPropertyContainer of the corresponding document browsable; other services are taken from the wrapped browsable.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (serviceType == typeof(IPropertyContainer))
            {
                // The property container comes from the document browsable rather than the handle.
                // The result is null when no document browsable matches the handle.
                IBrowsable documentBrowsable = GetDocumentBrowsableFromDocumentHandle(m_WrappedBrowsable as ICoreObject);
                return documentBrowsable?.GetService<IPropertyContainer>();
            }

            // A request for any type the wrapper implements, such as IBrowsable or
            // IBrowsableTypeInfo, returns the wrapper itself, so callers stay on the wrapper
            // rather than the wrapped object.
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            // All other services come from the wrapped object if it is a service provider;
            // otherwise the result is null.
            return (m_WrappedBrowsable as IServiceProvider)?.GetService(serviceType);
        }

        private IBrowsableTypeInfo GetBrowsableType()
        {
            return m_WrappedBrowsable.GetBrowsableType();
        }

        /// <summary>
        /// For backward mapping trial from DocumentHandle core object to corresponding DocumentBrowsable.
        /// Iterate over all document browsables of the parent folder.
        /// </summary>
        public static IBrowsable GetDocumentBrowsableFromDocumentHandle(ICoreObject documentHandle)
        {
            // A linear scan that stops at the first browsable whose ICoreObject service is the
            // same reference as the handle. If none matches, the result is null.
            IBrowsable validWrapperBrowsable = null;
            IEnumerator iEnum = GetDocumentBrowsables(documentHandle.GetParent()).GetEnumerator();
            while (iEnum.MoveNext())
            {
                IBrowsable wrapperParentBrowsable = iEnum.Current as IBrowsable;
                if (wrapperParentBrowsable != null && wrapperParentBrowsable.GetService<ICoreObject>() == documentHandle)
                {
                    validWrapperBrowsable = wrapperParentBrowsable;
                    break;
                }
            }

            return validWrapperBrowsable;
        }

        /// <summary>
        /// Gets all the document browsables of a folder.
        /// </summary>
        public static IBrowsableCollection GetDocumentBrowsables(ICoreObject folderCoreObject)
        {
            if (folderCoreObject == null)
            {
                throw new ArgumentNullException("folderCoreObject");
            }

            // The extension is loaded by DLC ID from the folder's working context. The cast throws
            // if the loaded object has another type, and a null result raises
            // InvalidOperationException.
            var extension = (IGenericBrowserBrowsingExtension)folderCoreObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.Documents.UI.Browsables.DocumentBrowsingExtension");

            if (extension == null)
            {
                throw new InvalidOperationException("Failed to load IGenericBrowserBrowsingExtension.");
            }

            // Only the single listed relation is requested; the filter, sorter and preload
            // arguments are all null.
            var result = extension.GetAdditionalChildren(folderCoreObject.GetService<IBrowsable>(), new[] { "PLCDataTypesFolderToDocumentBrowsable" }, null, null, null);

            return result;
        }

    }
}
