/*
 * Relocates data from FailsafeCompilationInfoExtension objects onto an IFailsafeCompilationInfo
 * target, reached through the single FailsafeCompilationInfoExtensionToFailsafeCompilationInfo
 * relation. The expando description moves five attributes. VersionOfUsedObjects and
 * FunctionVersionId are copied as they are. UsedObjects, UsedTypes and the used function versions
 * are string arrays that CreateCoreArrayString wraps into CoreArrayString on the way. The
 * object-type description moves only OverallSystemSignature and transforms no relations.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Model;
using Simatic = Siemens.Welrator;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
  class CompilationInfoConvertTask : ModelRelocatorBaseTask
  {
    /// <summary>
    /// A new resolver is built on every read of this property, so each of the six descriptions in
    /// this class gets its own instance, all following the same single relation.
    /// </summary>
    private SourceToTargetRelationResolver SourceToTargetResolver
    {
      get
      {
        return new SourceToTargetRelationResolver(new RelationId[] { Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfoExtension.FailsafeCompilationInfoExtensionToFailsafeCompilationInfo });
      }
    }

    //Converts a string[] to a CoreArrayString. 
    private object CreateCoreArrayString(object attributes)
    {
      // A direct cast is used, so a value that is not a string[] throws InvalidCastException. A
      // null passes the cast and is handed to the CoreArrayString constructor.
      return new CoreArrayString((string[])attributes);
    }

    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
    {
      // The list is built eagerly when the method is called. Every source name is the expando
      // interface's namespace plus a dot and the attribute name, while target names are
      // unqualified. The last three entries are conversion descriptions that name CoreArrayString
      // as the target value type and pass CreateCoreArrayString as the converter, so their string
      // arrays are wrapped before being stored on the target.
      return new List<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>>
      {
        new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfoExtension),
          typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtensionExpando),
          new List<IExpandoAttributeRelocateTransformDesc>
          {
            new ExpandoAttributeRelocateTransformDesc(typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo),
              SourceToTargetResolver, typeof(IFailsafeCompilationInfo),
              typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtensionExpando).Namespace + ".VersionOfUsedObjects",
              "VersionOfUsedObjects"
              ),
            new ExpandoAttributeRelocateTransformDesc(typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo),
              SourceToTargetResolver, typeof(IFailsafeCompilationInfo),
              typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtensionExpando).Namespace + ".FunctionVersionId",
              "FunctionVersionId"
              ),
            new ConvertExpandoAttributeRelocateTransformDesc(
              typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo),
              SourceToTargetResolver,
              typeof(IFailsafeCompilationInfo),
              typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtensionExpando).Namespace + ".UsedObjects", 
              "UsedObjects",
              typeof(CoreArrayString),
              CreateCoreArrayString,
              true),
            new ConvertExpandoAttributeRelocateTransformDesc(
              typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo),
              SourceToTargetResolver,
              typeof(IFailsafeCompilationInfo),
              typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtensionExpando).Namespace + ".UsedTypes", 
              "UsedTypes",
              typeof(CoreArrayString),
              CreateCoreArrayString,
              true),
            new ConvertExpandoAttributeRelocateTransformDesc(
              typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo),
              SourceToTargetResolver,
              typeof(IFailsafeCompilationInfo),
              typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtensionExpando).Namespace + ".UsedFunctionVersion", 
              "UsedFunctionVersions",
              typeof(CoreArrayString),
              CreateCoreArrayString,
              true)
          })
      };
    }

    /// <summary>
    /// Only OverallSystemSignature moves, under the same name on both sides. The empty relation
    /// list means none of the extension's relations are transformed by this task.
    /// </summary>
    protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
    {
      return new List<IObjectTypeTransformDesc>
      {
        new ObjectTypeTransformDesc(
          typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfoExtension),
          typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCompilationInfoExtension),
          new List<IAttributeRelocateTransformDesc>{new AttributeRelocateTransformDesc(
            typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo),
            SourceToTargetResolver,
            typeof(IFailsafeCompilationInfo),
            "OverallSystemSignature",
            "OverallSystemSignature"
            )},
          new List<IRelationTransformDesc>()
        )
      };
    }
  }
}
