/*
 * Builds object queries against a core context's persistence that select objects of a type, or
 * objects reached through a relation. Each query filters them by one attribute, looked up by
 * attribute set name and attribute name. The filter is either a named function applied to the
 * attribute, a query parameter and a constant false, or an equality test against a constant
 * string. Callers reach the single lazily created instance through Instance.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    internal class QueryExpressionHelper : IQueryExpressionHelper
    {
        private static IQueryExpressionHelper s_Instance;

        /// <summary>
        /// Created on first access and reused for every later call.
        /// </summary>
        public static IQueryExpressionHelper Instance => s_Instance ?? (s_Instance = new QueryExpressionHelper());

        private QueryExpressionHelper()
        {
        }

        /// <summary>
        /// The query selects objects through a descendant iterator over typeId. When
        /// isFilterConditionNeeded is true, no condition is built and null is passed as the filter.
        /// </summary>
        public IQueryExpression CreateFilterExpressionParameterQuery(ICoreContext context,
            TypeId typeId, string attributeSetName, string attributeName,
            string queryParameterName, string functionExpressionName, bool isFilterConditionNeeded)
        {
            var meta = context.Meta;
            var typeIterator = CreateDescendantIterator(context, typeId, meta);

            var objRef              = new ObjectReferenceExpression(typeIterator);
            var filterConditionExpr =
                CreateFilterExpressionFilterCondition(context, attributeSetName, attributeName, queryParameterName,
                    functionExpressionName, meta, typeIterator, isFilterConditionNeeded);
            // This overload goes through context.CreateObjectQuery, while the other two call
            // context.Persistence.CreateObjectQuery.
            return context.CreateObjectQuery(objRef, typeIterator, filterConditionExpr, null);
        }

        public IQueryExpression CreateFilterExpressionParameterQuery(
          ICoreContext context, RelationId relationId, TypeId typeId, string attributeSetName, string attributeName,
          string queryParameterName, string functionExpressionName)
        {
            var meta = context.Meta;
            var iters = CreateRelationIterator(relationId, typeId, meta);

            // Index 1 is the relation iterator, so the result objects and the filter attribute
            // both come from the related end, not from the starting type.
            var objRef = new ObjectReferenceExpression(iters[1]);
            var filterConditionExpr =
                CreateFilterExpressionFilterCondition(context, attributeSetName, attributeName, queryParameterName,
                    functionExpressionName, meta, iters[1], false);

            // Both iterators are passed, so the query walks from the type into the relation.
            return context.Persistence.CreateObjectQuery(objRef, iters, filterConditionExpr, null);
        }

        public IQueryExpression CreateEqualExpressionQuery(ICoreContext context,
            TypeId typeId, string attributeSetName, string attributeName,
           string constantExpressionObject)
        {
            var meta = context.Meta;
            var typeIterator = new DescendantIterator(new[] { meta.GetObjectType(typeId) }, context);

            var objRef              = new ObjectReferenceExpression(typeIterator);
            var filterConditionExpr = CreateEqualityExpressionFilterCondition(context, attributeSetName, attributeName, constantExpressionObject, meta, typeIterator);

            return context.Persistence.CreateObjectQuery(objRef, typeIterator, filterConditionExpr, null);
        }

        private Iterator CreateDescendantIterator(ICoreContext context, TypeId typeId, IMetaInfo meta)
        {
            return new DescendantIterator(new[] { meta.GetObjectType(typeId) }, context);
        }

        /// <summary>
        /// Returns a two-element chain: element 0 iterates objects of typeId, and element 1 follows
        /// relationId starting from element 0.
        /// </summary>
        private Iterator[] CreateRelationIterator(RelationId relationId, TypeId typeId, IMetaInfo meta)
        {
            var iters = new Iterator[2];
            iters[0] = new TypeIterator(meta.GetObjectType(typeId), false, true);
            iters[1] = new RelationIterator(iters[0], meta.GetRelation(relationId));
            return iters;
        }

        private FilterCondition CreateFilterExpressionFilterCondition(
            ICoreContext context, string attributeSetName, string attributeName,
            string queryParameterName, string functionExpressionName, IMetaInfo meta, Iterator from, bool isFilterConditionNeeded)
        {
            FilterCondition filterCondition = null;
            if (!isFilterConditionNeeded)
            {
                // The attribute is resolved through the attribute set's indexer, so both names
                // must exist in the meta information.
                var attrExpr = new AttributeReferenceExpression(meta.GetAttributeSet(attributeSetName).Attributes[attributeName], from);
                // The parameter is referenced only by name, so the value is not fixed in the
                // expression.
                var paramExpr = new ParameterExpression(new QueryParameter(queryParameterName));
                var boolExpr  = new ConstantExpression(false);

                // The function receives three arguments in this order: the attribute, the named
                // parameter and a constant false.
                var funcExpr = FunctionExpression.Create(functionExpressionName, new FilterExpression[] { attrExpr, paramExpr,
                boolExpr });

                filterCondition = new FilterCondition(context, funcExpr);
            }

            return filterCondition;
        }

        private FilterCondition CreateEqualityExpressionFilterCondition(
            ICoreContext context,
            string attributeSetName, string attributeName,
            string constantExpressionObject,
            IMetaInfo meta, Iterator from)
        {
            var attrExpr = new AttributeReferenceExpression(meta.GetAttributeSet(attributeSetName).Attributes[attributeName], from);
            // The string is compared as a constant against the attribute read from the iterator's
            // objects.
            var constExpr = new ConstantExpression(constantExpressionObject);

            var expEquals = new EqualExpression(attrExpr, constExpr);
            return new FilterCondition(context, expEquals);
        }
    }
}
