using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Scripts;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Builds generated safety block names from a base name, an optional numbered postfix and a
    /// suffix.
    /// </summary>
    public class BlockNameTemplate
    {
        public const string BasicFormat = "{0}";

        private string m_Suffix;

        private string m_Format;

        private string m_BlockName;

        private int m_SequentialNumber;

        /// <summary>
        /// Create BlockNameTemplate object.
        /// </summary>
        /// <param name="blockName"> name of failsafe block</param>
        /// <param name="format">type of postfix</param>
        /// <param name="suffix">failsafe block N or I</param>
        /// <param name="sequentialNumber">number to be padded</param>
        private BlockNameTemplate(string blockName, string format, string suffix, int sequentialNumber)
        {
            m_Suffix = suffix;
            m_Format = format;
            m_BlockName = blockName;
            m_SequentialNumber = sequentialNumber;
        }

        /// <summary>
        /// Create a BlockNameTemplate object.
        /// </summary>
        /// <param name="blockName">name of the failsafe block</param>
        /// <param name="format">type of postfix</param>
        /// <param name="suffix">failsafe block N or I</param>
        /// <param name="sequentialNumber">number to be padded</param>
        public static BlockNameTemplate GetObject(string blockName, string format = BasicFormat, string suffix = "", int sequentialNumber = 1)
        {
            return new BlockNameTemplate(blockName, format, suffix, sequentialNumber);
        }

        /// <summary>
        /// Generates non variant name for safety block
        /// </summary>
        /// <returns>genrated name for safety block</returns>
        public string GetStandardName()
        {
            // Gives the base name plus the suffix with no number, for example "F" plus "_N" gives
            // "F_N".
            return m_BlockName + m_Suffix;
        }

        /// <summary>
        /// Generates variant name for safety block.
        /// </summary>
        /// <returns>genrated name for F-Block eg. F_1_N</returns>
        public string GetVariantName()
        {
            // Each call uses the current number and then increments it; with format "_{0}"
            // starting at 1, the calls give F_1_N, then F_2_N.
            string postFix = string.Format(m_Format, m_SequentialNumber);
            m_SequentialNumber++;
            return m_BlockName + postFix + m_Suffix;
        }
    }
}
