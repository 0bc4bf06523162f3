/*
 * Converts one block usage record into its plain counterpart. Usage, flags, network display number
 * and identifier reference are copied directly, and the used-in block is reduced to its name.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlockUsagesStorageConverter
    {
        public PlainBlockUsageInformationStorage ConvertFrom(IBlockUsagesStorage source)
        {
            return new PlainBlockUsageInformationStorage(source.Usage, GetBlockReferenceStorageData(source.UsedInBlock), 
                source.IsLibraryParameterWithAllowedStandardReadWrite,source.IsAckOpParameter,
                source.NetworkDisplayNumber, source.IdentRefId);
        }

        /// <summary>
        /// Only BlockName is carried over into the plain reference; no other block reference data
        /// is kept.
        /// </summary>
        private PlainBlockReferenceInformationStorage GetBlockReferenceStorageData(IBlockReferenceStorage usedInBlock)
        {
            return new PlainBlockReferenceInformationStorage(usedInBlock.BlockName);
        }
    }
}
