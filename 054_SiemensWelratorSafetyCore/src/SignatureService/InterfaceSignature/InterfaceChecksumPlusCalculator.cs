/*
 * Produces the plus-variant interface fragments for one data member: section, position, name,
 * operand type and value, separated by " " fragments. Unlike the classic variant, no addresses are
 * included, so moving a member in memory does not change this signature. The enum names come from
 * static lookup tables instead of per-call ToString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    class InterfaceChecksumPlusCalculator : InterfaceChecksumCalculator
    {
        /// <summary>
        /// Built once per type from all defined Section and TypeClass values. A value that is not
        /// defined in its enum is missing from these tables and makes the lookups below throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<Section, string> s_SectionStringDictionary = Enum.GetValues(typeof(Section)).Cast<Section>().ToDictionary(t => t, t => t.ToString());
        private static readonly IDictionary<TypeClass, string> s_TypeClassStringDictionary = Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().ToDictionary(t => t, t => t.ToString());

        protected override void AppendInterfaceParameter(IFDataMember dm, uint position, ICollection<string> interfaceInfoList)
        {
            interfaceInfoList.Add(s_SectionStringDictionary[dm.Section]);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(position.ToString());
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(dm.Name);
            interfaceInfoList.Add(" ");
            interfaceInfoList.Add(s_TypeClassStringDictionary[dm.TypeData.OperandType]);
            interfaceInfoList.Add(" ");
            // Value is the last fragment; there is no trailing separator.
            interfaceInfoList.Add(dm.Value);
        }
    }
}
