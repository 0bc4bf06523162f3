/*
 * Produces the classic interface fragments for one data member: section, position, name, operand
 * type, value, byte address and bit address, with a " " fragment between each. Because the
 * addresses are part of the checksum input, a member's address affects the signature along with
 * its declaration. Members with no variable address contribute 0 for both the byte and the bit
 * address.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    class InterfaceChecksumClassicCalculator : InterfaceChecksumCalculator
    {
        protected override void AppendInterfaceParameter(IFDataMember dm, uint position, ICollection<string> interfaceInfoList)
        {
            // These defaults of 0 stay in place when the member has no failsafe address.
            int byteAddress = 0;
            int bitAddress = 0;

            IFailsafeAddress failsafeAddress = dm.VariableAddress;
            if (failsafeAddress != null)
            {
                byteAddress = failsafeAddress.ByteAdr;
                bitAddress = failsafeAddress.BitAdr;
            }

            // Enum values are turned into text with ToString, so an undefined numeric value
            // becomes its number rather than a name.
            interfaceInfoList.Add(dm.Section.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(position.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(dm.Name);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(dm.TypeData.OperandType.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(dm.Value);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(byteAddress.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(bitAddress.ToString());
        }
    }
}
