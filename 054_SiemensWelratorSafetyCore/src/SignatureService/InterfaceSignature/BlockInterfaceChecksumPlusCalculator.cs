/*
 * Appends one interface member as tokens for the non-classic checksum: section, position, name,
 * operand type and value, separated by single-space tokens. Unlike the classic variant, no address
 * is included, so the two variants give different checksums for the same interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    internal class BlockInterfaceChecksumPlusCalculator : BlockInterfaceChecksumCalculatorBase
    {
        /// <summary>
        /// The enum names are computed once from the defined values, which gives the same text as
        /// ToString without calling it for each member.
        /// </summary>
        private static readonly IDictionary<Section, String> s_SectionStringDictionary =
           Enum.GetValues(typeof(Section)).Cast<Section>().ToDictionary(t => t, t => t.ToString());

        private static readonly IDictionary<TypeClass, String> s_TypeClassStringDictionary =
            Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().ToDictionary(t => t, t => t.ToString());

        protected override void AppendInterfaceParameter(IFDataMember dm, uint position, ICollection<string> interfaceInfoList)
        {
            // A Section or TypeClass value outside the defined members has no dictionary entry and
            // throws KeyNotFoundException here.
            interfaceInfoList.Add(s_SectionStringDictionary[dm.Section]);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(position.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(dm.Name);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(s_TypeClassStringDictionary[dm.TypeData.OperandType]);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(dm.Value);
        }
    }
}
