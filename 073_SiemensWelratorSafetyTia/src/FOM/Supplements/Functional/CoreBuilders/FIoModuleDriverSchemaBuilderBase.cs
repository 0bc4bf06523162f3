/*
 * Holds the accept test shared by the driver schema builders derived from it. On top of the
 * FFrameLogicBlockBuilder check, a block must carry the I/O module driver name, belong to the
 * example-code group and be a code block. Derived classes add the origin condition and supply the
 * interfaces and CreateInstance.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    /// <summary>
    /// Builder for the driver schema.
    /// </summary>
    internal abstract class FIoModuleDriverSchemaBuilderBase : FFrameLogicBlockBuilder
    {
        protected FIoModuleDriverSchemaBuilderBase(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        #region IBlockExtensionBuilder impl.
        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null) throw new ArgumentNullException("buildInfo");

            return base.CanBuildConcrete(fObject, buildInfo) && buildInfo.FBlockIdentity.BlockName == BlockName.FIOModuleDriver
                && buildInfo.FBlockIdentity.Group == BlockGroup.ExampleCode
                && buildInfo.IsCodeBlock;
        }
        #endregion
    }
}
