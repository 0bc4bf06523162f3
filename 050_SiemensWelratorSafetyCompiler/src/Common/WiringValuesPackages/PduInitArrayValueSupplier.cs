/*
 * Supplies the initial values of a data block array as the byte image of the module's input PDU,
 * taken from the PDU calculation service without the start-value prefix. The module is reached
 * through the data block's driver instance extension and its cover driver concept. Each byte is
 * widened to Int64, so every element lies between 0 and 255.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using System;

    using Compiler.BlockSupply;

    using Interface;
    using Interface.Compiler.BlockSupply;
    using Interface.Compiler.Common;
    using Interface.Compiler.Common.dto;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Interface.KnowHow;

    using Interfaces.Compiler.BlockSupply;
    using FailsafeLibraryPlusBlockParamType = global::Siemens.Welrator.Safety.Interface.FailsafeLibraryPlusBlockParamType;
    using IFModule = global::Siemens.Welrator.Safety.Interface.FOM.IFModule;
    using ValueDbMemberSupply = global::Siemens.Welrator.Safety.Interface.Compiler.BlockSupply.ValueDbMemberSupply;

    /// <summary>
    /// Value supplier for getting the pdu init array.
    /// </summary>
    internal class PduInitArrayValueSupplier : IValueDbMemberArraySupplier
    {
        private readonly IPduCalculation m_PduCalculation;

        public PduInitArrayValueSupplier(IPduCalculation pduCalculation)
        {
            if (pduCalculation == null)
            {
                throw new ArgumentNullException(nameof(pduCalculation));
            }

            m_PduCalculation = pduCalculation;
        }

        /// <inheritdoc />
        public Int64[] GetValues(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException(nameof(memberSupply));
            }

            // The result has one element for each returned byte, in the same order.
            var byteArray = m_PduCalculation.GetInitializedPduFor(FModule(memberSupply));
            var result = new Int64[byteArray.Length];
            for (int i = 0; i < byteArray.Length; i++)
            {
                result[i] = byteArray[i];
            }

            return result;
        }

        /// <inheritdoc />
        public Boolean NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException(nameof(memberSupply));
            }

            // Every non-null supply is reported as needing values; there is no condition per
            // member.
            return true;
        }

        /// <inheritdoc />
        public FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.PduInitArray;

        private IFModule FModule(ValueDbMemberSupply memberSupply)
        {
            // Passes through two nested Module properties to get from the cover driver instance to
            // the fail-safe module.
            return memberSupply.DataBlock.GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
        }
    }
}
