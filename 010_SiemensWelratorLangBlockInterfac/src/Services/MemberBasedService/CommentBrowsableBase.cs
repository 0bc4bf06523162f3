/*
 * Base for browsable wrappers around a single interface comment. It keeps the core object that
 * hosts the comments, delegates text browsing to the wrapped base browsable, and adds property
 * lookup, ordering and related-object browsing on top. A derived class supplies the comment
 * attribute through Value and resolves property adapters through OnGetPropertyAdapter. The public
 * indexer, the IPropertyContainer service returned by GetService and the Category relation all
 * route through those two members. Identity is the pair of host object Id and the base browsable's
 * text, and CompareTo, Equals and GetHashCode all use that same pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.Services.MemberBasedService
{
    /// <summary>
    /// A base class for interface comments
    /// </summary>

    public abstract class CommentBrowsableBase : CustomTextBrowsableBase, IBrowsable, System.IComparable<IBrowsable>, IPropertyContainer
    {
        /// <summary>
        /// Core object holding the comments part; never null after construction, and its Id is the
        /// first key for ordering, equality and hashing.
        /// </summary>
        private readonly ICoreObject m_InterfaceCommentsPartData;

        /// <summary>
        /// Comment attribute of this entry; when it is null the Category relation yields nothing.
        /// </summary>
        protected abstract CoreTextAttribute Value { get; }
        /// <summary>
        /// Called by the indexer with a non-null name; returning null means the property is not
        /// offered.
        /// </summary>
        protected abstract IPropertyAdapter OnGetPropertyAdapter(string name);

        protected CommentBrowsableBase(IBrowsable baseBrowsable, ICoreObject hostObject)
            : base(baseBrowsable)
        {
            if (hostObject == null)
            {
                throw new System.ArgumentNullException("hostObject");
            }
            m_InterfaceCommentsPartData = hostObject;
        }

        protected ICoreObject InterfaceCommentsPartData
        {
            get
            {
                return m_InterfaceCommentsPartData;
            }
        }

        /// <summary>
        /// Answers IPropertyContainer with this instance so callers that look up services reach the
        /// indexer; all other requests go to the base class.
        /// </summary>
        protected override object GetService(System.Type serviceType)
        {
            if (typeof(IPropertyContainer) == serviceType)
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        // IPropertyContainer

        public IPropertyAdapter this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                return OnGetPropertyAdapter(name);
            }
        }

        /// <summary>
        /// Lists no names; adapters are only reachable by asking the indexer for a specific name.
        /// </summary>
        IList<string> IPropertyContainer.Properties
        {
            get
            {
                return new string[] { };
            }
        }

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        // IComparable<IBrowsable>

        int System.IComparable<Automation.Basics.Browsing.IBrowsable>.CompareTo(IBrowsable other)
        {
            // Anything that is not a comment wrapper, including null, sorts after this one, so it
            // never compares equal to it.
            var myOther = other as CommentBrowsableBase;
            if (myOther == null)
            {
                return 1;
            }
            int cmp = ((IComparable<ObjectId>)InterfaceCommentsPartData.Id).CompareTo(myOther.InterfaceCommentsPartData.Id);
            if (0 != cmp)
            {
                return cmp;
            }
            // Equal host Ids fall back to an ordinal, culture-independent comparison of the base
            // browsables' text.
            cmp = String.Compare(BaseBrowsable.ToString(), myOther.BaseBrowsable.ToString(), StringComparison.Ordinal);
            return cmp;
        }

        // overriden System.Object methods

        public override bool Equals(object obj)
        {
            // Equality is defined as CompareTo returning 0, so it follows the same two keys.
            return ((System.IComparable<Automation.Basics.Browsing.IBrowsable>)this).CompareTo(obj as Automation.Basics.Browsing.IBrowsable) == 0;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (IdHash * 397) ^ textHash, built
            // from the same keys Equals uses, which keeps equal objects on equal hashes.
            return InterfaceCommentsPartData.Id.GetHashCode() * 397 ^ BaseBrowsable.ToString().GetHashCode();
        }

        // IBrowsable

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null)
            {
                throw new System.ArgumentNullException("relationNames");
            }

            IList<IBrowsable> browsables = new List<IBrowsable>();
            // Only the names Parent and Category add anything; unknown names are passed over, and
            // a name listed twice adds its object twice.
            foreach (string relationName in relationNames)
            {
                if (relationName == "Parent")
                {
                    // The Parent relation is the host object's parent, included when there is no
                    // filter or the filter accepts it.
                    if (filter == null || filter.MatchesFilter((IBrowsable)m_InterfaceCommentsPartData.GetParent()))
                    {
                        browsables.Add((IBrowsable)m_InterfaceCommentsPartData.GetParent());
                    }
                }
                else if (relationName == "Category")
                {
                    // The category is resolved from the comment attribute against the host object;
                    // a missing attribute or a category that is not browsable is skipped.
                    var category = Value?.GetCategory(m_InterfaceCommentsPartData) as IBrowsable;
                    if (category != null)
                    {
                        if (filter == null || filter.MatchesFilter(category))
                        {
                            browsables.Add(category);
                        }
                    }
                }
            }

            return new BrowsableCollection(browsables.ToArray(), sorter, filter, collectionBehavior);
        }
    }
}
