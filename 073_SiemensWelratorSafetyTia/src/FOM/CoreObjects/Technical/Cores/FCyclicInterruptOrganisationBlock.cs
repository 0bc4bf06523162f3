/*
 * Adds the cyclic interrupt organisation block type on top of FOrganisationBlock. It implements
 * IFCyclicInterruptOrganisationBlock and passes the core object, block data, version converter,
 * common factory and block name lookup unchanged to the base constructor. It adds no state of its
 * own.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores {
    /// <summary>
    /// Object represents the technological object cyclic interrupt organization block.
    /// </summary>
    internal class FCyclicInterruptOrganisationBlock : FOrganisationBlock, IFCyclicInterruptOrganisationBlock {
        public FCyclicInterruptOrganisationBlock(ICoreObject iecplBlock, BlockData blockData, IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage)
            : base(iecplBlock, blockData, converter, commonFactory, blocknameLookupStorage) {

        }
    }
}
