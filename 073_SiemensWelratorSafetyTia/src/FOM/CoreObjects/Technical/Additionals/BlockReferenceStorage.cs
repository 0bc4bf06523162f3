using System;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold the infos for a block reference.
    /// </summary>
    internal class BlockReferenceStorage : IBlockReferenceStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="BlockReferenceStorage"/> class.
        /// </summary>
        /// <param name="blockName">Defines the name of the block, that includes the corresponding usage.</param>
        public BlockReferenceStorage(string blockName)
        {
            // The name is stored unchecked. Equals and GetHashCode call methods on it, so callers
            // must pass a non-null name.
            BlockName = blockName;
        }

        /// <summary>
        /// Gets the name of the block, that includes the corresponding usage.
        /// </summary>
        public string BlockName { get; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        private bool Equals(IBlockReferenceStorage other)
        {
            // string.Equals compares ordinally and case-sensitively, so "Main" and "main" count as
            // different blocks.
            return other != null && other.BlockName.Equals(BlockName);
        }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="obj">Specifies an object to compare.</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Any IBlockReferenceStorage with the same name is equal, not only instances of this
            // class.
            return Equals(obj as IBlockReferenceStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // Only the name feeds the hash, matching Equals, which looks at the name only.
            return BlockName.GetHashCode();
        }
    }
}
