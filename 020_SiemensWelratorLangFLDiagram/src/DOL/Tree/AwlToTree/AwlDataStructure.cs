namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// AWL node type
    /// </summary>
    public enum AwlNodeTypes
    {
        /// <summary>
        /// None awl node type
        /// </summary>
        None,
        /// <summary>
        /// Root awl node type
        /// </summary>
        Root,
        /// <summary>
        /// Uroot awl node type
        /// </summary>
        URoot,
        /// <summary>
        /// Node awl node type
        /// </summary>
        Node,
        /// <summary>
        /// Box awl node type
        /// </summary>
        Box,
        /// <summary>
        /// Leaf awl node type
        /// </summary>
        Leaf,
        /// <summary>
        /// Coil awl node type
        /// </summary>
        Coil,
        /// <summary>
        /// Short leaf awl node types
        /// </summary>
        SLeaf,
        /// <summary>
        /// Short coil awl node type
        /// </summary>
        Scoil
    }

    /// <summary>
    /// AWL token type
    /// </summary>
    public enum AwlTokenType
    {
        /// <summary>
        /// ABS
        /// </summary>
        ABS,
        /// <summary>
        /// ACOS
        /// </summary>
        ACOS,
        /// <summary>
        /// AD
        /// </summary>
        AD,
        /// <summary>
        /// ADDD
        /// </summary>
        ADDD,
        /// <summary>
        /// ADDI
        /// </summary>
        ADDI,
        /// <summary>
        /// ADDR
        /// </summary>
        ADDR,
        /// <summary>
        /// ASGN (Symbolic name or keyword)
        /// </summary>
        ASGN,
        /// <summary>
        /// ASGN_U
        /// </summary>
        ASGN_U,
        /// <summary>
        /// ASGN (Bin operator)
        /// </summary>
        ASGNbin,
        /// <summary>
        /// ASGN (tabulator)
        /// </summary>
        ASGNtab,
        /// <summary>
        /// ASIN
        /// </summary>
        ASIN,
        /// <summary>
        /// ATAN
        /// </summary>
        ATAN,
        /// <summary>
        /// OpenDB
        /// </summary>
        OpenDB,
        /// <summary>
        /// OpenDI
        /// </summary>
        OpenDI,
        /// <summary>
        /// AW
        /// </summary>
        AW,
        /// <summary>
        /// BLDctr
        /// </summary>
        BLDctr,
        /// <summary>
        /// BLDtab
        /// </summary>
        BLDtab,
        /// <summary>
        /// CCoil (next to token U)
        /// </summary>
        CCoil,
        /// <summary>
        /// CEIL
        /// </summary>
        CEIL,
        /// <summary>
        /// CLR
        /// </summary>
        CLR,
        /// <summary>
        /// COS
        /// </summary>
        COS,
        /// <summary>
        /// DED
        /// </summary>
        DED,
        /// <summary>
        /// DEF
        /// </summary>
        DEF,
        /// <summary>
        /// DIVD
        /// </summary>
        DIVD,
        /// <summary>
        /// DIVI
        /// </summary>
        DIVI,
        /// <summary>
        /// DIVR
        /// </summary>
        DIVR,
        /// <summary>
        /// DUD
        /// </summary>
        DUD,
        /// <summary>
        /// DUF
        /// </summary>
        DUF,
        /// <summary>
        /// EQD
        /// </summary>
        EQD,
        /// <summary>
        /// EQI
        /// </summary>
        EQI,
        /// <summary>
        /// EQR
        /// </summary>
        EQR,
        /// <summary>
        /// EXP
        /// </summary>
        EXP,
        /// <summary>
        /// FD
        /// </summary>
        FD,
        /// <summary>
        /// FDG
        /// </summary>
        FDG,
        /// <summary>
        /// FLR
        /// </summary>
        FLR,
        /// <summary>
        /// FN
        /// </summary>
        FN,
        /// <summary>
        /// FP
        /// </summary>
        FP,
        /// <summary>
        /// GED
        /// </summary>
        GED,
        /// <summary>
        /// GEI
        /// </summary>
        GEI,
        /// <summary>
        /// GER
        /// </summary>
        GER,
        /// <summary>
        /// GTD
        /// </summary>
        GTD,
        /// <summary>
        /// GTI
        /// </summary>
        GTI,
        /// <summary>
        /// GTR
        /// </summary>
        GTR,
        /// <summary>
        /// INVD
        /// </summary>
        INVD,
        /// <summary>
        /// INVI
        /// </summary>
        INVI,
        /// <summary>
        /// L
        /// </summary>
        L,
        /// <summary>
        /// L (FC input)
        /// </summary>
        L_L,
        /// <summary>
        /// L (FB input)
        /// </summary>
        L_Lsuper,
        /// <summary>
        /// L (static)
        /// </summary>
        L_S,
        /// <summary>
        /// L (autom.static)
        /// </summary>
        L_SA,
        /// <summary>
        /// L (Att. autom.static)
        /// </summary>
        L_SAcoil,
        /// <summary>
        /// L (Except.FB/SFB pinning)
        /// </summary>
        L_SE,
        /// <summary>
        /// L (Att. except. FB/SFB pinning)
        /// </summary>
        L_SEcoil,
        /// <summary>
        /// L (FB pinning)
        /// </summary>
        L_SI,
        /// <summary>
        /// L (Att. FB pinning)
        /// </summary>
        L_SIcoil,
        /// <summary>
        /// L (impl.static)
        /// </summary>
        L_SS,
        /// <summary>
        /// L (Att.impl.static)
        /// </summary>
        L_SScoil,
        /// <summary>
        /// L (in VDB)
        /// </summary>
        L_SV,
        /// <summary>
        /// L (Att.in VDB)
        /// </summary>
        L_SVcoil,
        /// <summary>
        /// LC
        /// </summary>
        LC,
        /// <summary>
        /// LED
        /// </summary>
        LED,
        /// <summary>
        /// LEI
        /// </summary>
        LEI,
        /// <summary>
        /// LER
        /// </summary>
        LER,
        /// <summary>
        /// LN
        /// </summary>
        LN,
        /// <summary>
        /// LTD
        /// </summary>
        LTD,
        /// <summary>
        /// LTI
        /// </summary>
        LTI,
        /// <summary>
        /// LTR
        /// </summary>
        LTR,
        /// <summary>
        /// MCRA
        /// </summary>
        MCRA,
        /// <summary>
        /// MCRD
        /// </summary>
        MCRD,
        /// <summary>
        /// MCRE
        /// </summary>
        MCRE,
        /// <summary>
        /// MCRS
        /// </summary>
        MCRS,
        /// <summary>
        /// MOD
        /// </summary>
        MOD,
        /// <summary>
        /// MULD
        /// </summary>
        MULD,
        /// <summary>
        /// MULI
        /// </summary>
        MULI,
        /// <summary>
        /// MULR
        /// </summary>
        MULR,
        /// <summary>
        /// NED
        /// </summary>
        NED,
        /// <summary>
        /// NEGD
        /// </summary>
        NEGD,
        /// <summary>
        /// NEGI
        /// </summary>
        NEGI,
        /// <summary>
        /// NEGR
        /// </summary>
        NEGR,
        /// <summary>
        /// NEI
        /// </summary>
        NEI,
        /// <summary>
        /// NER
        /// </summary>
        NER,
        /// <summary>
        /// NOP 0
        /// </summary>
        NOP_0,
        /// <summary>
        /// NOT
        /// </summary>
        NOT,
        /// <summary>
        /// O
        /// </summary>
        O,
        /// <summary>
        /// OD
        /// </summary>
        OD,
        /// <summary>
        /// ON
        /// </summary>
        ON,
        /// <summary>
        /// ONPAR
        /// </summary>
        ONPAR,
        /// <summary>
        /// OPAR
        /// </summary>
        OPAR,
        /// <summary>
        /// OW
        /// </summary>
        OW,
        /// <summary>
        /// Osolo
        /// </summary>
        Osolo,
        /// <summary>
        /// PAR
        /// </summary>
        PAR,
        /// <summary>
        /// R
        /// </summary>
        R,
        /// <summary>
        /// Rcoil (operand for short form RO)
        /// </summary>
        Rcoil,
        /// <summary>
        /// RLD
        /// </summary>
        RLD,
        /// <summary>
        /// RND
        /// </summary>
        RND,
        /// <summary>
        /// RRD
        /// </summary>
        RRD,
        /// <summary>
        /// S
        /// </summary>
        S,
        /// <summary>
        /// Scoil (operand for short form SO)
        /// </summary>
        Scoil,
        /// <summary>
        /// SAVE
        /// </summary>
        SAVE,
        /// <summary>
        /// SAVE (BEA)
        /// </summary>
        SAVE_BEA,
        /// <summary>
        /// SAVE (BEB)
        /// </summary>
        SAVE_BEB,
        /// <summary>
        /// SET
        /// </summary>
        SET,
        /// <summary>
        /// SIN
        /// </summary>
        SIN,
        /// <summary>
        /// SLD
        /// </summary>
        SLD,
        /// <summary>
        /// SLW
        /// </summary>
        SLW,
        /// <summary>
        /// SPA
        /// </summary>
        SPA,
        /// <summary>
        /// SPB
        /// </summary>
        SPB,
        /// <summary>
        /// SPBN
        /// </summary>
        SPBN,
        /// <summary>
        /// SPBNB
        /// </summary>
        SPBNB,
        /// <summary>
        /// SQR
        /// </summary>
        SQR,
        /// <summary>
        /// SQRT
        /// </summary>
        SQRT,
        /// <summary>
        /// SRD
        /// </summary>
        SRD,
        /// <summary>
        /// SRW
        /// </summary>
        SRW,
        /// <summary>
        /// SVD
        /// </summary>
        SVD,
        /// <summary>
        /// SVW
        /// </summary>
        SVW,
        /// <summary>
        /// SUBD
        /// </summary>
        SUBD,
        /// <summary>
        /// SUBI
        /// </summary>
        SUBI,
        /// <summary>
        /// SUBR
        /// </summary>
        SUBR,
        /// <summary>
        /// T
        /// </summary>
        T,
        /// <summary>
        /// TAN
        /// </summary>
        TAN,
        /// <summary>
        /// TRC
        /// </summary>
        TRC,
        /// <summary>
        /// U
        /// </summary>
        U,
        /// <summary>
        /// U BLD edge
        /// </summary>
        U_BLDedge,
        /// <summary>
        /// Box BLD
        /// </summary>
        CallBox,
        /// <summary>
        /// UCoil
        /// </summary>
        UCoil,
        /// <summary>
        /// UN
        /// </summary>
        UN,
        /// <summary>
        /// UNPAR
        /// </summary>
        UNPAR,
        /// <summary>
        /// UPAR
        /// </summary>
        UPAR,
        /// <summary>
        /// X
        /// </summary>
        X,
        /// <summary>
        /// XN
        /// </summary>
        XN,
        /// <summary>
        /// XOD
        /// </summary>
        XOD,
        /// <summary>
        /// XOW
        /// </summary>
        XOW,
        /// <summary>
        /// XNPAR
        /// </summary>
        XNPAR,
        /// <summary>
        /// XPAR
        /// </summary>
        XPAR,
        /// <summary>
        /// Xsolo
        /// </summary>
        Xsolo,
        /// <summary>
        /// ZR
        /// </summary>
        ZR,
        /// <summary>
        /// ZRcoil (operand for short form ZRO)
        /// </summary>
        ZRcoil,
        /// <summary>
        /// ZV
        /// </summary>
        ZV,
        /// <summary>
        /// ZVcoil (operand for short form ZVO)
        /// </summary>
        ZVcoil,
        /// <summary>
        /// End of file
        /// </summary>
        EOF,
        /// <summary>
        /// undefined
        /// </summary>
        Undef,
        /// <summary>
        /// TABopndU (operand of symbolic U instructions of the table editor, e.g. "A" of U="A")
        /// </summary>
        TABopndU,
        /// <summary>
        /// TABopndUN (operand of symbolic UN instructions of the table editor, e.g. "A" of UN="A")
        /// </summary>
        TABopndUN,
        /// <summary>
        /// TABopndO (operand of symbolic O instructions of the table editor, e.g. "A" of O="A")
        /// </summary>
        TABopndO,
        /// <summary>
        /// TABopndON (operand of symbolic ON instructions of the table editor, "A" of ON="A")
        /// </summary>
        TABopndON,
        /// <summary>
        /// TABopndX (operand of symbolic X instructions of the table editor, e.g. "A" of X="A")
        /// </summary>
        TABopndX,
        /// <summary>
        /// TABopndXN (operand of symbolic XN instructions of the table editor, e.g. "A" of XN="A")
        /// </summary>
        TABopndXN
    }

    /// <summary>
    /// BLD Type
    /// </summary>
    public enum BldType
    {
        /// <summary>
        /// None bld type
        /// </summary>
        None,
        /// <summary>
        /// Trigger bld type
        /// </summary>
        Trigger = 100,
        /// <summary>
        /// Counter bld type
        /// </summary>
        Counter = 101,
        /// <summary>
        /// Spule bld type
        /// </summary>
        Spule = 102,
        /// <summary>
        /// FB-Param bld type
        /// </summary>
        FB_Param = 103
    }
}
