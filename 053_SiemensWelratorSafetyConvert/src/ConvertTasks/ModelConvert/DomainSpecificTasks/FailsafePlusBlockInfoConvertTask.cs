/*
 * Relocates data from FailsafePlusBlockInfo objects to targets found by
 * FailsafePlusBlockInfoSourceToTargetResolver. From the expando, CoverCriteria is cleaned and
 * wrapped into a CoreXmlBlob, while CoverSchemaType and OpensWithoutCreationOfTagsForSimpleAccess
 * move unchanged. The first two land on IFCoverInformation and the third on IFBlockInfo. From the
 * local attribute set, FBlockIdentity and PrivateCompilerSelectors move to IFBlockInfoExtension.
 * All descriptions come from iterator methods, so they are built lazily on each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
using Siemens.Welrator.Safety.Model;
using Simatic = Siemens.Welrator;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
  class FailsafePlusBlockInfoConvertTask : ModelRelocatorBaseTask
  {
    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
    {
      yield return new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafePlusBlockInfo),
        typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafePlusBlockInfoExpando),
        CreateCoverInformationRelocateDescriptions());
    }
    protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
    {
      yield return new ObjectTypeTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafePlusBlockInfo),
        typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafePlusBlockInfo),
        CreateLocalAttributeSetRelocateDescriptions(),
        Enumerable.Empty<IRelationTransformDesc>());
    }

    /// <summary>
    /// Source names here are unqualified, in contrast with the namespace-prefixed expando names in
    /// the CompilationInfo and CodedProtection tasks.
    /// </summary>
    private IEnumerable<IExpandoAttributeRelocateTransformDesc> CreateCoverInformationRelocateDescriptions()
    {
      // This is the only converted entry. ConvertFunction turns the serialized string into a
      // CoreXmlBlob, the stated target value type.
      yield return new ConvertExpandoAttributeRelocateTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        new FailsafePlusBlockInfoSourceToTargetResolver(),
        typeof(IFCoverInformation),
        "CoverCriteria",
        "CoverCriteria",
        typeof(CoreXmlBlob),
        ConvertFunction,
        false);
      yield return new ExpandoAttributeRelocateTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        new FailsafePlusBlockInfoSourceToTargetResolver(),
        typeof(IFCoverInformation),
        "CoverSchemaType",
        "CoverSchemaType");
      // In contrast with the two cover entries above, this attribute goes to IFBlockInfo rather
      // than IFCoverInformation.
      yield return new ExpandoAttributeRelocateTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        new FailsafePlusBlockInfoSourceToTargetResolver(),
        typeof(IFBlockInfo),
        "OpensWithoutCreationOfTagsForSimpleAccess",
        "OpensWithoutCreationOfTagsForSimpleAccess");
    }

    /// <summary>
    /// Both local attributes keep their names and go to IFBlockInfoExtension without any value
    /// conversion.
    /// </summary>
    private IEnumerable<IAttributeRelocateTransformDesc> CreateLocalAttributeSetRelocateDescriptions()
    {
      yield return new AttributeRelocateTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        new FailsafePlusBlockInfoSourceToTargetResolver(),
        typeof(IFBlockInfoExtension),
        "FBlockIdentity",
        "FBlockIdentity");
      yield return new AttributeRelocateTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        new FailsafePlusBlockInfoSourceToTargetResolver(), 
        typeof(IFBlockInfoExtension),
        "PrivateCompilerSelectors",
        "PrivateCompilerSelectors");
    }

    /// <summary>
    /// The value is cast to string, so a non-string throws InvalidCastException. The text returned
    /// by CoverCriteriaSerializer.CleanSerializationContent is wrapped in a new CoreXmlBlob.
    /// </summary>
    private object ConvertFunction(object xmlAttribute)
    {
      return new CoreXmlBlob(CoverCriteriaSerializer.CleanSerializationContent((string)xmlAttribute));
    }
  }
}
