namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    #region Internal Types

    /// <summary>
    /// Stores different strings for several different indentation levels.
    /// It is used for xml serialization debugging.
    /// </summary>
    internal class PreamblePerLevel
    {
        #region Data

        /// <summary>
        /// A mapping of indentation level to corresponding preamble string.
        /// </summary>
        private IDictionary<uint, string> m_PreamblePerLevel;

        /// <summary>
        /// The base preamble used for construction of the final preamble, given the indentation level.
        /// </summary>
        private readonly string m_BasePreamble;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of <see cref="PreamblePerLevel"/> class.
        /// </summary>
        /// <param name="basePreamble">
        /// The base preamble used for construction of the final preamble, given the indentation level.
        /// </param>
        public PreamblePerLevel(string basePreamble = "    ")
        {
            // An empty base preamble would make every level the same empty string, so it is
            // rejected along with null.
            if (string.IsNullOrEmpty(basePreamble))
            {
                throw new ArgumentNullException(nameof(basePreamble));
            }

            m_BasePreamble = basePreamble;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets preamble for specific indentation level.
        /// </summary>
        /// <param name="level">The indentation level from the beginning. 0 means no indentation.</param>
        /// <returns>The preamble string for the supplied indentation level.</returns>
        public string GetPreambleForLevel(uint level)
        {
            // The cache is created on first use, so an instance that is never asked for a preamble
            // allocates no dictionary.
            if (m_PreamblePerLevel == null)
            {
                m_PreamblePerLevel = new Dictionary<uint, string>(1);
            }

            string preamble;
            // Each level is built once; later calls for the same level return the cached string.
            if (m_PreamblePerLevel.TryGetValue(level, out preamble))
            {
                return preamble;
            }

            var preambleBuilder = new StringBuilder();
            // The preamble is the base repeated level times, e.g. level 3 with the default four
            // spaces gives twelve spaces; level 0 gives an empty string.
            for (var i = 0; i < level; ++i)
            {
                preambleBuilder.Append(m_BasePreamble);
            }

            // Add is safe here because TryGetValue just reported the key as absent.
            m_PreamblePerLevel.Add(level, preambleBuilder.ToString());

            return preambleBuilder.ToString();
        }

        #endregion
    }

    #endregion
}
