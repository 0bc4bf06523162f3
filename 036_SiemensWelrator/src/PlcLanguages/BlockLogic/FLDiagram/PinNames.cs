namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
    /// <summary>
    /// Pin name symbols.
    /// </summary>
    public enum PinNames
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undef,
        /// <summary>
        /// Input
        /// </summary>
        pn_in,
        /// <summary>
        /// Output
        /// </summary>
        pn_out,
        /// <summary>
        /// Enable input
        /// </summary>
        pn_en,
        /// <summary>
        /// Enable output
        /// </summary>
        pn_eno,
        /// <summary>
        /// Preset value or seconds clock pulse
        /// </summary>
        pn_pre,
        /// <summary>
        /// Operand
        /// </summary>
        pn_operand,
        /// <summary>
        /// Gate
        /// </summary>
        pn_gate,
        /// <summary>
        /// State of an operand which is connected to the output
        /// </summary>
        pn_q,
        /// <summary>
        /// Timer
        /// </summary>
        pn_timer,
        /// <summary>
        /// Counter
        /// </summary>
        pn_counter,
        /// <summary>
        /// Set dominant flip flop
        /// </summary>
        pn_s,
        /// <summary>
        /// Reset dominant flip flop
        /// </summary>
        pn_r,
        /// <summary>
        /// Count value in bcd binary coded format
        /// </summary>
        pn_cvbcd,
        /// <summary>
        /// value to be converted
        /// </summary>
        pn_value,
        /// <summary>
        /// Count up
        /// </summary>
        pn_cu,
        /// <summary>
        /// Count down
        /// </summary>
        pn_cd,
        /// <summary>
        /// Pre-set value of counter
        /// </summary>
        pn_pv,
        /// <summary>
        /// Current count value
        /// </summary>
        pn_cv,
        /// <summary>
        /// Remaining time value in bcd format
        /// </summary>
        pn_rtbcd,
        /// <summary>
        /// Bit connection
        /// </summary>
        pn_bit,
        /// <summary>
        /// Remaining time value
        /// </summary>
        pn_rt,
        /// <summary>
        /// Time value
        /// </summary>
        pn_tv,
        /// <summary>
        /// Time remaining
        /// </summary>
        pn_tr,
        /// <summary>
        /// Constant integer
        /// </summary>
        pn_k,
        /// <summary>
        /// Constant timer
        /// </summary>
        pn_g,
        /// <summary>
        /// ELSE signal
        /// </summary>
        pn_else,
        /// <summary>
        /// Greatest value
        /// </summary>
        pn_max,
        /// <summary>
        /// Smallest value
        /// </summary>
        pn_min,
        /// <summary>
        /// Selection bit
        /// </summary>
        pn_sel,
        /// <summary>
        /// Label
        /// </summary>
        pn_label,
        /// <summary>
        /// Block name
        /// </summary>
        pn_block,
        /// <summary>
        /// Element to be ignored
        /// </summary>
        pn_ignore,
        /// <summary>
        /// Intra-block field
        /// </summary>
        pn_field,
        /// <summary>
        /// Member of structure
        /// </summary>
        pn_member,
        /// <summary>
        /// Element number
        /// </summary>
        pn_index,
        /// <summary>
        /// Value of count 0
        /// </summary>
        pn_a,
        /// <summary>
        /// Value of count 1
        /// </summary>
        pn_b,
        /// <summary>
        /// Value of count 2
        /// </summary>
        pn_c,
        /// <summary>
        /// Value of count 3
        /// </summary>
        pn_d,
        /// <summary>
        /// Parameter of the exponent
        /// </summary>
        pn_count,
        /// <summary>
        /// Parameter of the multiplier
        /// </summary>
        pn_n,
        /// <summary>
        /// Pulse length
        /// </summary>
        pn_pt,
        /// <summary>
        /// Elapsed time
        /// </summary>
        pn_et,
        /// <summary>
        /// Count up output
        /// </summary>
        pn_qu,
        /// <summary>
        /// Count down output
        /// </summary>
        pn_qd,
        /// <summary>
        /// Loading value
        /// </summary>
        pn_ld,
        /// <summary>
        /// Main branch input error(s)
        /// </summary>
        pn_error,
        /// <summary>
        /// Register
        /// </summary>
        pn_mem,
        /// <summary>
        /// Identifier
        /// </summary>
        pn_id,
        /// <summary>
        /// Open branch
        /// </summary>
        pn_Openbranch,
        /// <summary>
        /// May help to distinguish between local and global FC pins
        /// </summary>
        pn_ret_val,
        /// <summary>
        /// Size of destination area
        /// </summary>
        pn_size,
        /// <summary>
        /// Destination of one branch
        /// </summary>
        pn_datatype,
        /// <summary>
        /// Source if one branch
        /// </summary>
        pn_var1,
        /// <summary>
        /// Comperator
        /// </summary>
        pn_var2,
        /// <summary>
        /// Variable
        /// </summary>
        pn_var,
        /// <summary>
        /// Opened contact source
        /// </summary>
        pn_src,
        /// <summary>
        /// Opened contact destination
        /// </summary>
        pn_dst,
        /// <summary>
        /// Destination number
        /// </summary>
        pn_dest,
        /// <summary>
        /// Number of branches
        /// </summary>
        pn_case,
        /// <summary>
        /// start address register
        /// </summary>
        pn_arr,
        /// <summary>
        /// Number of bitrows
        /// </summary>
        pn_dim,
        /// <summary>
        /// Max enum
        /// </summary>
        pn_MaxEnum,
        /// <summary>
        /// No pin name (Undef)
        /// </summary>
        None = Undef,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ANY = 64,
        AddressTop = 65,
        ArrayIndex = 66,
        BI = 67,
        BIE = 68,
        BR = 69,
        BadIn = 70,
        Bit = 71,
        Branch = 72,
        CD = 73,
        CLK = 74,
        CONTACT_COIL_STK = 75,
        CONTACT_COIL_STK2 = 76,
        CONVERT_IN = 77,
        CTRL = 78,
        CTRL2 = 79,
        CTUD_CU = 80,
        CU = 81,
        CV = 82,
        Case = 83,
        Cd = 84,
        CdOut = 85,
        CharIndex = 86,
        CheckMinLen = 87,
        Cnt = 88,
        CoilInput = 89,
        CoilOutPin = 90,
        CoilOutput = 91,
        Connection_EN = 92,
        Connection_ENO = 93,
        Contact = 94,
        Cu = 95,
        CuOut = 96,
        Cuint = 97,
        Cv = 98,
        DST1 = 99,
        DT = 100,
        Dest = 101,
        ELSE = 102,
        EN = 103,
        EN1 = 104,
        ENO = 105,
        ENOUT = 106,
        ENPin = 107,
        EN_LOP = 108,
        EN_R = 109,
        ET = 110,
        Else = 111,
        Empty = 112,
        En = 113,
        EnMLFB = 114,
        EnOut = 115,
        Enable = 116,
        EnableInput = 117,
        EnableOut = 118,
        EnableOutput = 119,
        EnableOutputLeft = 120,
        Eno = 121,
        EnoMLFB = 122,
        EqIn = 123,
        EqVar = 124,
        FBout = 125,
        FLD_ASSIGNMENT_CONTACT = 126,
        FLD_CONTACT_IN = 127,
        FLD_IN = 128,
        FUP_ENO = 129,
        First = 130,
        FlipFlopEnableOutput = 131,
        FrstOprnd = 132,
        FrstXFlow = 133,
        G = 134,
        Generic = 135,
        GenericInputPinAfterClosingBracket = 136,
        GenericInputPinBeforeOpeningBracket = 137,
        GetRefdInstanceField = 138,
        GlobalParameter = 139,
        ID = 140,
        IN = 141,
        IN0 = 142,
        IN1 = 143,
        IN2 = 144,
        IN3 = 145,
        IN4 = 146,
        INDEX = 147,
        INPUT_PARAM = 148,
        In = 149,
        In0 = 150,
        In1 = 151,
        In2 = 152,
        InEnable = 153,
        In_1 = 154,
        Inn = 155,
        Inout1 = 156,
        Input = 157,
        Input1 = 158,
        InputPin_1st = 159,
        Invalid = 160,
        K = 161,
        L = 162,
        LBL = 163,
        LEN = 164,
        LIN = 165,
        LINE_OUT = 166,
        LOAD = 167,
        LOUT = 168,
        Last = 169,
        LeftPower = 170,
        LeftPowerLine = 171,
        LineIn = 172,
        LineOut = 173,
        LinePin = 174,
        LiteralOrTIn1 = 175,
        Lo = 176,
        LowerDisplayInputEntry = 177,
        M = 178,
        MASTERPIN = 179,
        Mask = 180,
        MxSel = 181,
        NR = 182,
        NUMBER = 183,
        Neg = 184,
        OPERAND = 185,
        OUT = 186,
        OUT1 = 187,
        OWN_CONVERT_IN = 188,
        Off = 189,
        Open = 190,
        OpenBranch = 191,
        OpenConnection = 192,
        Operand = 193,
        Operand1 = 194,
        Operand2 = 195,
        Operand3 = 196,
        OperationStatus = 197,
        Out = 198,
        Out1 = 199,
        OutPutY = 200,
        Out_1 = 201,
        Output = 202,
        P = 203,
        P09Q = 204,
        PB_IN = 205,
        PIN_IN = 206,
        PIN_SWTH__else = 207,
        PROCEDURAL_ON_PIN = 208,
        PT = 209,
        PV = 210,
        Par = 211,
        Parameter = 212,
        ParameterOut = 213,
        Parammo = 214,
        PartPinseq1 = 215,
        PinCVW = 216,
        PinDBNumO = 217,
        PinDemuxNumberOfOutputs = 218,
        PinEnable = 219,
        PinIn = 220,
        PinLeft = 221,
        PinOut = 222,
        Pre = 223,
        Pt = 224,
        Pv = 225,
        Q = 226,
        QU = 227,
        QUAD_MOVE_IN1 = 228,
        Q_COUNTER = 229,
        Q_FLIPFLOP = 230,
        Q_TIMER = 231,
        Qe = 232,
        Quad = 233,
        R = 234,
        RESET_COIL_RS = 235,
        RESET_DOMINANT_COIL_RS = 236,
        RET_VAL = 237,
        RLO = 238,
        Record = 239,
        RefDB2Deref = 240,
        RegNr1 = 241,
        Reset = 242,
        Result = 243,
        ReturnValue = 244,
        RlvPb_2 = 245,
        S = 246,
        S1 = 247,
        SET_COIL_RS = 248,
        SET_DOMINANT_COIL_RS = 249,
        SIMATIC__FBD__CONNECTION__MASTER1 = 250,
        SRC_PORT_1 = 251,
        SRC_PORT_2 = 252,
        Send = 253,
        SetInput = 254,
        SimpleValue = 255,
        Src = 256,
        Start = 257,
        StdPx = 258,
        SwitchGateK = 259,
        T = 260,
        TEN = 261,
        TENO = 262,
        TRRew = 263,
        TV = 264,
        Tab = 265,
        Temp = 266,
        TimerBI = 267,
        TimerQ = 268,
        TimerR = 269,
        TimerRt = 270,
        TimerRtbcd = 271,
        TimerTv = 272,
        TopConnection = 273,
        TriggerBit = 274,
        Undefined = 275,
        Up = 276,
        UpperDisplayInputEntry = 277,
        V = 278,
        VALUE = 279,
        b = 280,
        en = 281,
        @in = 282,
        k = 283,
        kCon = 284,
        label1 = 285,
        noCon = 286,
        opCoilSetResetInst = 287,
        pn_Constant = 288,
        pn_powerlinestart = 289,
        q = 290,
    }
}
