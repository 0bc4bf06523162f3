/*
 * Describes one operand parameter by Instance, Index, Type, Inc and DefaultValue, with value
 * equality and member-wise cloning.
 */
using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    public class Parameter : ICloneable
    {
        /// <summary>
        /// Instance takes no part in hashing or Equals, so parameters that differ only in Instance
        /// compare equal, though Clone copies it; a null DefaultValue contributes 7.
        /// </summary>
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
        /// XmlSerializer writes Type only while this is true and sets it when reading the
        /// attribute; it also counts in Equals, so two parameters with the same Type can differ by
        /// this flag alone.
        /// </summary>
        [XmlIgnore]
        public bool TypeSpecified { get; set; }

        [XmlAttribute]
        public int Inc { get; set; }

        [XmlAttribute]
        public string DefaultValue { get; set; }
    }
}
