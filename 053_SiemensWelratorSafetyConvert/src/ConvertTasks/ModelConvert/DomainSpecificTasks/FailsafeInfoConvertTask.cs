/*
 * Converts FailsafeInfoExtension objects by moving their content onto the related FailsafeInfo,
 * reached through the FailsafeInfoExtensionToFailsafeInfo relation. The foreign expando part
 * relocates FInfoToFEtLISchema and FInfoToFCtrlRuntime to Model.IFailsafeInfo members named by
 * FailsafeInfo constants. The object-type part moves no attributes. Instead it transforms four
 * relations of the extension, Control1, Control2, ControlD and SystemInfo, into matching
 * FailsafeInfo relations. Every description builds its own resolver over that same relation.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Model;
using Simatic = Siemens.Welrator;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
  class FailsafeInfoConvertTask : ModelRelocatorBaseTask
  {
    //Old Source --> Old Target --> New Target
    //FailsafeInfo -> --> FailsafeInfoExtension -> AttributeRef (DELETED IN CONVERSION) --> AttributeGroup ---- --> Attribute.FInfoToFEtLISchema: FailsafeInfoToFEtLISchemaCodeBlock
    //                                                                                                                            |--> Attribute.FInfoToFCtrlRuntime: FailsafeInfoToFCtrlRuntimeCodeBlock

    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
    {
      // The list is filled eagerly, in contrast with the iterator-based tasks, so all descriptions
      // and resolvers are created as soon as the method runs.
      var expandoTransformDescs = 
        new List<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>>();

      // In both entries the last argument is a Model.FailsafeInfo constant rather than a name
      // string, as the other tasks in this folder use. For example, the expando entry
      // "FInfoToFEtLISchema" is placed on FailsafeInfoToFEtLISchemaCodeBlock.
      expandoTransformDescs.Add(new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension),
          typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeInfoExtensionExpando),
          new List<IExpandoAttributeRelocateTransformDesc>{
            new ExpandoAttributeRelocateTransformDesc(
              typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfo),
              new SourceToTargetRelationResolver(new []{Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo}),
              typeof(Model.IFailsafeInfo),
              "FInfoToFEtLISchema",
              Model.FailsafeInfo.FailsafeInfoToFEtLISchemaCodeBlock
            ),
            new ExpandoAttributeRelocateTransformDesc(
              typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfo),
              new SourceToTargetRelationResolver(new []{Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo}),
              typeof(Model.IFailsafeInfo),
              "FInfoToFCtrlRuntime",
              Model.FailsafeInfo.FailsafeInfoToFCtrlRuntimeCodeBlock
            ),
          })
        );

      return expandoTransformDescs;
    }

    protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
    {
      var objectTypeTransformDescs =
        new List<IObjectTypeTransformDesc>();

      // The attribute list is empty, so no plain attributes move. Each RelationTransformDesc pairs
      // an old extension relation with a new FailsafeInfo relation. For example, Control1 becomes
      // FailsafeInfoToControl1CodeBlock, while SystemInfo becomes
      // FailsafeInfoToSystemInfoDataBlock, a data block relation rather than a code block one.
      objectTypeTransformDescs.Add(
      new ObjectTypeTransformDesc(
      typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension),
      typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeInfoExtension),
      new List<IAttributeRelocateTransformDesc>(),
      new List<IRelationTransformDesc>
      {
        new RelationTransformDesc(
          new SourceToTargetRelationResolver(new []{Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo}),
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfo),
          Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.Control1,
          Model.FailsafeInfo.FailsafeInfoToControl1CodeBlock
        ),
          new RelationTransformDesc(
          new SourceToTargetRelationResolver(new []{Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo}),
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfo),
          Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.Control2,
          Model.FailsafeInfo.FailsafeInfoToControl2CodeBlock
        ),
          new RelationTransformDesc(
          new SourceToTargetRelationResolver(new []{Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo}),
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfo),
          Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.ControlD,
          Model.FailsafeInfo.FailsafeInfoToControlDCodeBlock
        ),
          new RelationTransformDesc(
          new SourceToTargetRelationResolver(new []{Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo}),
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeInfo),
          Simatic.FPlus.FEngine.Interface.Model.FailsafeInfoExtension.SystemInfo,
          Model.FailsafeInfo.FailsafeInfoToSystemInfoDataBlock
        ),
      }
    ));

      return objectTypeTransformDescs;
    }
  }
}
