/*
 * Adds no behaviour of its own. It takes the block, block data, compiler-version converter, common
 * factory and block-name lookup and passes them unchanged to FOrganisationBlock, so it differs
 * from its base only by also implementing IFSynchronousInterruptOrganisationBlock.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.Export;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FSynchronousInterruptOrganisationBlock : FOrganisationBlock, IFSynchronousInterruptOrganisationBlock
    {
        public FSynchronousInterruptOrganisationBlock(ICoreObject iecplBlock, BlockData blockData,
            IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage) : base(iecplBlock, blockData, converter, commonFactory, blocknameLookupStorage)
        { }
    }
}
