/*
 * Shifts value addresses back by the summed bit length of all the module's channels and reports
 * the unshifted value start as the qualifier start; for example a base start of 48 with channel
 * lengths 8, 8 and 16 gives 48 - 32 = 16.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FChannelAddressingWithOffsetForValidationtest : FChannelAddressing
    {
        public FChannelAddressingWithOffsetForValidationtest(IFChannel fChannel)
            : base(fChannel)
        {
        }

        public override uint BitStartAddress
        {
            get
            {
                return (base.BitStartAddress - (uint)FModule.FChannels.Sum(t => t.BitLength));
            }
        }

        public override uint QualifierBitStartAddress
        {
            get
            {
                // Reads FChannelAddressing's BitStartAddress, not the override above, and does not
                // check for qualifiers.
                return base.BitStartAddress;
            }
        }
    }
}
