namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// The different dictionaries used in PlcLanguages
    /// </summary>
    public enum DictTypes
    {
        /// <summary>Dictionary type undefined</summary>
        DICT_UNDEF = 0,
        /// <summary>Offset dictionary for the program body for networks (line based)</summary>
        DICT_BODYDESC,
        /// <summary>Program code comments (zipped) for networks</summary>
        DICT_NWC,
        /// <summary>Program network titles (zipped)</summary>
        DICT_NWT,
        /// <summary>Dictionary for the callee list</summary>
        DICT_CALLEELIST,
        /// <summary>Dictionary for code data</summary>
        DICT_CODEDATA,
        /// <summary>Dictionary for debug data</summary>
        DICT_DEBUGINFO,
        /// <summary>Dictionary for the interface signature</summary>
        DICT_INTFSIGN,
        /// <summary>Dictionary for the optimize information</summary>
        DICT_OPTIMIZEINFO,
        /// <summary>Dictionary for preconnected external references</summary>
        DICT_EXTREFDATA,
        /// <summary>Dictionary for internal reference data</summary>
        DICT_INTREFDATA,
        /// <summary>Offset dictionary for tag based interface comments, Type and InitValue</summary>
        /// <remarks>This tag dictionary is built by the linker at the end of the porting pass
        /// and is set as interface description in code block (DICT_INTFDESC).
        /// The content will not be compressed because the header will not be exported.
        /// UDTs only use this dictionary.
        /// </remarks>
        DICT_TAGINTFDESC,
        /// <summary>Offset dictionary for interface comments, Type and InitValue</summary>
        /// <remarks>For block this dictionary will be stored in header file (.hdr). UDTs stores the merged
        /// dictionaries DICT_TAGINTFDESC and DICT_INTFDESC
        /// </remarks>
        DICT_INTFDESC,
        /// <summary>Offset dictionary for tag based comments</summary>
        DICT_TAGLINECOMM,
        /// <summary>Dictionary container for line comments</summary>
        DICT_BODYLINECOMM,
        /// <summary>Line based offset dictionary for interface comments</summary>
        DICT_INTFLINECOMM,
        /// <summary>Dictionary of identifier information for STX - DBs</summary>
        DICT_IDENTES,
        /// <summary>Compiler settings</summary>
        /// <remarks>Language independant dictionary</remarks>
        DICT_COMPSETTINGS,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DCOM_XML = 18,
        DICT_BodyDescription = 19,
        DICT_DescriptionIdentES = 20,
        DICT_InterfaceDescription = 21,
        DICT_LineComment = 22,
        DTB_COMPILERSETTINGS = 23,
        DTB_IDENTEXT = 24,
        DTB_UUCFLDATA = 25,
        DT_COMPILE_UNIT = 26,
        DT_COMPILE_UNIT4 = 27,
        DT_COMPILE_UNIT_COMMENTS = 28,
        DT_INTERFACE = 29,
        DT_INTERFACE_IDENTS = 30,
        DT_NETWORK_COMMENT = 31,
        DT_NETWORK_TITLE = 32,
        DT_TAGS_AND_AREAS_INTERFACE = 33,
        DT_TAGS_LINE_COMMENTS = 34,
        IECFBS = 35,
        IdentES = 36,
        Interface = 37,
        InterfaceDescription = 38,
        LinComments = 39,
        OMS_DICT_SERVERING = 40,
        UDM_BODYDESCRIPTION = 41,
        UDM_COMPOPT = 42,
        UDM_DBINFO = 43,
        UDM_IDENTES = 44,
        UDM_INTREFDATA = 45,
        UDM_LINECOMMENT = 46,
        UDM_NETWORKCOMMENT = 47,
        UDM_NETWORKTITLE = 48,
        UDM_XREFINFO = 49,
        XDBDICT_XrefInfo = 50,
        eDebugData = 51,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ASOMContextDict = 52,
        CompilerSettings = 53,
        GlobalInTagDict = 54,
        IFR_INTERFACEDESCRIPTION = 55,
        IFR_LINECOMMENT = 56,
        IdentCommentDict = 57,
        IdentESDict = 58,
        THT_BLOCK_IFR = 59,
        THT_GLOBDECL_IFR = 60,
        THT_INIT_IFR = 61,
        THT_INSTOP_TYPES_IFR = 62,
        THT_NETWORK_COMMENT_IFR = 63,
        THT_NETWORK_IFR = 64,
        THT_NETWORK_TITLE_IFR = 65,
        THT_PLC_ALARM_IFR = 66,
        THT_STEPBYSTEP_IFR = 67,
        THT_XREF_IFR = 68,
        bdt_identES = 69,
        dtIdentPart = 70,
    }

    /// <summary>
    /// Version of used dictionaries
    /// </summary>
    public enum DictionaryVersionType
    {
        /// <summary>
        /// Version 1.0 with cr16LF
        /// </summary>
        V11Compatible = 1,
        /// <summary>
        /// Version 1.2 supporting also LF - needed for project language
        /// </summary>
        V12Compatible = 2,
        // The name the block logic's dictionaries give version 1.2.
        BlockDictionaryVersion_V12 = V12Compatible,
    }
}
