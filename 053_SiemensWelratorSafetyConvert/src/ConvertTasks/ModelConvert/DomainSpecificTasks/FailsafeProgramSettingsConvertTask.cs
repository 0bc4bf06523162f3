/*
 * Moves failsafe program settings values from their old holders into the IFailsafeProgramSettings
 * attribute set of the FailsafeProgramSettings object, using the descriptor pipeline of the
 * inherited Run. That pipeline applies the object-type transformation first and then the local and
 * the foreign expandos. Local descriptors stay on the settings object itself. Each foreign and
 * relocate descriptor carries a relation resolver and a target type, so a value read on
 * FailsafeInfo or FailsafeInfoExtension is carried to the FailsafeProgramSettings object reached
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;
using Siemens.Welrator.Safety.Model;
using FailsafeInfo = Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeInfo;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks;

internal class FailsafeProgramSettingsConvertTask : ModelRelocatorBaseTask
{
    /// <summary>
    /// Only ActivateFChangelog is taken from the settings object's own expando set, and its name is
    /// unchanged.
    /// </summary>
    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> GetLocalExpandoTransformDescriptions()
    {
        return new List<IExpandoTransformDesc<IExpandoAttributeTransformDesc>>
               {
                   new ExpandoTransformDesc<IExpandoAttributeTransformDesc>(typeof(Siemens.Welrator.Safety.Model.FailsafeProgramSettings), typeof(IFailsafeProgramSettingsExpando), new List<IExpandoAttributeTransformDesc>
                                                                                                               {
                                                                                                                   new ExpandoAttributeTransformDesc(typeof(IFailsafeProgramSettings), "ActivateFChangelog", "ActivateFChangelog"),
                                                                                                               })
               };
    }

    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>> GetForeignExpandoTransformDescriptions()
    {
        // Both FailsafeInfo entries reach the settings through the single FailsafeProgramSettings
        // relation. The extension entry first hops to its FailsafeInfo, so its resolver is given
        // the two relations in the order they are followed.
        var retval = new List<IExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>>();

        // IPersistentFailsafeEx is the expando set read on FailsafeInfo, and both of its entries
        // share the same source type, resolver path and target type.
        retval.Add(new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(typeof(FailsafeInfo), typeof(IPersistentFailsafeEx),
                                                                                    new List<IExpandoAttributeRelocateTransformDesc>
                                                                                    {
                                                                                        new ExpandoAttributeRelocateTransformDesc(typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeProgramSettings), new SourceToTargetRelationResolver(FailsafeInfo.FailsafeProgramSettings),
                                                                                                                                  typeof(IFailsafeProgramSettings), "GlobDBNr", "GlobDBNr"),
                                                                                        new ExpandoAttributeRelocateTransformDesc(typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeProgramSettings), new SourceToTargetRelationResolver(FailsafeInfo.FailsafeProgramSettings), typeof(IFailsafeProgramSettings),
                                                                                                                                  "Compilecount", "CompileCount"),
                                                                                    }));

        retval.Add(new ExpandoTransformDesc<IExpandoAttributeRelocateTransformDesc>(typeof(FailsafeInfoExtension), typeof(IFailsafeInfoExtensionExpando),
                                                                                    new List<IExpandoAttributeRelocateTransformDesc>
                                                                                    {
                                                                                        new ExpandoAttributeRelocateTransformDesc(typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeProgramSettings), new SourceToTargetRelationResolver(
                                                                                                                                          FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo,
                                                                                                                                          FailsafeInfo.FailsafeProgramSettings),
                                                                                                                                  typeof(IFailsafeProgramSettings), "SafetyHardwareSignatureActual",
                                                                                                                                  "SafetyHardwareSignature"),
                                                                                    }));

        return retval;
    }

    /// <summary>
    /// FailsafeInfoExtension is also handled as an object type with its own IFailsafeInfoExtension
    /// attribute set, and it is given an empty list of relation descriptions.
    /// </summary>
    protected override IEnumerable<IObjectTypeTransformDesc> GetObjectTypeTransformDescriptions()
    {
        // Because of yield return this is an iterator, so
        // CreateFunctionalSignatureRelocateDescriptions is called only when the transformer
        // enumerates the result.
        yield return new ObjectTypeTransformDesc(typeof(FailsafeInfoExtension), typeof(IFailsafeInfoExtension), CreateFunctionalSignatureRelocateDescriptions(), Enumerable.Empty<IRelationTransformDesc>());
    }

    /// <summary>
    /// Lazily yields the single descriptor that carries FProgramPasswordPlus from the extension,
    /// through its FailsafeInfo, to the same-named attribute on the program settings.
    /// </summary>
    private IEnumerable<IAttributeRelocateTransformDesc> CreateFunctionalSignatureRelocateDescriptions()
    {
        yield return new AttributeRelocateTransformDesc(typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeProgramSettings), new SourceToTargetRelationResolver(FailsafeInfoExtension.FailsafeInfoExtensionToFailsafeInfo,
                                                                                                                            FailsafeInfo.FailsafeProgramSettings),
                                                        typeof(IFailsafeProgramSettings), "FProgramPasswordPlus", "FProgramPasswordPlus");
    }
}
