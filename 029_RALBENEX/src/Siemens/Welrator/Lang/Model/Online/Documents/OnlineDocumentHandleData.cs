namespace Siemens.Welrator.Lang.Model.Online.Documents
{
  // Usings
  using System;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Private;
  using Siemens.Automation.ObjectFrame.Meta;

  // Interface of class Siemens.Welrator.Lang.Model.Online.Documents.OnlineDocumentHandleData
  [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public static class OnlineDocumentHandleData
  {
    // Creates an instance of OnlineDocumentHandleData
    public static ICoreObject CreateInstance(ICoreContext context)
    {
      return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
    }
    public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
    {
      return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
    }

    public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
    {
      return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
    }

    public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
    {
      return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
    }

    public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
    {
      return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
    }
    // Id of ObjectType OnlineDocumentHandleData
    public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2235907);
    // Type-independent Ids of Relations "AggregatingFolder"/"AggregatedElements", which may be used for any kind of object, especially for custom references
    public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);
    // Relations
    // Id of Relation "Children"/"Parent"
    public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
    // Id of Relation "Comment"/"Owner"
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
    // Id of Relation 
    public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
    // Id of Relation "DerivesTo"/"IsDerivedFrom"
    public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
    // Id of Relation "Environment"/"Contained"
    public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
    // Id of Relation "InverseConsumer"/"Consumer"
    public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
    // Id of Relation "InverseEntry"/"Entry"
    public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
    // Id of Relation "InverseInterfaceItems"/"InterfaceItems"
    public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
    // Id of Relation "InverseProvider"/"Provider"
    public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
    // Id of Relation "InverseReferences"/"References"
    public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
    // Id of Relation "InverseResourceAllocatorObjects"/"ResourceAllocatorObjects"
    public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
    // Id of Relation "InvisiblePartInverse"/"InvisibleParts"
    public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
    // Id of Relation "IsDerivedFrom"
    public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
    // Id of Relation "IsInstanceOf"/"HasInstance"
    public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
    // Id of Relation "IsTypeOf"/"HasType"
    public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
    // Id of Relation "Parent"/"Children"
    public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
    // Id of Relation "PartInverse"/"Parts"
    public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
    // Id of Relation "RelatedPackage"/"RelatedObject"
    public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
    // Id of Relation "ScopedLinkMaintainer"/"InverseScopedLinkMaintainer"
    public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
    // Id of Relation "SourceDocument"
    public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
    // Id of Relation "TRefParent"/"TextualReferences"
    public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
    // Id of Relation "Target"/"InverseTarget"
    public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
    // Id of Relation "TextualReferences"/"TRefParent"
    public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
    // Id of Relation "UDTInstSupervisionContainer"
    public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
    // Id of Relation "VisiblePartInverse"/"VisibleParts"
    public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
    // Id of Relation "DocumentHandleDataToCoreObject"
    public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
    // The full name of ObjectType OnlineDocumentHandleData
    public static readonly string FullName = "Siemens.Welrator.Lang.Model.Online.Documents.OnlineDocumentHandleData";

    // InRelations to the current type
    // ("Reference" InRelations to a companion type are omitted here, since they don't depend on this type)
    public static class InRelations
    {
      // Related InRelation:
      // Id of OutRelation "RelatedPackage"/"RelatedObject"
      public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
      // Child InRelation:
      // Id of OutRelation "InterfaceItems"/"InverseInterfaceItems"
      public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
      // Part InRelation:
      // Id of OutRelation "AggregatingFolder"/"AggregatedElements"
      public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);
      // Id of OutRelation "InverseConsumer"/"Consumer"
      public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
      // Id of OutRelation "ScopedLinkMaintainer"/"InverseScopedLinkMaintainer"
      public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
      // Id of OutRelation "InverseProvider"/"Provider"
      public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
      // Id of OutRelation "InverseEntry"/"Entry"
      public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
      // Id of OutRelation "InvisiblePartInverse"/"InvisibleParts"
      public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
      // Id of OutRelation "PartInverse"/"Parts"
      public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
      // Id of OutRelation "VisiblePartInverse"/"VisibleParts"
      public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
      // Child InRelation:
      // Id of OutRelation "Parent"/"Children"
      public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
      // Id of OutRelation "IsDerivedFrom"/"DerivesTo"
      public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
      // Id of OutRelation "IsDerivedFrom"
      public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
      // Id of OutRelation "IsInstanceOf"/"HasInstance"
      public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
      // Id of OutRelation "IsTypeOf"/"HasType"
      public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
      // Id of OutRelation "Parent"/"Children"
      public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
      // Id of OutRelation "SourceDocument"
      public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
      // Id of OutRelation "TRefParent"/"TextualReferences"
      public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
      // Child InRelation:
      // Id of OutRelation "TextualReferences"/"TRefParent"
      public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
      // Id of OutRelation "Target"/"InverseTarget"
      public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
      // Id of OutRelation "Comment"/"Owner"
      public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
      // Id of OutRelation "InverseReferences"/"References"
      public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
      // Id of OutRelation "InverseResourceAllocatorObjects"/"ResourceAllocatorObjects"
      public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
      // Id of OutRelation "DocumentHandleDataToCoreObject"
      public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
      // Id of OutRelation 
      public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
      // Id of OutRelation "UDTInstSupervisionContainer"
      public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
    }
  }
}
