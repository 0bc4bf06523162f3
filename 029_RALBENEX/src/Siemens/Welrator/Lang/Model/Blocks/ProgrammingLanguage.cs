namespace Siemens.Welrator.Lang.Model.Blocks {
    
    
    /// <summary>
    /// The programming language of a block, a compile unit or a code block (an attribute value of the
    /// meta model, created by ProgrammingLanguageFactory from its number). The languages are named by
    /// the parts that tell them apart.
    /// </summary>
    public enum ProgrammingLanguage {
        
        NotSet,
        
        NotSpecified,
        
        DontCare,
        
        NONE,
        
        UNDEFINED,
        
        Awl,
        
        BRIVOBEX,
        
        Brivobex,
        
        CPU_DB,
        
        DATA_BLOCK,
        
        DB,
        
        ENO,
        
        FBD,
        
        FBD_IEC,
        
        FLD,
        
        FUP,
        
        F_FBD,
        
        F_LAD,
        
        GRAPH,
        
        GRAPH500,
        
        GRAPH_ADDINFOS,
        
        Graph,
        
        HiGraph,
        
        LAD,
        
        LADCFC,
        
        LAD_IEC,
        
        Ladder,
        
        Lit,
        
        PLCDataType,
        
        PRODIAG_FB,
        
        RESOURCE,
        
        RGRAPH_608,
        
        SAFETY_DB,
        
        ST,
        
        STEP7Graphic,
        
        STL,
        
        Stl,
        
        Uni,
        
        // The language of a user data type kept as a library type's data (named by the library type support of 011).
        IecPlLibraryTypeData,
        
        // The language the ident manager's supervision check names (a supervision FB written in it hosts no ident manager).
        BRIVOBEX_U,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        k_dbMotion = 40,
        CPUDB = 41,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BRIVOBEXDriver = 42,
        ExternalSource = 43,
        UnifiedProgrammingLanguage = 44,
        // The RSE's name (048) of the block language that STL, LAD and FBD sources share.
        AWL_KOP_FUP = 45,
        // The language the block factory's Openness creation names for safety programs (it needs the fail-safe option).
        Siemens_Safety_Programming = 46,
    }
}
