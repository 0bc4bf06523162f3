/*
 * Base for browsable wrappers that report a fixed type info and answer relation queries by name. A
 * query for one of the three entry type names returns the object itself, "Parent" returns the
 * owning table given at construction, and any other name returns an empty collection. Only the
 * first relation name is checked.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using System;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

    internal abstract class BrowsableBase : IBrowsable
    {
        public abstract bool IsDeleted { get; }

        public abstract bool IsLink { get; }

        private IBrowsableTypeInfo BrowsableTypeInfo { get; }

        /// <summary>
        /// Set only by the two-argument constructor; with the one-argument constructor it stays
        /// null.
        /// </summary>
        private IOpnsBrowsableVarTable Parent { get; }

        protected BrowsableBase(IBrowsableTypeInfo typeInfo)
        {
            BrowsableTypeInfo = typeInfo ?? throw new ArgumentNullException("typeInfo");
        }

        protected BrowsableBase(IBrowsableTypeInfo typeInfo, IOpnsBrowsableVarTable parent)
        {
            BrowsableTypeInfo = typeInfo ?? throw new ArgumentNullException("typeInfo");
            Parent = parent ?? throw new ArgumentNullException("parent");
        }

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return BrowsableTypeInfo;
        }

        public virtual bool SupportsMultiRelationQuery => false;

        /// <summary>
        /// Filter, sorter and preload attributes are ignored; relationNames must hold at least one
        /// element, since index zero is read unconditionally.
        /// </summary>
        public virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames[0] == "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry" ||
                relationNames[0] == "Siemens.Simatic.PlcLanguages.VatService.Openness.ForceTableEntry" ||
                relationNames[0] == "Siemens.Simatic.PlcLanguages.VatService.Openness.TableCommentEntry")
            {
                BrowsableCollection collection = new BrowsableCollection(collectionBehavior);
                collection.Add(this);
                return collection;
            }
            if (relationNames[0] == "Parent")
            {
                BrowsableCollection collection = new BrowsableCollection(collectionBehavior);
                // The parent is cast to IBrowsable, so an owner that does not implement it makes
                // this throw.
                collection.Add((IBrowsable)Parent);
                return collection;
            }
            return new BrowsableCollection(collectionBehavior);
        }
    }
}
