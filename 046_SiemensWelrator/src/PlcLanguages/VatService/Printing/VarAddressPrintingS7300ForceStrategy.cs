using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    internal class VarAddressPrintingS7300ForceStrategy : VarAddressPrintingDefaultStrategy
    {
        public VarAddressPrintingS7300ForceStrategy(VarAddressPrinting address)
            : base(address)
        {
        }

        /// <summary>
        /// Gets the address content which is computed in the default implementation via VarLinePrinting.DisplayAddressString.
        /// In case of S7300 Forcing the address is modified in cases of peripheral addressess
        /// </summary>
        public override string Address
        {
            get
            {
                // Builds on the default address, including the ITagAddress fallback, and passes
                // the operand so the suffix is added only for periphery accesses; Operand may be
                // null.
                return VarAddressHandlingS7300ForceStrategy.AppendSuffixForPeripheryAccess(base.Address, VarAddressPrinting.Operand);
            }
        }

        /// <summary>
        /// Gets the symbol content which is computed in the default implementation via VarLinePrinting.DisplayTagString
        /// In case of S7300 Forcing the symbol is modified in cases of peripheral addressess
        /// </summary>
        public override string Symbol
        {
            get
            {
                // The same suffix rule as for Address, so that symbol and address stay consistent
                // on one printed force line.
                return VarAddressHandlingS7300ForceStrategy.AppendSuffixForPeripheryAccess(base.Symbol, VarAddressPrinting.Operand);
            }
        }
    }
}
