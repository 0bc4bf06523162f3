/*
 * Appends one interface member as tokens for the classic checksum: section, position, name,
 * operand type, value and the member's byte and bit address, with a single-space token between
 * each pair.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    internal class BlockInterfaceChecksumClassicCalculator : BlockInterfaceChecksumCalculatorBase
    {
        protected override void AppendInterfaceParameter(IFDataMember dm, uint position, ICollection<string> interfaceInfoList)
        {
            // A member without a variable address contributes byte 0 and bit 0, so it hashes the
            // same as one placed at address 0.0.
            int byteAdress = 0;
            int bitAdress = 0;

            IFailsafeAddress adress = dm.VariableAddress;

            if (adress != null)
            {
                byteAdress = adress.ByteAdr;
                bitAdress = adress.BitAdr;
            }

            // Enum tokens come from ToString, so renaming a Section or operand type member changes
            // the checksum of every block that uses it.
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
            interfaceInfoList.Add(byteAdress.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(bitAdress.ToString());
        }
    }
}
