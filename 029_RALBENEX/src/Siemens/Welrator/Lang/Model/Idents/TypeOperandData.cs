/*
 * TypeOperandData is a static catalogue of identifiers for one object type in the object
 * framework, plus factory methods that create objects of that type. Each factory overload passes
 * its arguments, together with the class's TypeId, to GeneratedCodeHelper, so TypeId decides the
 * kind of every object that this class creates. The other fields are RelationId values built once
 * from integer numbers by GeneratedCodeHelper.CreateRelationId. Some of them sit directly on the
 * class and the rest in the nested InRelations class. Several names appear in both lists and are
 * built from the same number, so each such pair must be changed together to stay alike.
 */
namespace Siemens.Welrator.Lang.Model.Idents
{
  /// <summary>
  /// Because the class is static, it cannot be instantiated; code reaches its factory methods and
  /// ids through the type name.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public static class TypeOperandData
  {
    /// <summary>
    /// This is the simplest overload: it creates one object from context and TypeId and passes no
    /// parent.
    /// </summary>
    public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context)
    {
      return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId);
    }

    /// <summary>
    /// Like the overload above, but it also passes parent unchanged, so the helper receives the
    /// parent at creation time.
    /// </summary>
    public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent)
    {
      return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent);
    }

    /// <summary>
    /// Adds createParams to the parent overload; all three arguments go to the helper unchanged.
    /// </summary>
    public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
    {
      return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
    }

    /// <summary>
    /// Creates a batch in one helper call instead of calling CreateInstance in a loop, and returns
    /// the collection the helper builds; count goes through without any check here.
    /// </summary>
    public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
    {
      return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count);
    }

    /// <summary>
    /// Same as the batch overload above, with createParams added as the last argument.
    /// </summary>
    public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
    {
      return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
    }

    /// <summary>
    /// This readonly field is set in the static initializer before any factory method can run, so
    /// CreateInstance never sees it unset even though it is declared below the methods. All five
    /// factory methods depend on it.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2232859);

    /// <summary>
    /// Built from the same number as InRelations.Children, so the two fields receive the same
    /// argument; editing one without the other makes them differ.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

    /// <summary>
    /// The Obsolete attribute has only a message and no error flag, so any code that uses Comment
    /// still compiles but gets compiler warning CS0618. The two string literals join into one
    /// message at compile time.
    /// </summary>
    [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, its u" +
        "se should be avoided")]
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);

    /// <summary>
    /// DerivesTo and IsDerivedFrom are both declared again in InRelations with the same numbers.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

    /// <summary>
    /// InverseConsumer here and InRelations.Consumer are built from different numbers, so they are
    /// separate fields despite the matching names.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

    /// <summary>
    /// Likewise, InverseProvider and InRelations.Provider are built from different numbers.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

    /// <summary>
    /// IsInstanceOf and IsTypeOf, like IsDerivedFrom above, also appear in InRelations with the
    /// same numbers.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

    /// <summary>
    /// Parent uses the same number as InRelations.Parent.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);

    /// <summary>
    /// TRefParent and TextualReferences are also repeated in InRelations with the same numbers.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentCoreObjectsInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236943);

    /// <summary>
    /// This is the last relation on the outer class; the fields after it are FullName and the
    /// InRelations list.
    /// </summary>
    public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236951);
    /// <summary>
    /// FullName is a fixed literal and is not taken from typeof(TypeOperandData). Renaming or
    /// moving the class leaves it unchanged, and code that matches types by this string must use
    /// this exact text.
    /// </summary>
    public static readonly string FullName = "Siemens.Simatic.Lang.Model.Idents.TypeOperandData";

    /// <summary>
    /// This nested static class holds a second list of relation ids. Its fields are set in its own
    /// static initializer, which runs the first time InRelations is used rather than when the outer
    /// class starts up. Code reaches them as TypeOperandData.InRelations.Name, which keeps them
    /// apart from outer fields with the same names.
    /// </summary>
    public static class InRelations
    {
      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

      /// <summary>
      /// SWObjectData2TypeOperandData has no field with the same name in the outer list.
      /// </summary>
      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236952);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

      /// <summary>
      /// Same number as the outer Children, so a relation can be looked up under either class name.
      /// </summary>
      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

      /// <summary>
      /// Matches the outer Parent number, as do TRefParent and TextualReferences below.
      /// </summary>
      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

      /// <summary>
      /// Unlike the outer Comment, this field has no Obsolete attribute, so using it gives no
      /// warning.
      /// </summary>
      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);

      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentCoreObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236944);

      /// <summary>
      /// ParentObject is the last id and has no field with the same name on the outer class.
      /// </summary>
      public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
    }
  }
}
