/*
 * Holds an operand value with a combined-type flag and an ordered list of parameters, compares by
 * value and clones deeply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.Flx.Metadata;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    public class Operand : IExpectationVisitable, ICloneable
    {
        void IExpectationVisitable.Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
        {
            visitor.Visit(this, data);
        }

        /// <summary>
        /// Value must not be null. Parameter hashes are XOR-combined, so reordering them keeps the
        /// hash, while Equals, which compares in order, may still report a difference.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode() * 10333 ^
                   IsCombinedType.GetHashCode() * 10337 ^
                   Parameter.Aggregate(0, (i, p) => i ^ p.GetHashCode() * 10333);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Operand other))
            {
                return false;
            }

            return other.Value == Value && other.IsCombinedType == IsCombinedType && ParametersEquals(other.Parameter);
        }

        private bool ParametersEquals(List<Parameter> otherParameters)
        {
            if (otherParameters.Count != Parameter.Count)
            {
                return false;
            }

            for (int i = 0; i < otherParameters.Count; i++)
            {
                if (!Parameter[i].Equals(otherParameters[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each parameter is cloned, so the copy's list and its items are separate from this
        /// operand's.
        /// </summary>
        public object Clone()
        {
            return new Operand
            {
                Value = Value,
                IsCombinedType = IsCombinedType,
                Parameter = Parameter.Select(t => (Parameter)t.Clone()).ToList()
            };
        }

        /// <summary>
        /// Because XmlElement is on the list, each parameter is written as a Parameter element
        /// directly inside the operand, with no wrapper element.
        /// </summary>
        [XmlElement(Type = typeof(Parameter))]
        public List<Parameter> Parameter { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public bool IsCombinedType { get; set; }

        /// <summary>
        /// Starts with an empty list so that comparing, hashing and cloning work on a fresh
        /// operand.
        /// </summary>
        public Operand()
        {
            Parameter = new List<Parameter>();
        }
    }
}
