/*
 * Builds a browsable collection of the core objects reached from a parent object by following a
 * chain of named relations, and maps a collection behavior to the matching collection flag. The
 * caller supplies two factories: one makes an iterator for the parent's object type, the other
 * makes each relation iterator. The method chains these iterators, queries the last one, and
 * limits the query to the given parent.
 */
#region Using Directives

using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;

#endregion

namespace Siemens.TechTrace.Editor.Common.Browsing
{
    public static class BrowsableCollectionTools
    {
        public static IBrowsableCollection CreateCoreObjectCollection
            (ICoreObject coreParent, string[] relationChain, CollectionFlag collectionFlag,
            Func<Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo, Iterator> createTypeIterator, 
            Func<Iterator, Siemens.Automation.ObjectFrame.Meta.IRelationInfo, Iterator> createRelationIterator)
        {
            var context = coreParent.Context;
            var meta = context.Meta;

            // There is one slot for the type iterator plus one per relation name. For example, a
            // chain of two names fills indices 0 to 2. An empty chain leaves only the type
            // iterator, which is then also the one queried.
            Iterator[] iterators = new Iterator[relationChain.Length + 1];

            int i = 0;
            Iterator iterator = createTypeIterator(coreParent.GetObjectType());
            iterators[i++] = iterator;
            foreach (var relationName in relationChain)
            {
                // Each relation iterator is built on the previous one, so the order of
                // relationChain sets the navigation path from the parent.
                iterator = createRelationIterator(iterator, meta.GetRelation(relationName));
                iterators[i++] = iterator;
            }

            ObjectReferenceExpression objRefExpr = new ObjectReferenceExpression(iterator);
            IQueryExpression queryExpr = context.CreateObjectQuery(objRefExpr, iterators, (FilterCondition)null, (SortCondition)null);

            // Because of the as cast, the result is null when the returned collection is not an
            // IBrowsableCollection.
            return context.GetCoreObjectCollection(queryExpr, new []{coreParent}, collectionFlag) as IBrowsableCollection;
        }

        public static CollectionFlag ToCollectionFlag(this BrowsableCollectionBehavior behavior)
        {
            var collectionFlag = CollectionFlag.None;

            // Any behavior value other than the two cases below maps to CollectionFlag.None.
            switch (behavior)
            {
            case BrowsableCollectionBehavior.LazyLoading:
                collectionFlag = CollectionFlag.LazyLoading;
                break;
            case BrowsableCollectionBehavior.FillCollectionAsynchronous:
                collectionFlag = CollectionFlag.FillCollectionAsynchronous;
                break;
            }

            return collectionFlag;
        }
    }
}
