using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Equality covers every scalar attribute and all five lists, each list compared in order. Two
    /// calls that differ only in CalculationContextDebug are unequal.
    /// </summary>
    [Serializable]
    public class SerializableGlobalFProgramCallContext : IEquatable<SerializableGlobalFProgramCallContext>
    {
        /// <summary>
        /// The expectation context of the contained calls
        /// </summary>
        [XmlElement()]
        public List<SerializableCalculationFormulaContext> ReadAccessContexts { get; } = new List<SerializableCalculationFormulaContext>();

        /// <summary>
        /// Contains calls with global context
        /// </summary>
        [XmlElement()]
        public List<SerializableGlobalFProgramCallLink> CallsWithGlobalContext { get; } = new List<SerializableGlobalFProgramCallLink>();

        /// <summary>
        /// Contains calls with tree propagation
        /// </summary>
        [XmlElement()]
        public List<SerializableGlobalFProgramWithPropagation> CallsWithPropagations { get; } = new List<SerializableGlobalFProgramWithPropagation>();

        /// <summary>
        /// Contains calls with neither propagation nor global context
        /// </summary>
        [XmlElement()]
        public List<string> CallsWithoutPropagationAndGlobalContext { get; } = new List<string>();

        /// <summary>
        /// Contains jump label links with tree propagation
        /// </summary>
        [XmlElement()]
        public List<SerializableGlobalFProgramJumpLabelCorrectionLink> JumpLabelLinks { get; } = new List<SerializableGlobalFProgramJumpLabelCorrectionLink>();

        /// <summary>
        /// Indicates whether the contained calls require a propagation context
        /// </summary>
        [XmlAttribute()]
        public int PropagationExpectation { get; set; }

        /// <summary>
        /// The uniqur id of the call, unqiue within a program
        /// </summary>
        [XmlAttribute()]
        public string CallNumber { get; set; }

        /// <summary>
        /// The id of the call relative to the called block
        /// </summary>
        [XmlAttribute()]
        public string LocalCallNumberOfCallable { get; set; }

        /// <summary>
        /// A textual representation of the calculation context of the call
        /// </summary>
        [XmlAttribute()]
        public string CalculationContextDebug { get; set; }

        /// <summary>
        /// The calculation context of the call, as in the sum of all correction values contained in the global dbs
        /// *NOT* reliable to compare different contexts, due to GP passing x into 0 or F->GP(x) == -x
        /// </summary>
        [XmlAttribute()]
        public string CalculationContextSum { get; set; }

        /// <summary>
        /// Append a corretion factor, indicating that the contained calls require a propagation context to get to jump label
        /// </summary>
        /// <param name="formulaContext"></param>
        public void Add(SerializableCalculationFormulaContext formulaContext)
        {
            // Each Add overload is picked by the type of its argument, so every item lands in
            // exactly one list. The order of adding decides equality.
            ReadAccessContexts.Add(formulaContext);
        }

        /// <summary>
        /// Append a jump label link, to be evaluated by compiler
        /// </summary>
        /// <param name="jumpLabelLink"></param>
        public void Add(SerializableGlobalFProgramJumpLabelCorrectionLink jumpLabelLink)
        {
            JumpLabelLinks.Add(jumpLabelLink);
        }

        /// <summary>
        /// Append a call link, to be evaluated by compiler
        /// </summary>
        /// <param name="callLink"></param>
        public void Add(SerializableGlobalFProgramCallLink callLink)
        {
            CallsWithGlobalContext.Add(callLink);
        }

        /// <summary>
        /// Append a call that requires global tree propagation from global dbs
        /// </summary>
        /// <param name="callLink"></param>
        public void Add(SerializableGlobalFProgramWithPropagation callLink)
        {
            CallsWithPropagations.Add(callLink);
        }

        /// <summary>
        /// Append a call that requires neither global tree propagation nor global db call context
        /// </summary>
        /// <param name="call"></param>
        public void Add(string call)
        {
            CallsWithoutPropagationAndGlobalContext.Add(call);
        }

        #region Equals and GetHashCode implementations
        public bool Equals(SerializableGlobalFProgramCallContext other)
        {
            // All four string attributes, CalculationContextSum included, are called with Equals
            // on other, so they must be set there.
            return other != null &&
                (other.PropagationExpectation.Equals(this.PropagationExpectation) &&
                    (other.CallNumber.Equals(this.CallNumber) &&
                     other.LocalCallNumberOfCallable.Equals(this.LocalCallNumberOfCallable) &&
                     other.CalculationContextDebug.Equals(this.CalculationContextDebug) &&
                     other.CalculationContextSum.Equals(this.CalculationContextSum) &&
                     other.CallsWithGlobalContext.SequenceEqual(this.CallsWithGlobalContext) &&
                     other.CallsWithPropagations.SequenceEqual(this.CallsWithPropagations) &&
                     other.CallsWithoutPropagationAndGlobalContext.SequenceEqual(this.CallsWithoutPropagationAndGlobalContext) &&
                     other.ReadAccessContexts.SequenceEqual(this.ReadAccessContexts) &&
                     other.JumpLabelLinks.SequenceEqual(this.JumpLabelLinks)));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableGlobalFProgramCallContext);
        }

        /// <summary>
        /// A Poor mans GetHashCode implementation
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // int.GetHashCode returns the value itself, so a PropagationExpectation of 1 adds 13.
            // Using distinct multipliers keeps equal values in two fields from cancelling: a hash
            // h in both CallNumber and CalculationContextDebug gives 3h ^ 5h, not 0.
            int hash =
                (this.PropagationExpectation.GetHashCode() * 13) ^
                (this.CallNumber.GetHashCode() * 3) ^
                (this.CalculationContextDebug.GetHashCode() * 5) ^
                (this.CalculationContextSum.GetHashCode() * 7) ^
                (this.LocalCallNumberOfCallable.GetHashCode() * 11)
                ;

            // A list is folded in only when it has elements, because Aggregate without a seed
            // throws on an empty sequence. An empty list leaves the hash unchanged.
            if (this.ReadAccessContexts.Any())
            {
                hash ^= this.ReadAccessContexts.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            if (this.CallsWithGlobalContext.Any())
            {
                hash ^= this.CallsWithGlobalContext.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            if (this.JumpLabelLinks.Any())
            {
                hash ^= this.JumpLabelLinks.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            if (this.CallsWithoutPropagationAndGlobalContext.Any())
            {
                hash ^= this.CallsWithoutPropagationAndGlobalContext.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            if (this.CallsWithPropagations.Any())
            {
                // Items in this list hash only by OfCalledBlockContext and their propagation
                // expectation index.
                hash ^= this.CallsWithPropagations.Select(t => t.GetHashCode()).Aggregate((x, y) => x ^ y);
            }

            return hash;
        }
        #endregion
    }

    /// <summary>
    /// Two links are equal only when all five attributes match. All three strings must be set
    /// before they are compared or hashed.
    /// </summary>
    [Serializable]
    public class SerializableGlobalFProgramCallLink : IEquatable<SerializableGlobalFProgramCallLink>
    {
        /// <summary>
        /// The name of the called (and flattened) block that contains the global context db
        /// </summary>
        [XmlAttribute()]
        public string DbLink { get; set; }

        /// <summary>
        /// The name of the called block that demanded for the global context
        /// </summary>
        [XmlAttribute()]
        public string OfCalledBlockContext { get; set; }

        /// <summary>
        /// The offset index of the DInt for calculate the correction factor to go into the significant resolution of the used data
        /// </summary>
        [XmlAttribute()]
        public UInt32 GlobalContextDbDIntOffsetIndex { get; set; }

        /// <summary>
        /// The index to the information whether this call is under tree propagation
        /// </summary>
        [XmlAttribute()]
        public UInt32 GlobalContextDbPropagationExpectationIndex { get; set; }

        /// <summary>
        /// The absolute name of this call (flattened + call context prefix)
        /// </summary>
        [XmlAttribute()]
        public string CallerNumber { get; set; }

        #region Equals and GetHashCode implementations
        public bool Equals(SerializableGlobalFProgramCallLink other)
        {
            return other != null &&
                (other.CallerNumber.Equals(this.CallerNumber) &&
                 other.DbLink.Equals(this.DbLink) &&
                 other.GlobalContextDbDIntOffsetIndex.Equals(this.GlobalContextDbDIntOffsetIndex) &&
                 other.GlobalContextDbPropagationExpectationIndex.Equals(this.GlobalContextDbPropagationExpectationIndex) &&
                 other.OfCalledBlockContext.Equals(this.OfCalledBlockContext));
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as SerializableGlobalFProgramCallLink);
        }

        public override int GetHashCode()
        {
            // A uint hashes to its own bit pattern, so an offset index of 2 adds 22.
            return (
                (this.CallerNumber.GetHashCode() * 3) ^
                (this.DbLink.GetHashCode() * 5) ^
                (this.GlobalContextDbDIntOffsetIndex.GetHashCode() * 11) ^
                (this.OfCalledBlockContext.GetHashCode() * 13) ^
                (this.GlobalContextDbPropagationExpectationIndex.GetHashCode() * 17));
        }
        #endregion
    }
}
