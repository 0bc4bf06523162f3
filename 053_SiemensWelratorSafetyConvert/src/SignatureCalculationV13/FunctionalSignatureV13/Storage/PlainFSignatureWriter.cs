/*
 * Stores and resets functional signatures for plain programs. Storing walks runtime groups, then
 * F-OB elements, then their block elements. Each organisation block gets its signature written
 * directly, and every block element except library code elements goes through the write-protection
 * check. Resetting zeroes plain source blocks and plain source instance DBs found among the
 * program's extension blocks.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Storage
{
    internal class PlainFSignatureWriter : BaseFSignatureWriter
    {
        public PlainFSignatureWriter(IFailsafeDevSetting devSetting) : base(devSetting)
        {
        }

        public override void StoreCalculatedFunctionalSignatures(IFProgramFETree fProgramFeTree)
        {
            foreach (var runtimegroupFeTree in fProgramFeTree)
            {
                foreach (var fobFE in runtimegroupFeTree)
                {
                    // The organisation block is written without the know-how protection check that
                    // the block elements below go through.
                    SetBlocksFSignature(fobFE.FOrganisationBlock, fobFE.FobSignature.GetValue<uint>());
                    foreach (var blockFE in fobFE)
                    {
                        if (!(blockFE is ILibraryCodeBlockFunctionalElement))
                        {
                            StoreBlockFSignature(blockFE);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two passes over the extension blocks. Plain source function blocks also reset their
        /// instance DBs, so such a DB may be zeroed twice.
        /// </summary>
        public override void ResetStoredSignatures(IFProgram fProgram)
        {
            foreach (var plainSourceBlock in fProgram.GetAllFExtensionBlocks().Where(extension => extension is IFPlainSourceBlock))
            {
                ResetBlockFSignatureWithIDBs(plainSourceBlock.FBlock);
            }
            foreach (var plainSourceIdb in fProgram.GetAllFExtensionBlocks().Where(extension => extension is IFPlainSourceInstanceDb))
            {
                ResetBlockFSignatureWithIDBs(plainSourceIdb.FBlock);
            }
        }
    }
}
