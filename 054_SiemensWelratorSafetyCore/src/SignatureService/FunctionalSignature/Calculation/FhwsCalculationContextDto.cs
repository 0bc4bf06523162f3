using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IFhwsCalculationContextIdb = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional.IFhwsCalculationContextIdb;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Creates fhw calculation context
    /// </summary>
    internal class FhwsCalculationContextDto : IFhwsCalculationContextIdb
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private FhwsCalculationContextDto(
            IFModule fModule, IFInstanceDataBlock driverInstanceDataBlock, IBlockEvtalinble blockEvtalinble)
        {
            FModule = fModule;
            DriverInstanceDataBlock = driverInstanceDataBlock;
            BlockEvtalinble = blockEvtalinble;
        }

        #endregion
        #region IFhwsCalculationContext Members

        /// <summary>
        /// Use this overload when stored values should be read from the value database as well as
        /// from the block members.
        /// </summary>
        public static IFhwsCalculationContextIdb Create(
            IFModule fModule, IFInstanceDataBlock driverInstanceDataBlock, IBlockEvtalinble blockEvtalinble)
        {
            return new FhwsCalculationContextDto(fModule, driverInstanceDataBlock, blockEvtalinble);
        }

        /// <summary>
        /// Without a block evtalinble, hardware values come only from the members of the instance
        /// data block.
        /// </summary>
        public static IFhwsCalculationContextIdb Create(
            IFModule fModule, IFInstanceDataBlock driverInstanceDataBlock)
        {
            return new FhwsCalculationContextDto(fModule, driverInstanceDataBlock, null);
        }

        /// <summary>
        /// Gets the f-module.
        /// </summary>
        public IFModule FModule { get; }

        /// <summary>
        /// Gets true, if the F-Module exists, otherwise false.
        /// </summary>
        public bool HasFModule
        {
            get
            {
                // All properties are fixed at construction, so these Has checks never change over
                // the object's lifetime.
                return FModule != null;
            }
        }

        /// <summary>
        /// Gets the cover idb for FHW calculation
        /// </summary>
        public IFInstanceDataBlock DriverInstanceDataBlock { get; }

        /// <summary>
        /// Gets true, if the cover idb got a value, otherwise false.
        /// </summary>
        public bool HasDriverInstanceDataBlock
        {
            get
            {
                // GetData rejects a context for which this is false, so a context built with a
                // null block cannot be used for hardware data.
                return DriverInstanceDataBlock != null;
            }
        }

        /// <summary>
        /// Gets a block evtalinble to get access to block interface data member values.
        /// </summary>
        public IBlockEvtalinble BlockEvtalinble { get; }

        /// <summary>
        /// Gets true, if the block evtalinble got a value, otherwise false.
        /// </summary>
        public bool HasBlockEvtalinble
        {
            get
            {
                return BlockEvtalinble != null;
            }
        }

        #endregion
    }
}
