namespace Siemens.Welrator.Lang.Model.Debugging {
  using System;
  using System.Linq.Expressions;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Meta;
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public static class VarItemContainerData {
    
    /// <summary>The type id.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2234113);
    /// <summary>Create an instance of the <see cref="Siemens.Simatic.Lang.Model.Debugging.VarItemContainerData"/> class.</summary>
    /// <param name="context">The context in which the instance should be created.</param>
    /// <returns>A new instance with default values.</returns>
    public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context) {
      return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
    }
    /// <summary>Create an instance of the <see cref="Siemens.Simatic.Lang.Model.Debugging.VarItemContainerData"/> class.</summary>
    /// <param name="context">The context in which the instance should be created.</param>
    /// <param name="parent">The parent of the new instance.</param>
    /// <returns>A new instance with default values.</returns>
    public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent) {
      return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
    }
    /// <summary>Create an instance of the <see cref="Siemens.Simatic.Lang.Model.Debugging.VarItemContainerData"/> class.</summary>
    /// <param name="context">The context in which the instance should be created.</param>
    /// <param name="parent">The parent of the new instance.</param>
    /// <param name="createParams">Addiitonal parameter for the creation process.</param>
    /// <returns>A new instance with default values.</returns>
    public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams) {
      return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
    }
    /// <summary>Create an collection with instances of the <see cref="Siemens.Simatic.Lang.Model.Debugging.VarItemContainerData"/> class.</summary>
    /// <param name="context">The context in which the instance should be created.</param>
    /// <param name="parent">The parent of the new instance.</param>
    /// <param name="count">The number of instances that should be created.</param>
    /// <returns>A collection wiht the given number of instances.</returns>
    public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count) {
      return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
    }
    /// <summary>Create an collection with instances of the <see cref="Siemens.Simatic.Lang.Model.Debugging.VarItemContainerData"/> class.</summary>
    /// <param name="context">The context in which the instance should be created.</param>
    /// <param name="parent">The parent of the new instance.</param>
    /// <param name="count">The number of instances that should be created.</param>
    /// <param name="createParams">Addiitonal parameter for the creation process.</param>
    /// <returns>A collection wiht the given number of instances.</returns>
    public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams) {
      return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
    }
    
    /// <summary>The name of the type.</summary>
    public readonly static string FullName = @"Siemens.Simatic.Lang.Model.Debugging.VarItemContainerData";
    
    /// <summary>Relation 'Children'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

    /// <summary>Relation 'Comment'.</summary>
    [System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed later o" +
        "n, its use should be avoided")]
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Comment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

    /// <summary>Relation 'CoreObject2IdentContainer'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);

    /// <summary>Relation 'DerivesTo'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

    /// <summary>Relation 'Environment'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Environment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

    /// <summary>Relation 'InverseConsumer'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

    /// <summary>Relation 'InverseEntry'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

    /// <summary>Relation 'InverseInterfaceItems'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

    /// <summary>Relation 'InverseProvider'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

    /// <summary>Relation 'InverseReferences'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

    /// <summary>Relation 'InverseResourceAllocatorObjects'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

    /// <summary>Relation 'InvisiblePartInverse'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

    /// <summary>Relation 'IsDerivedFrom'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

    /// <summary>Relation 'IsInstanceOf'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

    /// <summary>Relation 'IsTypeOf'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

    /// <summary>Relation 'Parent'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

    /// <summary>Relation 'PartInverse'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

    /// <summary>Relation 'RelatedPackage'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);

    /// <summary>Relation 'ScopedLinkMaintainer'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

    /// <summary>Relation 'SourceDocument'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);

    /// <summary>Relation 'TRefParent'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

    /// <summary>Relation 'Target'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Target = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);

    /// <summary>Relation 'TextualReferences'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

    /// <summary>Relation 'UDTInstSupervisionContainer'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);

    /// <summary>Relation 'VisiblePartInverse'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

    /// <summary>Relation 'AggregatedVarItems'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedVarItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238209);

    /// <summary>Relation 'VarItemContainerParent'.</summary>
    public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId VarItemContainerParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238212);
    public static class InRelations {
      
      /// <summary>Relation 'RelatedObject'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);

      /// <summary>Relation 'InterfaceItems'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);

      /// <summary>Relation 'Consumer'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

      /// <summary>Relation 'DocumentHandleDataToCoreObject'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);

      /// <summary>Relation 'Entry'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

      /// <summary>Relation 'IdentContainerInverse'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);

      /// <summary>Relation 'Children'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

      /// <summary>Relation 'DerivesTo'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

      /// <summary>Relation 'IsDerivedFrom'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

      /// <summary>Relation 'IsInstanceOf'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

      /// <summary>Relation 'IsTypeOf'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

      /// <summary>Relation 'InverseScopedLinkMaintainer'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

      /// <summary>Relation 'InverseTarget'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

      /// <summary>Relation 'InvisibleParts'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

      /// <summary>Relation 'InverseComment'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

      /// <summary>Relation 'ParentObject'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);

      /// <summary>Relation 'Parent'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

      /// <summary>Relation 'Parts'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Parts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

      /// <summary>Relation 'Provider'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

      /// <summary>Relation 'References'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

      /// <summary>Relation 'ResourceAllocatorObjects'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

      /// <summary>Relation 'TRefParent'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

      /// <summary>Relation 'TextualReferences'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

      /// <summary>Relation 'VisibleParts'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

      /// <summary>Relation 'VarItemParent'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId VarItemParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238210);

      /// <summary>Relation 'AggregatedVarItemContainer'.</summary>
      public readonly static Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedVarItemContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238211);
    }
  }
}
