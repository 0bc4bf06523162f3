/*
 * Declares builders for object frame queries on one attribute of a type's attribute set. Two
 * overloads create filter expressions bound to a named query parameter and function expression:
 * one can add a filter condition, the other is scoped by a relation. The third compares the
 * attribute with a constant.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    internal interface IQueryExpressionHelper
    {
        IQueryExpression CreateFilterExpressionParameterQuery(ICoreContext context, TypeId typeId, string attributeSetName, string attributeName, string queryParameterName, string functionExpressionName, bool isFilterConditionNeeded);
        IQueryExpression CreateFilterExpressionParameterQuery(ICoreContext context, RelationId relationId, TypeId typeId, string attributeSetName, string attributeName, string queryParameterName, string functionExpressionName);
        IQueryExpression CreateEqualExpressionQuery(ICoreContext context, TypeId typeId, string attributeSetName, string attributeName, string constantExpressionObject);
    }
}
