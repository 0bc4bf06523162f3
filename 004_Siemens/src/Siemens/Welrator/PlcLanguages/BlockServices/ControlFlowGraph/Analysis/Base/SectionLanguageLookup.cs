namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    using System.ComponentModel;

    using Framework;

    /// <summary>
    /// Lookup class to determine the value for a certatin <see cref="SectionLanguage"/>.
    /// </summary>
    /// <typeparam name="T">The type of the value</typeparam>
    internal class SectionLanguageLookup<T>
    {
        /// <summary>
        /// The FLD instance.
        /// </summary>
        private readonly T m_Fld;

        /// <summary>
        /// The Graph instance.
        /// </summary>
        private readonly T m_Graph;

        /// <summary>
        /// The BRIVOBEX instance.
        /// </summary>
        private readonly T m_Brivobex;

        /// <summary>
        /// The STL instance.
        /// </summary>
        private readonly T m_Stl;

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionLanguageLookup{T}"/> class.
        /// </summary>
        /// <param name="fld">The FLD instance.</param>
        /// <param name="stl">The STL instance.</param>
        /// <param name="brivobex">The BRIVOBEX instance.</param>
        /// <param name="graph">The Graph instance.</param>
        public SectionLanguageLookup(T fld, T stl, T brivobex, T graph)
        {
            // Fields are assigned by name, so the constructor's parameter order (fld, stl, brivobex,
            // graph) is what callers must follow, not the field order.
            m_Fld = fld;
            m_Graph = graph;
            m_Brivobex = brivobex;
            m_Stl = stl;
        }

        /// <summary>
        /// Gets the instance for the specified language.
        /// </summary>
        /// <param name="language">The specific language.</param>
        /// <returns>The instance for the specified language.</returns>
        /// <exception cref="InvalidEnumArgumentException">is thrown if the given <see cref="SectionLanguage"/> value is not valid.</exception>
        public T Get(SectionLanguage language)
        {
            // A null stored for a language is returned as null, not treated as missing; only
            // values outside the four listed cases throw.
            switch (language)
            {
                case SectionLanguage.Fld:
                    return m_Fld;
                case SectionLanguage.Graph:
                    return m_Graph;
                case SectionLanguage.Brivobex:
                    return m_Brivobex;
                case SectionLanguage.Stl:
                    return m_Stl;
                default:
                    // Unknown enum values fail loudly here instead of silently falling back to one
                    // of the four languages.
                    throw new InvalidEnumArgumentException(
                        nameof(language),
                        (int)language,
                        typeof(SectionLanguage));
            }
        }
    }
}
