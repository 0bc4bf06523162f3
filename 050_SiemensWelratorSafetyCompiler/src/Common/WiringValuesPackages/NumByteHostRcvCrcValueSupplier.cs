/*
 * Supplies the receive byte count as the module's input length with fail-safe data plus one,
 * whatever the CRC settings.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using Interface;
    using Interface.FOM;
    using FailsafeLibraryPlusBlockParamType = global::Siemens.Welrator.Safety.Interface.FailsafeLibraryPlusBlockParamType;

    /// <summary>
    /// Module Wiring value supplier for receive data lengths.
    /// </summary>
    internal class NumByteHostRcvCrcValueSupplier : ModuleValueSupplierBase
    {
        /// <inheritdoc />
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm =>
            FailsafeLibraryPlusBlockParamType.NumByteHostRcvCrc;

        /// <inheritdoc />
        protected override long GetValue()
        {
            // For example, a LengthByteInWithFailsafe of 7 yields 8.
            return this.Module.DataStructure.LengthByteInWithFailsafe + 1;
        }
    }
}
