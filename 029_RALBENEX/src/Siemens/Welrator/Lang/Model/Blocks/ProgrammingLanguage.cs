namespace Siemens.Welrator.Lang.Model.Blocks {
    
    
    /// <summary>
    /// The programming language of a block, a compile unit or a code block (an attribute value of the
    /// meta model, created by ProgrammingLanguageFactory from its number). The languages are named by
    /// the parts that tell them apart.
    /// Each language has the number of the block handling's language of the same name (035): 009's BlockFactory and
    /// OOPFactory compare the two by number. NotSet and NotSpecified are its Undefined and Unspecified; the languages
    /// only this copy names follow its highest number.
    /// </summary>
    public enum ProgrammingLanguage {
        
        NotSet = 0,
        
        NotSpecified = 604,
        
        DontCare = 907,
        
        NONE = 606,
        
        UNDEFINED = 602,
        
        Awl = 621,
        
        BRIVOBEX = 4,
        
        Brivobex = 641,
        
        CPU_DB = 649,
        
        DATA_BLOCK = 916,
        
        DB = 657,
        
        ENO = 917,
        
        FBD = 3,
        
        FBD_IEC = 683,
        
        FLD = 705,
        
        FUP = 709,
        
        F_FBD = 711,
        
        F_LAD = 717,
        
        GRAPH = 738,
        
        GRAPH500 = 918,
        
        GRAPH_ADDINFOS = 741,
        
        Graph = 6,
        
        HiGraph = 750,
        
        LAD = 2,
        
        LADCFC = 775,
        
        LAD_IEC = 785,
        
        Ladder = 803,
        
        Lit = 919,
        
        PLCDataType = 823,
        
        PRODIAG_FB = 920,
        
        RESOURCE = 921,
        
        RGRAPH_608 = 837,
        
        SAFETY_DB = 845,
        
        ST = 863,
        
        STEP7Graphic = 922,
        
        STL = 864,
        
        Stl = 882,
        
        Uni = 923,
        
        // The language of a user data type kept as a library type's data (named by the library type support of 011).
        IecPlLibraryTypeData = 924,
        
        // The language the ident manager's supervision check names (a supervision FB written in it hosts no ident manager).
        BRIVOBEX_U = 925,
        // Members the loader, online and Openness code names (numbered as the summary says).
        k_dbMotion = 926,
        CPUDB = 648,
        // Members the PLC languages name that this copy lacked (numbered as the summary says).
        BRIVOBEXDriver = 904,
        ExternalSource = 905,
        UnifiedProgrammingLanguage = 893,
        // The RSE's name (048) of the block language that STL, LAD and FBD sources share.
        AWL_KOP_FUP = 906,
        // The language the block factory's Openness creation names for safety programs (it needs the fail-safe option).
        Siemens_Safety_Programming = 927,
    }
}
