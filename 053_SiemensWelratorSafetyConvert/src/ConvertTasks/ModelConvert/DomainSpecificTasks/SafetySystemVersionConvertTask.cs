/*
 * Describes one relocation for FailsafeVersion objects. The attribute set typed IFailsafeVersion
 * is read from each such object, and one of its values is moved onto the FailsafeProgramSettings
 * object reached from it. No relation transforms are given, so the relation list is empty.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
    using System.Collections.Generic;
    using Automation.ObjectFrame.Meta;
    using Interfaces;
    using Siemens.Welrator.FPlus.FEngine.Interface.Model;
    using Siemens.Welrator.Safety.Model;

    internal class SafetySystemVersionConvertTask : ModelRelocatorBaseTask
    {
        protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
        {
            yield return new ObjectTypeTransformDesc(typeof(FailsafeVersion), typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.IFailsafeVersion), CreateSafetySystemVersionRelocateDescriptions(), System.Linq.Enumerable.Empty<IRelationTransformDesc>());
        }

        private IEnumerable<IAttributeRelocateTransformDesc> CreateSafetySystemVersionRelocateDescriptions()
        {
            // The resolver follows FInfo and then FailsafeProgramSettings from the source object.
            // The target attribute name "SafetySystemVersion" is matched literally in
            // ObjectTypeTransformer.IsEmptySafetySystemVersion, so renaming it here would let
            // empty values through.
            yield return new AttributeRelocateTransformDesc(typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeProgramSettings), new SourceToTargetRelationResolver(FailsafeVersion.FInfo, Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeInfo.FailsafeProgramSettings), typeof(IFailsafeProgramSettings), "Description", "SafetySystemVersion");
        }
    }
}
