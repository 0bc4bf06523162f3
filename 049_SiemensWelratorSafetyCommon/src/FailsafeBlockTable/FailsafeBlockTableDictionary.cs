/*
 * Indexes fail-safe block list elements in two ways, by block name and by block type plus number.
 * Add writes one element into both maps, and in each map the first element stored under a key wins
 * while later duplicates are skipped without error. The two TryGetValue overloads read the maps,
 * and the type-and-number overload builds a temporary key that matches stored keys by value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    internal class FailsafeBlockTableDictionary
    {
        /// <summary>
        /// Value key pairing block class and number, so two separate instances with the same pair
        /// find the same dictionary entry.
        /// </summary>
        private class BlockIdentifier
        {
            private BlockClass BlockType { get; }

            private int BlockNumber { get; }

            public BlockIdentifier(BlockClass blockType, int blockNumber)
            {
                BlockType = blockType;
                BlockNumber = blockNumber;
            }

            public override bool Equals(object obj)
            {
                return obj is BlockIdentifier other && other.BlockNumber == BlockNumber && other.BlockType == BlockType;
            }

            public override int GetHashCode()
            {
                // Hashes the formatted text, for example "BlockType: FB, BlockNumber: 5". Equal
                // keys always produce the same text because equality compares exactly the two
                // formatted fields.
                return ToString().GetHashCode();
            }

            public override string ToString()
            {
                return string.Format("BlockType: {0}, BlockNumber: {1}", BlockType, BlockNumber);
            }
        }

        private readonly Dictionary<string, IFailsafeBlockListElement> m_BlockNameMap;
        private readonly Dictionary<BlockIdentifier, IFailsafeBlockListElement> m_BlockNumberTypeMap;

        public FailsafeBlockTableDictionary()
        {
            m_BlockNameMap = new Dictionary<string, IFailsafeBlockListElement>();
            m_BlockNumberTypeMap = new Dictionary<BlockIdentifier, IFailsafeBlockListElement>();
        }

        public void Add(IFailsafeBlockListElement blockListElement)
        {
            AddToNameMap(blockListElement);
            AddToNumberTypeMap(blockListElement);
        }

        public bool TryGetValue(string name, out IFailsafeBlockListElement blockListElement)
        {
            return m_BlockNameMap.TryGetValue(name, out blockListElement);
        }

        public bool TryGetValue(BlockClass blockType, int blockNumber, out IFailsafeBlockListElement blockListElement)
        {
            BlockIdentifier key = new BlockIdentifier(blockType, blockNumber);
            return m_BlockNumberTypeMap.TryGetValue(key, out blockListElement);
        }

        private void AddToNumberTypeMap(IFailsafeBlockListElement blockListElement)
        {
            int blockNumber = blockListElement.FomBlock.BlockNumber;
            // The type comes from the element's business block and the number from its FOM block.
            BlockIdentifier key = new BlockIdentifier(blockListElement.Block.Blocktype, blockNumber);

            // Keeps the first element for a given type and number, since Dictionary.Add would
            // throw on a duplicate key.
            if (!m_BlockNumberTypeMap.ContainsKey(key))
            {
                m_BlockNumberTypeMap.Add(key, blockListElement);
            }
        }

        private void AddToNameMap(IFailsafeBlockListElement blockListElement)
        {
            string key = blockListElement.Block.Name;

            // Keeps the first element with a given name, and names are matched with the default
            // case-sensitive string comparison.
            if (!m_BlockNameMap.ContainsKey(key))
            {
                m_BlockNameMap.Add(key, blockListElement);
            }
        }
    }
}
