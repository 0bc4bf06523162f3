using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    internal class VarAddressPrintingDefaultStrategy : IVarAddressPrintingStrategy
    {
        private VarAddressPrinting m_VarAddressPrinting;

        public VarAddressPrintingDefaultStrategy(VarAddressPrinting address)
        {
            m_VarAddressPrinting = address;
        }

        /// <summary>
        /// Computes the address. The returned string depends on the target specific implementation.
        /// </summary>
        public virtual string Address
        {
            get
            {
                // Taken first from the line's stored display address; empty when the line has no
                // storage or no stored address.
                string address = VarAddressPrinting.VarLinePrinting.DisplayAddressString;

                // If an access was made via a symbol then the logical address is set on this symboil and returned by VarLinePrintiong.DisplayAddressString,
                // if the access is made via an address then we have to get the logical address from the ITagAddress attribute of the tag
                if (string.IsNullOrEmpty(address) && VarAddressPrinting.Tag != null)
                {
                    // The current Address-Attribute might be empty - i.e. in the case of an default variable buffer. In this case try to get the actual 
                    // address using the ITagAddress interface
                    ITagAddress ias = VarAddressPrinting.Tag.GetAttributeSet(typeof(ITagAddress)) as ITagAddress;

                    // The tag may not carry the ITagAddress attribute set; the address then stays
                    // empty.
                    if (ias != null)
                    {
                        address = ias.LogicalAddress;
                    }
                }
                return address;
            }
        }

        /// <summary>
        /// Computes the symbol. The returned string depends on the target specific implementation.
        /// </summary>
        public virtual string Symbol
        {
            get
            {
                // Empty when the line has no storage or no stored tag string.
                return VarAddressPrinting.VarLinePrinting.DisplayTagString;
            }
        }

        protected VarAddressPrinting VarAddressPrinting
        {
            get { return m_VarAddressPrinting; }
        }
    }
}
