using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    #region CallPathArguments
    /// <summary>
    /// Represents callpath with a hierarchy of each level of the call and it blocks 
    /// </summary>
    [PublicUse]
    public class CallPathArguments
    {        /// <summary>
        /// Callee block that was called at a given call path.
        /// </summary>
        public IIECPLObject Block { get; set; }

        /// <summary>
        /// Callee location type.
        /// </summary>
        public LocationType Type { get; set; }

        /// <summary>
        /// Position at which the call to Block is made. It can be the location inside the block, in BRIVOBEX code for example, 
        /// the call to another block is made on a specific line position.
        /// </summary>
        public int Position { get; set; }
        
        /// <summary>
        /// Location number at which the next caller block is called. Can be LAD line number, for example.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Hierarchical level of a call. First call is at level zero, each level increments for every cycle call.
        /// </summary>
        public int NestingLevel { get; set; }

        /// <summary>
        /// Equality operator implementation between CallPathArguments instances.
        /// </summary>
        /// <param name="other">Instance to compare with the current instance.</param>
        /// <returns>True if the two instances of CallPathArguments are equal, otherwise false.</returns>
        protected bool Equals(CallPathArguments other)
        {
            // Compares all five properties. Block uses the static object.Equals, so two null
            // blocks count as equal and a null Block never throws.
            return Equals(Block, other.Block) && Type == other.Type && Position == other.Position && Number == other.Number && NestingLevel == other.NestingLevel;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Target object for the comparison.</param>
        /// <returns>True if the specified Object is equal to the current Object, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact runtime type match, so a derived instance is never equal to a base
            // CallPathArguments with the same values.
            if (obj.GetType() != GetType()) return false;
            return Equals((CallPathArguments)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>CallPathArguments hash code.</returns>
        public override int GetHashCode()
        {
            // Multiplying by 397 can overflow int. Unchecked lets it wrap instead of throwing,
            // even in a build with overflow checking on.
            unchecked
            {
                // A null Block adds 0, in line with Equals treating two null blocks as equal.
                var hashCode = (Block != null ? Block.GetHashCode() : 0);
                // Each step is (hash * 397) ^ field. For Block hash 1 and Type 2: 1 * 397 = 397,
                // and 397 ^ 2 = 399.
                hashCode = (hashCode * 397) ^ (int)Type;
                hashCode = (hashCode * 397) ^ Position;
                hashCode = (hashCode * 397) ^ Number;
                hashCode = (hashCode * 397) ^ NestingLevel;
                // The hash uses the same mutable properties as Equals. Changing any of them after
                // the instance is stored in a hash set or dictionary key stops it from being
                // found.
                return hashCode;
            }
        }
    }
    #endregion
}
