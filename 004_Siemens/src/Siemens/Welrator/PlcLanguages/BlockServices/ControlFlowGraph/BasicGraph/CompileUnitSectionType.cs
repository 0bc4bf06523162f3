namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    /// <summary>
    /// Denotes the kind of structure-sections defined in diagrams.
    /// </summary>
    public enum CompileUnitSectionType : short
    {
        /// <summary>
        /// Zero value and default: a plain section with neither an entry nor an exit role. With
        /// implicit numbering, EntrySection is 1 and ExitSection is 2.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Denotes a section, that has to be considered specially. Namely it 
        /// denotes a section of the diagram, that is executed, when the control reaches the 
        /// root network. ENTRY sections are not exit-sections.
        /// </summary>
        EntrySection,

        /// <summary>
        /// Denotes a sectiont that has to be considered specially. Namely it 
        /// denotes a section of the diagram, that is executed, when the control reaches the 
        /// End of the root network, after all other statements have been executed and control 
        /// should be returned to the caller in a clear/cold manner. EXIT sections are not 
        /// entry-sections.
        /// </summary>
        ExitSection
    }
}
