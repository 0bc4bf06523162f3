namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree

{

    /// <summary>
    /// Selects how a node is attached relative to the previously placed node while the text form is
    /// converted into the tree. Values are explicit, so renumbering would change any stored or
    /// exchanged codes.
    /// </summary>
    public enum eNodeInsertType

    {

        /// <summary>

        /// Textline indenting starts in Textlad starts with brother, Textlad starts in AWL with son

        /// </summary>

        Default = 0,



        /// <summary>

        /// Change the children of this node to be the children of the power rail.

        /// </summary>

        AppendSon = 1,



        /// <summary>

        /// Make this node the first child of the first node and eliminate the last child of last node.

        /// </summary>

        PrependSon = 2,



        /// <summary>

        /// Make this node the brother of last node and eliminate it from last node's children.

        /// </summary>

        AppendBrother = 3,



        /// <summary>

        /// Make this node become the parent of last node and eliminate it from last node's children.

        /// </summary>

        InsertAsParent = 4

    }



    /// <summary>

    /// All possible opcodes in our FLD. 

    /// Definition adopted from STEP7 and alignment to TextLad type definition to keep compatibility between platform 

    /// </summary>

    public enum TreeOp


    {

        /// <summary>

        /// Operand operator

        /// </summary>

        NoOp, 



        /// <summary>
        /// The values continue implicitly from NoOp = 0, so Or = 1, And = 2 and so on up to Ss = 9.
        /// Inserting a member anywhere before GtInt shifts every later opcode up to BoxCallSfc.
        /// </summary>
        Or, And, Tab, Sr, Rs, Si, Sv, Se, Ss,

        Sa, Cud, Cu, Cd, Mov, AddInt, AddDint, AddReal, SubInt, SubDint, SubReal,

        /// <summary>
        /// The implicit run carries on, with MultInt = 21 and ShlDword = 29.
        /// </summary>
        MultInt, MultDint, MultReal, DivInt, DivDint, DivReal, ModDint, ShlWord, ShlDword,

        ShrWord, ShrDword, ShrsWord, ShrsDword, RolDword, RorDword, WandWord,

        WandDword, WorWord, WorDword, WxorWord, WxorDword,

        Sin, Cos, Tan, Asin, Acos, Atan,

        /// <summary>
        /// AbsReal = 48. The run ends at Floor = 69, and BoxCallFb to BoxCallSfc then take 70 to
        /// 73.
        /// </summary>
        AbsReal, Xor, Sqr, Sqrt, Ln, Log, Exp, InvInt, InvDint, NegInt, NegDint,

        NegReal, BcdToInt, BcdToDint, IntToBcd, DintToBcd, DintToReal, IntToDint,

        Round, Trunc, Ceil, Floor,

        /// <summary>

        /// Call a block function.

        /// </summary>

        BoxCallFb,



        /// <summary>

        /// Call of a function.

        /// </summary>

        BoxCallFc,



        /// <summary>

        /// Call of a system function block.

        /// </summary>

        BoxCallSfb,



        /// <summary>

        /// Call of a system function.

        /// </summary>

        BoxCallSfc,

        /// <summary>
        /// GtInt is pinned to 96, so 74 to 95 are unused. The comparison blocks follow as Int
        /// 96-101, Real 102-107 and Dint 108-113, each in the order Gt, Lt, Ne, Eq, Ge, Le.
        /// </summary>
        GtInt = 96, LtInt, NeInt, EqInt, GeInt, LeInt,

        GtReal, LtReal, NeReal, EqReal, GeReal, LeReal,

        GtDint, LtDint, NeDint, EqDint, GeDint, LeDint,

        /// <summary>
        /// TrigPos = 114 and TrigNeg = 115. CoilSc restarts at 128, so CoilSa = 133.
        /// </summary>
        TrigPos, TrigNeg, CoilSc = 128, CoilSi, CoilSv, CoilSe, CoilSs, CoilSa,

        /// <summary>
        /// Contact = 144, and 145-146 are skipped by pinning RloPos to 147. From there Eq = 149
        /// through Bie = 158.
        /// </summary>
        Contact = 144, RloPos = 147, RloNeg, Eq, Ge, Le, Gt, Lt, Ne, Ovl, Ovs, Uo, Bie,

        /// <summary>

        /// Empty Diagram Operator

        /// </summary>

        Nop = 169,



        /// <summary>

        /// Connector node

        /// </summary>

        Connector,



        /// <summary>

        /// Normally boneless tab in LAD diagram

        /// </summary>

        TabOperand,



        /// <summary>
        /// Coil is pinned to 192, and the run ends with OpenDI = 209. Nop, Connector and TabOperand
        /// occupy 169-171 just before it.
        /// </summary>
        Coil = 192, CoilS, CoilR, CoilCu, CoilCd, CoilJmp, CoilJmpn, CoilCall, CoilRet,

        CoilMcron, CoilMcroff, CoilMcractivate, CoilMcrdeactivate, CoilSet, CoilClear, CoilSave, OpenDB, OpenDI,

        /// <summary>
        /// Root = 240 and Uroot = 241. New opcodes need explicit values that avoid every range
        /// listed above.
        /// </summary>
        Root = 240, Uroot,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        MidOline = 242,
        MidOlinen = 243,

    }



    /// <summary>

    /// Parameter with the types of boxes in LAD and FBD

    /// </summary>

    public enum eBoxType

    {
        /// <summary>

        /// Ternary Block, 2 bool in and 1 bool out

        /// </summary>

        BoolBool,



        /// <summary>

        /// 2 bool inputs: Counter value and reset, 2 number outputs: counter value (binary), counter value (BCD)

        /// </summary>

        Counter,



        /// <summary>

        /// 3 bool inputs and 2 number outputs: S_CUD: up, down, reset -> counter value (binary), counter value (BCD)

        /// BCDCPLUS: BCD complement value generation

        /// </summary>

        CounterBoth,



        /// <summary>

        /// 3 bool inputs, 1 number output: S_CUD: up, down, reset -> counter value

        /// </summary>

        CounterWord,



        /// <summary>

        /// DIBLK: 1 DINT in, 2 words out

        /// </summary>

        Dint2Word,



        /// <summary>

        /// DWBLK: 1 DWORD in, 1 DINT out

        /// </summary>

        DwordDint,



        /// <summary>

        /// (block inputs ignore the numeric type, because the type is different in LAD and FBD)

        /// </summary>

        /// <remarks>

        /// 1 DINT in, 1 DINT out

        /// </remarks>

        DintDint,



        /// <summary>

        /// 1 DINT in, 1 DWORD out

        /// </summary>

        DintDword,



        /// <summary>

        /// 1 DINT in, 1 Real out

        /// </summary>

        DintReal,



        /// <summary>

        /// 1 DWORD in, 2 words out

        /// </summary>

        Dword2Word,



        /// <summary>

        /// 1 int in, 2 words out

        /// </summary>

        Int2Word,



        /// <summary>

        /// 1 int in, 1 DINT out

        /// </summary>

        IntDint,



        /// <summary>

        /// 1 int in, 1 int out

        /// </summary>

        IntInt,



        /// <summary>

        /// 1 int in, 1 word out

        /// </summary>

        IntWord,



        /// <summary>

        /// 1 Real in, 1 DINT out

        /// </summary>

        RealDint,



        /// <summary>

        /// 1 Real in, 1 Real out

        /// </summary>

        RealReal,



        /// <summary>

        /// 1 DINT in, 1 DINT out

        /// </summary>

        SimpleDint,



        /// <summary>

        /// 1 DWORD in, 1 DWORD out

        /// </summary>

        SimpleDword,



        /// <summary>

        /// 1 int in, 1 int out

        /// </summary>

        SimpleInt,



        /// <summary>

        /// 1 Real in, 1 Real out

        /// </summary>

        SimpleReal,



        /// <summary>

        /// 1 Word in, 1 Word out

        /// </summary>

        SimpleWord,



        /// <summary>

        /// 1 bool in, 1 int out

        /// </summary>

        Timer,



        /// <summary>

        /// 1 int in, 1 word out

        /// </summary>

        TimerWord,



        /// <summary>

        /// 2 bool in, 1 bool out

        /// </summary>

        FlipFlop,



        /// <summary>
        /// The box types carry no explicit values, so this member is 24 and default(eBoxType) is
        /// BoolBool, not Null. Reordering the list renumbers every box type that follows the
        /// change.
        /// </summary>
        Null,



        /// <summary>

        /// 1 word in, 1 int out

        /// </summary>

        WordInt,



        /// <summary>

        /// one word in, one word out

        /// </summary>

        WordWord

    }

}
