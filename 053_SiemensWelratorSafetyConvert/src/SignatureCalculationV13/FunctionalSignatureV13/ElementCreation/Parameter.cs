/*
 * Describes a parameter of an operand: which instance part it belongs to, which placeholder it
 * fills, how its value is found and a default. Equality and hash cover every property but
 * Instance, so two parameters that differ only in Instance are equal.
 */
using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public class Parameter : ICloneable
    {
        public override int GetHashCode()
        {
            return TypeSpecified.GetHashCode() * 19993 ^
                   Inc.GetHashCode() * 19457 ^
                   Index.GetHashCode() * 18919 ^
                   Type.GetHashCode() * 12329 ^
                   (DefaultValue?.GetHashCode() ?? 7);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Parameter other))
            {
                return false;
            }

            return other.TypeSpecified == TypeSpecified && other.Inc == Inc && other.Index == Index && other.Type == Type && other.DefaultValue == DefaultValue;
        }

        public object Clone()
        {
            return new Parameter
            {
                Instance = Instance,
                Inc = Inc,
                Index = Index,
                Type = Type,
                TypeSpecified = TypeSpecified,
                DefaultValue = DefaultValue
            };
        }

        [XmlAttribute]
        public int Instance { get; set; }

        [XmlAttribute]
        public int Index { get; set; }

        [XmlAttribute]
        public ParameterType Type { get; set; }

        /// <summary>
        /// Follows the XmlSerializer convention for a member named Type: while false, the Type
        /// attribute is not written.
        /// </summary>
        [XmlIgnore]
        public bool TypeSpecified { get; set; }

        /// <summary>
        /// Position in the channel's list of value byte indices that a DataByteIndex parameter
        /// picks.
        /// </summary>
        [XmlAttribute]
        public int Inc { get; set; }

        [XmlAttribute]
        public string DefaultValue { get; set; }
    }
}
