/*
 * Pairs a gate type with a data type class as an immutable value that compares by both parts, so
 * it can serve as a dictionary or set key. The string constructors parse names into the enums
 * first.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
    public class GateDataTypeData : IEquatable<GateDataTypeData>
    {
        public GateDataTypeData(GateType gateType, TypeClass dataType)
        {
            GateType = gateType;
            DataType = dataType;
        }

        public GateDataTypeData(string gateType, string dataType) : this(ConvertFrom(gateType), ConvertTypeClassFrom(dataType))
        {
            
        }

        public GateDataTypeData(string gateType, TypeClass dataType) : this(ConvertFrom(gateType), dataType)
        {

        }

        public GateType GateType { get; }

        public TypeClass DataType { get; }

        public bool Equals(GateDataTypeData other)
        {
            return other != null && other.GateType.Equals(GateType) && other.DataType.Equals(DataType);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a GateDataTypeData becomes null here and so compares unequal.
            return Equals(obj as GateDataTypeData);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (gate*3) ^ (type*7), and equal
            // pairs always hash alike.
            return GateType.GetHashCode() * 3 ^ DataType.GetHashCode() * 7;
        }


        private static GateType ConvertFrom(string gateName)
        {
            // A name that fails to parse, null included, yields UNKNOWN instead of throwing.
            return !Enum.TryParse(gateName, out GateType gateType) ? GateType.UNKNOWN : gateType;
        }
        
        private static TypeClass ConvertTypeClassFrom(string typeClassName)
        {
            return !Enum.TryParse(typeClassName, out TypeClass typeClass) ? TypeClass.UNKNOWN : typeClass;
        }
    }
}
