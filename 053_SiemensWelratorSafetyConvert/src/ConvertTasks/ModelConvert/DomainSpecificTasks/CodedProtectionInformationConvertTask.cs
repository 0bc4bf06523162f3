/*
 * Describes how a FailsafeCodedProtectionInformation object's data is relocated during model
 * conversion, through two overrides of the relocator base task. The foreign expando description
 * moves the namespace-qualified PropagationSignature attribute. The object-type description moves
 * the plain FunctionalSignature attribute. Both go from the FBlockInfo side to an
 * IFBlockInfoExtension target, each found through its own new
 * CodedProtectionSourceToTargetResolver.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Model;
using Simatic = Siemens.Welrator;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
  class CodedProtectionInformationConvertTask : ModelRelocatorBaseTask
  {
    /// <summary>
    /// This is an iterator method, so the description is built lazily each time the sequence is
    /// enumerated, and a second enumeration creates a fresh description and resolver.
    /// </summary>
    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
    {
      yield return new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCodedProtectionInformation),
        typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCodedProtectionInformationExpando),
        CreatePropagationSignatureRelocateDescriptions());
    }

    protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
    {
      yield return new ObjectTypeTransformDesc(
        typeof(Simatic.FPlus.FEngine.Interface.Model.FailsafeCodedProtectionInformation),
        typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCodedProtectionInformation),
        CreateFunctionalSignatureRelocateDescriptions(),
        Enumerable.Empty<IRelationTransformDesc>());
    }

    /// <summary>
    /// The source attribute name is the expando interface's namespace followed by
    /// ".PropagationSignature". The target attribute name is only "PropagationSignature".
    /// </summary>
    private IEnumerable<IExpandoAttributeRelocateTransformDesc> CreatePropagationSignatureRelocateDescriptions()
    {
      yield return new ExpandoAttributeRelocateTransformDesc(
      typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        GetSourceToTargetResolver(),
      typeof(IFBlockInfoExtension),
        typeof(Simatic.FPlus.FEngine.Interface.Model.IFailsafeCodedProtectionInformationExpando).Namespace + ".PropagationSignature",
        "PropagationSignature"
        );
    }


    /// <summary>
    /// In contrast with the expando entry, both the source and the target name here are the
    /// unqualified "FunctionalSignature".
    /// </summary>
    private IEnumerable<IAttributeRelocateTransformDesc> CreateFunctionalSignatureRelocateDescriptions()
    {
      yield return new AttributeRelocateTransformDesc(
      typeof(Simatic.FPlus.FEngine.Interface.Model.FBlockInfo),
        GetSourceToTargetResolver(),
      typeof(IFBlockInfoExtension),
        "FunctionalSignature",
        "FunctionalSignature"
        );
    }

    /// <summary>
    /// Returns a new resolver on every call, so each description built above holds its own instance
    /// rather than a shared one.
    /// </summary>
    private ISourceToTargetResolver GetSourceToTargetResolver()
    {
      return new CodedProtectionSourceToTargetResolver();
    }

    //Old Source --> Old Target --> New Target
    //FailsafeCodedProtection --> FBlockInfo --> FBlockInfoExtension --> AttributeGroup
      //                                                                    --> Attribute.PropagationSignature

  }
}
