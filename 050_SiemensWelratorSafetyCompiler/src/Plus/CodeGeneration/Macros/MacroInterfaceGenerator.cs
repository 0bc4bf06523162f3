/*
 * Turns a macro description into a MacroInterface by translating each member description's Section
 * and DataType names through two case-sensitive, ordinal name maps. The data type map holds every
 * TypeClass name plus two array spellings, each mapped to a DataType. A name missing from either
 * map makes the dictionary indexer throw KeyNotFoundException while the interface is being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    class MacroInterfaceGenerator
    {
        private static Dictionary<string, DataType> CreateDataTypeMap()
        {
            var resultMap = Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().ToDictionary(
                z=>z.ToString(), 
                z=>new DataType(z), 
                StringComparer.Ordinal);
            // Array keys must match character for character, including spacing and brackets; they
            // cannot collide with enum names, because C# identifiers cannot contain spaces or
            // brackets.
            resultMap.Add("Array[0..7] of DInt", new DataType(TypeClass.DInt, new [] {new ArrayBounds(0, 7)}));
            resultMap.Add("Array[*] of Byte", DataType.ArrayOfByte);

            return resultMap;
        }

        public MacroInterface GenerateInterface(MacroDescription selection)
        {
            var result = new MacroInterface();
            // Members are added in the order the description lists them.
            foreach (MacroInterfaceMember interfaceMember in selection.InterfaceMemberDescriptions.Select(z => GenerateInterfaceMember(z)))
            {
                result.Add(interfaceMember);
            }
             
            return result;
        }

        private MacroInterfaceMember GenerateInterfaceMember(MacroInterfaceMemberDescription description)
        {
           // Both map lookups use the indexer, so an unknown Section or DataType name throws here
           // rather than producing a member.
           return new MacroInterfaceMember(description.Name, null, DataMemberContext.None, m_SectionMap[description.Section], m_DataTypeMap[description.DataType]); 
        }

        private readonly Dictionary<string, Section> m_SectionMap = 
            Enum.GetValues(typeof (Section)).Cast<Section>().ToDictionary(z=>z.ToString(), StringComparer.Ordinal);
        private readonly Dictionary<string, DataType> m_DataTypeMap = 
            CreateDataTypeMap();
    }
}
