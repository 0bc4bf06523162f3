using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// FailSafe module address range
    /// </summary>
    public class FailsafeModuleAddressRange : IFailsafeModuleAddressRange
    {
        #region Properties

        /// <summary>
        /// Input start address
        /// </summary>
        public IFailsafeAddress InputStartAdress { get; }

        /// <summary>
        /// Input end address
        /// </summary>
        public IFailsafeAddress InputEndAdress { get; }

        /// <summary>
        /// Output start address
        /// </summary>
        public IFailsafeAddress OutputStartAdress { get; }

        /// <summary>
        /// Output end address
        /// </summary>
        public IFailsafeAddress OutputEndAdress { get; }

        #endregion

        #region constructor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="inputStartAddress">Input Start Address</param>
        /// <param name="inputEndAddress">Input End Address</param>
        /// <param name="outputStartAddress">Output Start Address</param>
        /// <param name="outputEndAddress">Output End Address</param>
        public FailsafeModuleAddressRange(
            IFailsafeAddress inputStartAddress,
            IFailsafeAddress inputEndAddress,
            IFailsafeAddress outputStartAddress,
            IFailsafeAddress outputEndAddress)
        {
            InputStartAdress = inputStartAddress;
            InputEndAdress = inputEndAddress;
            OutputStartAdress = outputStartAddress;
            OutputEndAdress = outputEndAddress;
        }

        #endregion

        /// <summary>
        /// Determines is address in input/output start and end addresses.
        /// </summary>
        /// <param name="address">Address to be checked.</param>
        /// <returns>True - address is between start and end, otherwise False.</returns>
        public bool Contains(IFailsafeAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // check input diapason
            if (address.Range == OperandRange.Input)
            {
                // Only byte addresses are compared, so the bit part is ignored and both bounds are
                // inclusive.
                if (address.ByteAdr >= InputStartAdress.ByteAdr && address.ByteAdr <= InputEndAdress.ByteAdr)
                {
                    return true;
                }

                // An input address outside the input bounds is rejected here and never reaches the
                // output check.
                return false;
            }

            // check output diapason
            if (address.Range == OperandRange.Output && address.ByteAdr >= OutputStartAdress.ByteAdr && address.ByteAdr <= OutputEndAdress.ByteAdr)
            {
                return true;
            }

            // Addresses in any other operand area are never contained.
            return false;
        }
    }
}
