/*
 * Wraps the browsable of a class element shown inside a DB instance. A query for the single
 * relation "Parent" answers with the navigation object, and every other query goes to the wrapped
 * browsable. The wrapper also serves as the clipboard source: a copy first delegates to the class
 * block's own clipboard source, then registers this object as IOOPClipboardData, so a consumer can
 * read the parent DB and the element name. Cut is refused, and a drag is treated as a copy.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.BusinessRules;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox.InSession;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OOP {
    /// <summary>
    /// The goal of this class is to wrap an IBrowsable object of a class block member
    /// and redirecting the navigation to the parent DB object.
    /// Note that a browsable object of an instance of a class block looks exactly like the
    /// the browsable of the class element, but the browsable has to redirect the the navigation
    /// to the parent DB (normal block member).
    /// </summary>
    internal class ClassInstanceMemberBrowsable : IBrowsable, IServiceProvider, IClipboardSource, IOOPClipboardData {
        const string c_NamePropertyAdapter = "Name";

        private readonly ICoreObject m_NavigationObject;
        private readonly IBrowsable m_ChildBrowsable;
        /// <summary>
        /// Source of the standard clipboard copy; its core object is asked for IClipboardSource on
        /// each copy.
        /// </summary>
        private IClassBlock m_ClassBlock;

        /// <summary>
        /// All three arguments are required, so later members can use the fields without null
        /// checks.
        /// </summary>
        public ClassInstanceMemberBrowsable(ICoreObject navigationObject, IBrowsable childBrowsable, IClassBlock classBlock) {
            if(navigationObject == null) { 
                throw new ArgumentNullException(nameof(navigationObject)); 
            }

            if(childBrowsable == null) { 
                throw new ArgumentNullException(nameof(childBrowsable)); 
            }

            if(classBlock == null) {
                throw new ArgumentNullException(nameof(classBlock));
            }

            m_NavigationObject = navigationObject;
            m_ClassBlock = classBlock;
            m_ChildBrowsable = childBrowsable;
        }

        #region Implementation of IServiceProvider

        /// <summary>
        /// IClipboardSource requests are answered by this wrapper so copies go through
        /// ProvideCopyData below. Other services come from the wrapped browsable when it is a
        /// service provider; otherwise the result is null.
        /// </summary>
        public object GetService(Type serviceType) {
            if (serviceType == typeof(IClipboardSource)) {
                //transform data to new type
                return this;
            }
            if (m_ChildBrowsable is IServiceProvider) {
                return ((IServiceProvider) m_ChildBrowsable).GetService(serviceType);
            }
            return null;
        }

        #endregion

        #region Implementation of IBrowsable

        /// <summary>
        /// Deletion state, link state, multi-relation support and type info are passed straight
        /// through to the wrapped browsable.
        /// </summary>
        bool IBrowsable.IsDeleted {
            get {
                return m_ChildBrowsable.IsDeleted;
            }
        }

        bool IBrowsable.IsLink {
            get {
                return m_ChildBrowsable.IsLink;
            }
        }

        bool IBrowsable.SupportsMultiRelationQuery {
            get {
                return m_ChildBrowsable.SupportsMultiRelationQuery;
            }
        }

        IBrowsableTypeInfo IBrowsable.GetBrowsableType() {
            return m_ChildBrowsable.GetBrowsableType();
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
                                                          string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior) {
            // Only a query for exactly one relation named "Parent" is redirected. For example,
            // {"Parent"} returns a one-item collection holding the navigation object, while
            // {"Parent", "Items"} goes to the wrapped browsable. Filter, sorter, preload
            // attributes and collection behavior play no part in the redirected case.
            if (relationNames != null && relationNames.Length == 1 && relationNames[0].Equals("Parent")) {
                //ClassInstanceMember<->DB
                BrowsableCollection result = new BrowsableCollection();
                // If the navigation object does not implement IBrowsable, the as-cast adds null as
                // the single item.
                result.Add(m_NavigationObject as IBrowsable);
                return result;
            }

            return m_ChildBrowsable.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
        }

        #endregion

        #region Implementation of IClipboardSource

        /// <summary>
        /// Cut is never offered, which matches ProvideCutData throwing NotSupportedException.
        /// </summary>
        public bool CanCut {
            get {
                return false;
            }
        }

        public bool CanCopy {
            get {
                return true;
            }
        }

        private IClipboardSource GetStandardClipboardSource() {
            return ((IBusinessLogicObject) m_ClassBlock).CoreObject.GetService(typeof(IClipboardSource)) as IClipboardSource;
        }

        /// <summary>
        /// Copy data is built in two steps: the class block's standard clipboard data if a source
        /// exists, then this object under IOOPClipboardData in the shared data object. With no
        /// standard source, only the OOP data is set.
        /// </summary>
        public void ProvideCopyData(IFormatterCache formatterCache, bool byRef) {
            //Add standard copy of block
            IClipboardSource standardClipboardSource = GetStandardClipboardSource();
            if (standardClipboardSource != null) {
                standardClipboardSource.ProvideCopyData(formatterCache, byRef);
            }
            
            //add constraint information
            formatterCache.SharedDataObject.SetData( typeof(IOOPClipboardData), this);

        }

        public void ProvideCutData(IFormatterCache formatterCache, bool byRef) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A drag always provides copy data by reference and reports Copy as the only effect.
        /// </summary>
        public DragDropEffects DoBeginDrag(IFormatterCache formatterCache) {
            ProvideCopyData(formatterCache, true);
            return DragDropEffects.Copy;
        }

        #endregion

        #region Implementation of IOOPClipboardData
        /// <summary>
        /// Returns the navigation object only when its type is DataBlockData; any other type gives
        /// null.
        /// </summary>
        public ICoreObject ParentDB {
            get {
                //ClassInstanceMember<->DB
                if (!m_NavigationObject.IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Blocks.DataBlockData))) {
                    return null;
                }
                return m_NavigationObject;
            }
        }

        /// <summary>
        /// The property container is found through GetService, which forwards to the wrapped
        /// browsable. The property named by the browsable type's name attribute is then read. The
        /// result is null when there is no container, no such adapter, or the value is not a
        /// string.
        /// </summary>
        public string ClassElementName {
            get {
                IPropertyContainer propertyContainer = GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (propertyContainer != null) {

                    string nameProperty = m_ChildBrowsable.GetBrowsableType().GetNameOfNameAttribute();
                    IPropertyAdapter propertyAdapter = propertyContainer[nameProperty];
                    return propertyAdapter?.PropertyValue as string;
                }
                return null;
            }
        }
        #endregion
    }
}
