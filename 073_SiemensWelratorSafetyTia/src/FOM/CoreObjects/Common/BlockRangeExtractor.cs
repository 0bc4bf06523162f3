/*
 * Parses a text such as "1-5;8;10-12" into block ranges and checks it in stages. Extract stores
 * the input in a field and then runs a fixed pipeline: character check, split on ';', per-piece
 * format check, then conversion to BlockRange objects. Each stage reads fields written by the
 * stage before it, so the order of calls matters and one instance can serve only one Extract at a
 * time. Bad input raises ArgumentException, InvalidRangeStringException or
 * InvalidRangeFormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
    /// <summary>
    /// Converts into a range string <see cref="string"/> into a <see cref="BlockRange"/>.
    /// </summary>
    /// <remarks>
    /// Prepared For: Container access during runtime
    /// Date: 24.06.2020
    /// </remarks>
    internal class BlockRangeExtractor : IBlockRangeExtractor
    {
        #region Constants
        /// <summary>
        /// ';' separates ranges and '-' separates the two bounds of one range; both are also
        /// entries in the allowed-character table.
        /// </summary>
        private const char RangeSeperator = ';';
        private const char LowerUpperBoundSeperator = '-';
        /// <summary>
        /// Positions of the lower and upper bound in the two-part split of a piece such as "3-9".
        /// </summary>
        private const int LowerValueIndex = 0;
        private const int UpperValueIndex = 1;
        #endregion

        #region Member Variables
        /// <summary>
        /// Maps each allowed character to how often it appears in the current input; the counts are
        /// overwritten on every Extract.
        /// </summary>
        private readonly Dictionary<string, int> m_ValidCharacters;
        /// <summary>
        /// The same list instance is returned by every call, so a later Extract replaces the
        /// contents a caller got earlier.
        /// </summary>
        private readonly List<BlockRange> m_ExtractedBlockRanges;
        private string m_NumberRangesString;
        private string[] m_SeperatedRanges;
        /// <summary>
        /// Written by AreAllRangeFormatsValid when a piece fails, and read when the exception is
        /// thrown.
        /// </summary>
        private string m_InvalidRangeFormat;
        #endregion

        #region Constructor
        public BlockRangeExtractor()
        {
            m_ExtractedBlockRanges = new List<BlockRange>();
            m_ValidCharacters = new Dictionary<string, int>
            {
                { "0", 0 },
                { "1", 0 },
                { "2", 0 },
                { "3", 0 },
                { "4", 0 },
                { "5", 0 },
                { "6", 0 },
                { "7", 0 },
                { "8", 0 },
                { "9", 0 },
                { RangeSeperator.ToString(), 0 },
                { LowerUpperBoundSeperator.ToString(), 0 }
            };
        }

        #endregion

        #region IBlockRangeExtractor Implementation Section

        /// <summary>
        /// Converts the string to a <see cref="IEnumerable{T}"/> of <see cref="BlockRange"/>.
        /// </summary>
        /// <param name="numberRangesString">The string containing the number ranges e.g. 1-2;2-4.</param>
        /// <returns>A collection of BlockRanges.</returns>
        public IEnumerable<BlockRange> Extract(string numberRangesString)
        {
            m_NumberRangesString = numberRangesString;

            // Each step relies on the previous one: splitting needs a checked string, and
            // conversion needs pieces whose format has passed.
            CheckInput();
            SplitRanges();
            CheckRanges();
            CreateBlockRangeObjects();

            return m_ExtractedBlockRanges;
        }

        private void CheckInput()
        {
            if (string.IsNullOrEmpty(m_NumberRangesString))
            {
                throw new ArgumentException("numberRangesString is null or empty");
            }

            if (!IsNumberRangeStringValid)
            {
                throw new InvalidRangeStringException(m_NumberRangesString);
            }
        }

        private bool IsNumberRangeStringValid
        {
            get
            {
                // This is a way to check if the string just contains the valid characters.
                CountValidCharacters();
                return AreAllCharactersEqual;
            }
        }

        private void CountValidCharacters()
        {
            for (var i = 0; i < m_ValidCharacters.Count; i++)
            {
                var validCharacter = m_ValidCharacters.Keys.ElementAt(i);
                // Counts the characters in the input that equal this key; the counts are summed
                // afterwards.
                m_ValidCharacters[validCharacter] = m_NumberRangesString.Count(c => c.ToString(CultureInfo.InvariantCulture) == validCharacter);
            }
        }

        /// <summary>
        /// The counts add up to the length only when every character is allowed. For "1-2;x" the
        /// length is 5 but the counts sum to 4, so the string is rejected; spaces are rejected the
        /// same way.
        /// </summary>
        private bool AreAllCharactersEqual => m_ValidCharacters.Sum(c => c.Value) == m_NumberRangesString.Length;

        private void SplitRanges()
        {
            // Split keeps empty pieces: "1;;2" gives "1", "" and "2", and a trailing ';' gives a
            // final "". CheckRanges rejects these.
            m_SeperatedRanges = m_NumberRangesString.Split(RangeSeperator);
        }

        private void CheckRanges()
        {
            if (!IsArrayValid(m_SeperatedRanges))
            {
                throw new ArgumentException("numberRangesString contains no ranges");
            }

            if (!AreAllRangeFormatsValid)
            {
                throw new InvalidRangeFormatException(m_InvalidRangeFormat);
            }
        }

        private bool AreAllRangeFormatsValid
        {
            get
            {
                foreach (var range in m_SeperatedRanges)
                {
                    if (!IsFormatValid(range))
                    {
                        // Keeps the first failing piece so the exception can name it.
                        m_InvalidRangeFormat = range;
                        return false;
                    }
                }
                return true;
            }
        }

        private bool IsFormatValid(string singleRange)
        {
            var splittedRanges = singleRange.Split(LowerUpperBoundSeperator);
            // "7" and "3-9" pass; "-4" splits into "" and "4", and "1-2-3" into three parts, so
            // both fail.
            return
                    (splittedRanges.Length == 1 && !string.IsNullOrEmpty(splittedRanges[0])) ||
                    (splittedRanges.Length == 2 && !string.IsNullOrEmpty(splittedRanges[0]) && !string.IsNullOrEmpty(splittedRanges[1]));
        }

        private void CreateBlockRangeObjects()
        {
            // Needed because the list is reused, so the previous call's ranges would otherwise
            // remain in it.
            m_ExtractedBlockRanges.Clear();
            foreach (var range in m_SeperatedRanges)
            {
                BlockRange blockRange = CreateBlockRange(range);
                if (blockRange != null)
                {
                    m_ExtractedBlockRanges.Add(blockRange);
                }
            }
        }

        private bool IsArrayValid(string[] seperatedRanges)
        {
            return seperatedRanges != null && seperatedRanges.Length != 0;
        }

        private BlockRange CreateBlockRange(string singleRange)
        {
            BlockRange blockRange;
            // Any piece with '-' has already been shown to hold exactly two non-empty bounds.
            if (singleRange.Contains(LowerUpperBoundSeperator.ToString(CultureInfo.InvariantCulture)))
            {
                blockRange = CreateByRange(singleRange);
            }
            else
            {
                blockRange = CreateBySingle(singleRange);
            }
            return blockRange;
        }

        private BlockRange CreateByRange(string singleRange)
        {
            string[] splitRange = singleRange.Split(LowerUpperBoundSeperator);
            if (!IsArrayValid(splitRange))
            {
                return null;
            }

            var lowervalue = ConvertValue(splitRange[LowerValueIndex]);
            var uppervalue = ConvertValue(splitRange[UpperValueIndex]);
            // The bounds are passed in the order they are written: "10-5" gives lower 10 and upper
            // 5, with no swap here.
            return new BlockRange(lowervalue, uppervalue);
        }

        private BlockRange CreateBySingle(string singleRange)
        {
            var value = ConvertValue(singleRange);
            // A single number becomes a range of width one, so "8" gives BlockRange(8, 8).
            return new BlockRange(value, value);
        }

        /// <summary>
        /// A value too large for int, such as "99999999999", is rejected as an invalid range
        /// format.
        /// </summary>
        private int ConvertValue(string value)
        {
            if (!int.TryParse(value.Trim(), out var intValue))
            {
                throw new InvalidRangeFormatException(value);
            }
            return intValue;
        }

        #endregion
    }
}
