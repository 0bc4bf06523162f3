/*
 * Transforms a block into an IBlockWriter by first running the ASOM_v02 base transformation and
 * stopping on its failure. For a plus code block it then asks the copy protection service for an
 * additional MAC and writes it when one exists. Any other IBlock, or a plus code block without a
 * MAC, ends in plain success. The parent is a new DataInterface.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class Block : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.Block
    {
        public Block()
        {
            this.Parent = new DataInterface();
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull<ICoreObject>(esObject, nameof(esObject));
            Guard.ThrowIfArgumentIsNull<IASObjectSimpleWriter>(simpleWriter, nameof(simpleWriter));
            Guard.ThrowIfArgumentIsNull<ILoadContextWithoutOms>(transformator, nameof(transformator));

            // The writer type is checked before the base call, so a writer that is not an
            // IBlockWriter throws before anything is written.
            var asomBlockWriter = Guard.ThrowIfArgumentIsNotOfType<IBlockWriter>(simpleWriter, nameof(simpleWriter));
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }
            // If the object behind esObject is not an IBlock, the result is the
            // ED_PluginBadObjectData error code rather than an exception.
            if (!(esObject.GetIECPLObject() is IBlock block))
            {
                return DataAccessResult.FromOmspErrorCode(ErrorCode.ED_PluginBadObjectData);
            }
            if (block is IPlusCodeBlock)
            {
                // The service is loaded by name through the DLC manager; if it is missing or is
                // not an ICopyProtectionService, the as-cast yields null and the method throws
                // instead of returning a failure.
                var copyProtectionService = transformator.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.CopyProtectionService") as ICopyProtectionService;
                if (copyProtectionService == null)
                {
                    throw new BlockLogicException("copyProtectionService");
                }
                var additionalMac = copyProtectionService.GetAdditionalMAC(block);
                // A null MAC means there is nothing extra to write, so control falls through to
                // success; otherwise the writer's own result is returned.
                if (additionalMac != null)
                {
                    return asomBlockWriter.SetAdditionalMACData(additionalMac);
                }
            }
            return DataAccessResult.Success();
        }
    }
}
