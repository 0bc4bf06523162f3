/*
 * Builds object-framework queries that collect the code blocks and data blocks linked to a given
 * CPU or software unit, optionally narrowed to failsafe blocks. Each public method picks a link
 * condition, either to a CPU through CoreObject.Target or to a software unit through the base-unit
 * attribute. It passes that condition as a delegate to one of two private builders. Each builder
 * creates a type iterator over both block types, a select over that iterator and a filter, then
 * runs the query in the core context of the given object. The filter is the ISLINKED check alone,
 * or that check combined by logical AND with IsFailSafe equal to true.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Filter;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Welrator.Lang.Model.Blocks;

  internal class BlockQueries : IBlockQueries
  {
    /// <summary>
    /// Iterates the code-block and data-block types together, so every query here returns both
    /// kinds of blocks in one collection.
    /// </summary>
    private TypeIterator GetTypeIteratorForAllBlocks(ICoreContext coreContext)
    {
      return new TypeIterator(new IObjectTypeInfo[]
          {
            coreContext.Meta.GetObjectType(CodeBlockData.TypeId),
            coreContext.Meta.GetObjectType(DataBlockData.TypeId)
          },
          true,
          false);
    }

    /// <summary>
    /// The filter holds for a block whose Target link points at the given CPU core object. The
    /// iterator passed in is the one the query selects from, so the condition refers to each
    /// selected block.
    /// </summary>
    private FunctionExpression GetIsLinkedToCpuFunctionExpression(TypeIterator from, ICoreObject cpuCore)
    {
      return FunctionExpression.Create("ISLINKED", new FilterExpression[]
          {
            new ObjectReferenceExpression(from),
            new ConstantExpression(CoreObject.Target),
            new ConstantExpression(cpuCore)
          });
    }

    /// <summary>
    /// Uses the same ISLINKED check as the CPU variant, but through the base-unit attribute of the
    /// software-object element, so it matches blocks linked to the given software unit.
    /// </summary>
    private FunctionExpression GetIsLinkedToSwUnitFunctionExpression(TypeIterator from, ICoreObject swUnitCore)
    {
#pragma warning disable 618
      return FunctionExpression.Create("ISLINKED", new FilterExpression[]
          {
            new ObjectReferenceExpression(from),
            new ConstantExpression(Automation.DomainModel.SWObjectData.SWObjectData_IUnitElementAttributes_BaseUnitData),
            new ConstantExpression(swUnitCore)
          });
#pragma warning restore 618
    }

    /// <summary>
    /// Creates the query from select, from and filter with no fourth argument, and returns the
    /// resulting collection according to collectionFlag.
    /// </summary>
    private ICoreObjectCollection GetObjectQuery(ICoreContext coreContext, ObjectReferenceExpression select, TypeIterator from, FilterCondition filter, CollectionFlag collectionFlag)
    {
      IQueryExpression selectQuery = coreContext.CreateObjectQuery(select, from, filter, null);
      return coreContext.GetCoreObjectCollection(selectQuery, collectionFlag, true);
    }

    /// <summary>
    /// Defaults to CollectionFlag.Clone, like the other public queries.
    /// </summary>
    public ICoreObjectCollection GetQueryForAllBlocks(ICoreObject cpuCore, CollectionFlag collectionFlag = CollectionFlag.Clone)
    {
      return this.GetQueryForAllLinkedBlocksOf(cpuCore, this.GetIsLinkedToCpuFunctionExpression, collectionFlag);
    }

    public ICoreObjectCollection GetQueryForAllFBlocks(ICoreObject cpuCore, CollectionFlag collectionFlag = CollectionFlag.Clone)
    {
      return this.GetQueryForAllLinkedFBlocksOf(cpuCore, this.GetIsLinkedToCpuFunctionExpression, collectionFlag);
    }

    public ICoreObjectCollection GetQueryForAllBlocksOfSwUnit(ICoreObject swUnitCore, CollectionFlag collectionFlag = CollectionFlag.Clone)
    {
      return this.GetQueryForAllLinkedBlocksOf(swUnitCore, this.GetIsLinkedToSwUnitFunctionExpression, collectionFlag);
    }

    public ICoreObjectCollection GetQueryForAllFBlocksOfSwUnit(ICoreObject swUnitCore, CollectionFlag collectionFlag = CollectionFlag.Clone)
    {
      return this.GetQueryForAllLinkedFBlocksOf(swUnitCore, this.GetIsLinkedToSwUnitFunctionExpression, collectionFlag);
    }

    /// <summary>
    /// Takes the context from the given core object, so the query runs in the context that object
    /// belongs to. The delegate supplies only the link condition, which keeps the CPU and
    /// software-unit variants otherwise identical.
    /// </summary>
    private ICoreObjectCollection GetQueryForAllLinkedBlocksOf(ICoreObject core, System.Func<TypeIterator, ICoreObject, FunctionExpression> getIsLinkedToFunctionExpression, CollectionFlag collectionFlag = CollectionFlag.Clone)
    {
      ICoreContext coreContext = core.Context;
      TypeIterator from = this.GetTypeIteratorForAllBlocks(coreContext);
      ObjectReferenceExpression select = new ObjectReferenceExpression(from);
      FunctionExpression isLinkedExpr = getIsLinkedToFunctionExpression(from, core);
      FilterCondition filter = new FilterCondition(coreContext, isLinkedExpr);
      return this.GetObjectQuery(coreContext, select, from, filter, collectionFlag);
    }

    /// <summary>
    /// Works like GetQueryForAllLinkedBlocksOf, but the filter ANDs the link condition with
    /// IsFailSafe equal to true, so non-failsafe blocks linked to the same object are left out.
    /// </summary>
    private ICoreObjectCollection GetQueryForAllLinkedFBlocksOf(ICoreObject core, System.Func<TypeIterator, ICoreObject, FunctionExpression> getIsLinkedToFunctionExpression, CollectionFlag collectionFlag = CollectionFlag.Clone)
    {
      ICoreContext coreContext = core.Context;
      TypeIterator from = this.GetTypeIteratorForAllBlocks(coreContext);
      ObjectReferenceExpression select = new ObjectReferenceExpression(from);
      FunctionExpression isLinkedExpr = getIsLinkedToFunctionExpression(from, core);
      EqualExpression isFailsafeEqualsTrueExpr = this.GetEqualExpressionForIsFailsafeEqualsTrue(coreContext, from);
      FilterCondition filter = new FilterCondition(coreContext, new LogicalAndExpression(isLinkedExpr, isFailsafeEqualsTrueExpr));
      return this.GetObjectQuery(coreContext, select, from, filter, collectionFlag);
    }

    /// <summary>
    /// Compares the IsFailSafe attribute of the IFailSafe attribute set, which is found by the
    /// interface's full type name, with a query parameter named IsFailSafe bound to true.
    /// </summary>
    private EqualExpression GetEqualExpressionForIsFailsafeEqualsTrue(ICoreContext coreContext, TypeIterator from)
    {
      AttributeReferenceExpression leftOperand = new AttributeReferenceExpression(this.GetAttributeInfo(typeof(IFailSafe).FullName, "IsFailSafe", coreContext), from);
      ParameterExpression rigthOperand = new ParameterExpression(new QueryParameter("IsFailSafe", true));

      return new EqualExpression(leftOperand, rigthOperand);
    }

    /// <summary>
    /// Looks up the attribute set by name in the context metadata, then looks up the attribute by
    /// name within that set.
    /// </summary>
    private IAttributeInfo GetAttributeInfo(string attributeSet, string attribute, ICoreContext coreContext)
    {
      return coreContext.Meta.GetAttributeSet(attributeSet).Attributes[attribute];
    }
  }
}
