/*
 * Finds a controller target by name with an object query on the core context. The constructor
 * resolves the controller target's type info and core attribute set once. Each lookup builds a
 * query that filters that type by an equal Name. The object is returned only when exactly one
 * match is found.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class QueryBasedControllerTargetLookup : IControllerTargetLookup
    {
        private readonly IAttributeSetInfo m_CoreAttributeSetInfo;
        private readonly ICoreContext m_CoreContext;
        private readonly IObjectTypeInfo m_ControllerTargetTypeInfo;

        public QueryBasedControllerTargetLookup(ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException("coreContext");
            }

            m_CoreContext = coreContext;
            // These meta objects are resolved once and reused by every lookup.
            m_ControllerTargetTypeInfo = m_CoreContext.Meta.GetObjectType(S7ControllerTargetData.TypeId);
            m_CoreAttributeSetInfo = m_ControllerTargetTypeInfo.MetaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName);
        }

        ICoreObject IControllerTargetLookup.FindControllerTargetByName(string name)
        {
            var typeIterator = new TypeIterator(m_ControllerTargetTypeInfo, false, false);
            var objectReferenceExpression = new ObjectReferenceExpression(typeIterator, m_CoreAttributeSetInfo);
            var filterCondition = new FilterCondition(m_CoreContext,
                new EqualExpression(
                    new AttributeReferenceExpression(m_CoreContext, typeof(ICoreAttributes), "Name", typeIterator),
                    new ConstantExpression(name ?? string.Empty)));

            var query = m_CoreContext.CreateObjectQuery(objectReferenceExpression, typeIterator, filterCondition, SortCondition.Empty);

            // The collection is disposed on exit. The single element is taken out of it before
            // disposal.
            using (var result = m_CoreContext.GetCoreObjectCollection(query))
            {
                // No match and several matches both give null. For example, two targets with the
                // same name make the result ambiguous, so nothing is returned.
                return result.Count == 1 ? result[0] : null;
            }
        }
    }
}
