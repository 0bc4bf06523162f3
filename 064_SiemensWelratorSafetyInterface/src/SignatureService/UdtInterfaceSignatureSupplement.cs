/*
 * Computes the interface signature of a user-defined type. It walks the type interface's member
 * tree depth-first and appends a fixed group of strings per member, tagged with a nesting
 * position. Those strings then go to the base CRC calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
    public class UdtInterfaceSignatureSupplement : InterfaceSignatureSupplementBase<IUdt>,
        IUdtInterfaceSignatureSupplement
    {
        private UdtInterfaceSignatureSupplement(IUdt udt)
            : base(udt)
        {
        }

        public static IUdtInterfaceSignatureSupplement Create(IUdt udt)
        {
            var supplement = new UdtInterfaceSignatureSupplement(udt);
            supplement.Initialize();
            return supplement;
        }

        /// <summary>
        /// Enum names are precomputed once per type. A value missing from the enum at load time
        /// would throw KeyNotFoundException on lookup.
        /// </summary>
        private static readonly IDictionary<Section, string> s_SectionStringDictionary =
            Enum.GetValues(typeof(Section)).Cast<Section>().ToDictionary(t => t, t => t.ToString());

        private static readonly IDictionary<TypeClass, string> s_TypeClassStringDictionary =
            Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().ToDictionary(t => t, t => t.ToString());


        protected override ICollection<string> BuildInterfaceInfo()
        {
            // One counter is shared by ref across the whole walk, including all top-level members.
            var position = 0u;
            ICollection<string> interfaceInfoList = new List<string>();

            foreach (var child in Object.TypeInterface.Children)
            {
                DetermineInterfaceInfo(child, interfaceInfoList, ref position);
            }

            return interfaceInfoList;
        }

        /// <summary>
        /// Adds nine strings per member: section, position, name, operand type class and value,
        /// each separated by a single space string.
        /// </summary>
        protected void AppendInterfaceParameter(IFDataMember dm, uint position,
            ICollection<string> interfaceInfoList)
        {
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

        /// <summary>
        /// The position rises only when a member with children is entered, never drops, and
        /// persists after recursion returns. Example: top-level A with children A1 and A2, then B,
        /// gives A at 0, A1 and A2 at 1, and B also at 1.
        /// </summary>
        private void DetermineInterfaceInfo(IFDataMember parentDataMember, ICollection<string> interfaceInfoList,
            ref uint position)
        {
            AppendInterfaceParameter(parentDataMember, position, interfaceInfoList);
            var isFirstMember = true;
            foreach (var childMember in parentDataMember.Children)
            {
                if (isFirstMember)
                {
                    ++position;
                    isFirstMember = false;
                }

                DetermineInterfaceInfo(childMember, interfaceInfoList, ref position);
            }
        }
    }
}
