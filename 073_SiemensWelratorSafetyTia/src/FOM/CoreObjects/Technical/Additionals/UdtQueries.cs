/*
 * Finds the user data types linked to a given CPU. It builds an object query over all objects of
 * the UserTypeData type, keeping only those whose Target relation is linked to the CPU object. It
 * can narrow the result to fail-safe compliant types. The query collection is disposed before the
 * method returns, so the results are copied to a list first.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System.Collections.Generic;
    using System.Linq;
    using Automation.Core;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Meta;
    using Siemens.Automation.DomainModel;
    using Automation.ObjectFrame.Extensions;
    using Automation.ObjectFrame.Filter;
    using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
    using Siemens.Welrator.Lang.Model.Blocks;

    class UdtQueries : IUdtQueries
    {
        TypeIterator GetTypeIteratorForAllUdts(ICoreContext coreContext)
        {
            var iteratedProgBlkObjTypeEnum = coreContext.Meta.GetObjectType(UserTypeData.TypeId);
            // The iterator covers only the UserTypeData object type; the two boolean flags are
            // passed through as they are.
            return new TypeIterator(new[] {iteratedProgBlkObjTypeEnum}, true, false);
        }

        FunctionExpression GetIsLinkedToCpuFunctionExpression(TypeIterator from, ICoreObject cpuCore)
        {
            // Builds the condition IsLinked(iterated object, Target, cpuCore), which keeps only
            // objects whose Target relation points to this CPU.
            return FunctionExpression.Create(
                CoreObjectFunction.IsLinked.ToString(),
                new ObjectReferenceExpression(from),
                new ConstantExpression(CoreObject.Target),
                new ConstantExpression(cpuCore));
        }

        public IEnumerable<ICoreObject> GetQueryForAllUdts(ICoreObject cpuCore, bool onlyFUdts)
        {
            var coreContext = cpuCore.Context;
            var from = this.GetTypeIteratorForAllUdts(coreContext);
            var sel = new ObjectReferenceExpression(from);
            var haveThisCpuAsDevice = this.GetIsLinkedToCpuFunctionExpression(from, cpuCore);
            var fil = new FilterCondition(coreContext, haveThisCpuAsDevice);
            using (var colledUDTs = this.GetObjectQuery(coreContext, sel, from, fil, 0))
            {
                // OfType and Where are lazy, so the ToList below must run before the using block
                // disposes the collection.
                var types = colledUDTs.OfType<ICoreObject>();
                if (onlyFUdts)
                {
                    types = types.Where(IsFailsafeUdt);
                }

                return types.ToList();
            }
        }

        bool IsFailsafeUdt(ICoreObject coreObject)
        {
            // A type counts as fail-safe only when its IFailSafe attribute set reports
            // IsFailsafeCompliant.
            return coreObject.GetAttributeSet<IFailSafe>().IsFailsafeCompliant;
        }

        ICoreObjectCollection GetObjectQuery(ICoreContext coreContext, ObjectReferenceExpression select,
            TypeIterator from, FilterCondition filter, CollectionFlag collectionFlag)
        {
            // The fourth argument of CreateObjectQuery is passed as null.
            var objectQuery = coreContext.CreateObjectQuery(select, from, filter, null);
            return coreContext.GetCoreObjectCollection(objectQuery, collectionFlag, true);
        }
    }
}
