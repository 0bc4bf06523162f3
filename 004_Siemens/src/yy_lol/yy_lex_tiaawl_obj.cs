/*
 * Defines a table-driven lexer: a fixed set of integer token codes, plus two constructors that
 * hand the command, state and start-state tables, an input object and a symbol table to the
 * yy_lex_obj_small base, which does the scanning. After the base is built, each constructor
 * switches the symbol table to case-insensitive keywords and installs every entry of
 * yy_lex_tiaawl_kw_tbl into it. Each keyword is then stored with its token code. The two
 * constructors run the same keyword loop and differ only in the lexer class number they pass to
 * the base.
 */
namespace yy_lol{
public partial class yy_lex_tiaawl_obj : yy_lex_obj_small, yy_lex_tiaawl_ptr{

/// <summary>
/// Lower bound of the code range, passed to the base constructor as its first argument; -1 lies
/// below end of input (0) and every token code declared here.
/// </summary>
public const int yy_lmin_ = -1;
/// <summary>
/// Upper bound passed as the second base argument; it equals ident_iec_, the largest code declared,
/// so the range -1 to 65545 spans token codes 0 to 342 and the ten internal codes 65536 to 65545.
/// </summary>
public const int yy_lmax_ = 65545;
/// <summary>
/// The internal codes start at 65536, one past 65535, the largest C# char value, and all lie above
/// the highest token code (342), so none of them can equal a token code of this class.
/// </summary>
public const int line_comment_ = 65536;
public const int nested_comment_ = 65537;
public const int fixed_point_ = 65538;
public const int int_ = 65539;
public const int sharp_ = 65540;
public const int lw_sharp_ = 65541;
public const int dw_sharp_ = 65542;
public const int w_sharp_ = 65543;
public const int b_sharp_ = 65544;
public const int ident_iec_ = 65545;
/// <summary>
/// comment_, WHITE_SPACE_ and NEWLINE_ all share -3, which lies outside 0 to 342 and below
/// yy_lmin_; because the value is shared, a comparison against any one of them also matches the
/// other two.
/// </summary>
public const int comment_ = -3;
public const int WHITE_SPACE_ = -3;
public const int NEWLINE_ = -3;
/// <summary>
/// Code 0 marks end of input; the token codes after it run without gaps from 1 (IDENTIFIER_) to 342
/// (ANZ_), so inserting a new one means renumbering the ones that follow.
/// </summary>
public const int yy_eof_ = 0;
public const int IDENTIFIER_ = 1;
public const int SKZ_ = 2;
public const int COMMA_ = 3;
public const int EKLA_ = 4;
public const int EKLZ_ = 5;
public const int LBRACE_ = 6;
public const int RBRACE_ = 7;
public const int DOTDOT_ = 8;
public const int HEXA_VAL_ = 9;
public const int DEZ_VAL_ = 10;
public const int OCTAL_VAL_ = 11;
public const int BIN_VAL_ = 12;
public const int FLOAT_VAL_ = 13;
public const int INT_VAL_ = 14;
public const int TIME_VAL_ = 15;
public const int DATE_VAL_ = 16;
public const int TOD_VAL_ = 17;
public const int DT_VAL_ = 18;
public const int DTL_VAL_ = 19;
public const int STRING_VAL_ = 20;
public const int COUNT_VAL_ = 21;
public const int LABEL_ = 22;
public const int DOT_ = 23;
public const int STAR_ = 24;
public const int NETWORK_TITLE_ = 25;
public const int COLON_ = 26;
public const int SEMICOLON_ = 27;
public const int OPERATOR_ = 28;
public const int DEREF_SIGN_ = 29;
public const int GLOBAL_SCOPE_ = 30;
public const int ESCAPED_IDENTIFIER_ = 31;
public const int NAMESPACE_ = 32;
public const int END_NAMESPACE_ = 33;
public const int ORGANIZATION_BLOCK_ = 34;
public const int END_ORGANIZATION_BLOCK_ = 35;
public const int DATA_BLOCK_ = 36;
public const int END_DATA_BLOCK_ = 37;
public const int FUNCTION_ = 38;
public const int END_FUNCTION_ = 39;
public const int FUNCTION_BLOCK_ = 40;
public const int END_FUNCTION_BLOCK_ = 41;
public const int SYSTEM_FUNCTION_ = 42;
public const int END_SYSTEM_FUNCTION_ = 43;
public const int SYSTEM_FUNCTION_BLOCK_ = 44;
public const int END_SYSTEM_FUNCTION_BLOCK_ = 45;
public const int BEGIN_ = 46;
public const int FAMILY_ = 47;
public const int KNOW_HOW_PROTECT_ = 48;
public const int LIBRARY_NUMBER_ = 49;
public const int IDENTIFICATION_ = 50;
public const int UNLINKED_ = 51;
public const int STANDARD_ = 52;
public const int VERSION_ = 53;
public const int READ_ONLY_ = 54;
public const int CODE_VERSION1_ = 55;
public const int COMM_BLOCK_ = 56;
public const int NON_RETAIN_ = 57;
public const int AT_ = 58;
public const int RETAIN_ = 59;
public const int LEGACY_RETAIN_ = 60;
public const int END_STRUCT_ = 61;
public const int STRUCT_ = 62;
public const int ARRAY_ = 63;
public const int OF_ = 64;
public const int VAR_INPUT_ = 65;
public const int VAR_OUTPUT_ = 66;
public const int VAR_IN_OUT_ = 67;
public const int VAR_TEMP_ = 68;
public const int VAR_ = 69;
public const int CONSTANT_ = 70;
public const int CONST_ = 71;
public const int END_CONST_ = 72;
public const int END_VAR_ = 73;
public const int TYPE_ = 74;
public const int END_TYPE_ = 75;
public const int REF_TO_ = 76;
public const int REF_ = 77;
public const int VOID_ = 78;
public const int BOOL_ = 79;
public const int BYTE_ = 80;
public const int CHAR_ = 81;
public const int WCHAR_ = 82;
public const int WORD_ = 83;
public const int SINT_ = 84;
public const int USINT_ = 85;
public const int INT_ = 86;
public const int UINT_ = 87;
public const int DWORD_ = 88;
public const int LWORD_ = 89;
public const int LINT_ = 90;
public const int ULINT_ = 91;
public const int DINT_ = 92;
public const int UDINT_ = 93;
public const int REAL_ = 94;
public const int LREAL_ = 95;
public const int DATE_ = 96;
public const int TIME_OF_DAY_ = 97;
public const int TIME_ = 98;
public const int S5TIME_ = 99;
public const int DATE_AND_TIME_ = 100;
public const int STRING_ = 101;
public const int WSTRING_ = 102;
public const int GDT_ = 103;
public const int THIS_ = 104;
public const int NULL_ = 105;
public const int TRUE_ = 106;
public const int FALSE_ = 107;
public const int TIMER_ = 108;
public const int COUNTER_ = 109;
public const int BLOCK_FB_ = 110;
public const int BLOCK_FC_ = 111;
public const int BLOCK_DB_ = 112;
public const int BLOCK_SDB_ = 113;
public const int BLOCK_SFC_ = 114;
public const int BLOCK_SFB_ = 115;
public const int POINTER_ = 116;
public const int ANY_ = 117;
public const int FB_ = 118;
public const int FC_ = 119;
public const int OB_ = 120;
public const int SFB_ = 121;
public const int SFC_ = 122;
public const int SDB_ = 123;
public const int DB_ = 124;
public const int NETWORK_ = 125;
public const int KLA_ = 126;
public const int P_SHARP_ = 127;
public const int B_SHARP_ = 128;
public const int W_SHARP_ = 129;
public const int DW_SHARP_ = 130;
public const int LW_SHARP_ = 131;
public const int L_SHARP_ = 132;
public const int SHARP_ = 133;
public const int CALL_ = 134;
public const int CCALL_ = 135;
public const int UC_ = 136;
public const int CC_ = 137;
public const int UK_ = 138;
public const int UNK_ = 139;
public const int OK_ = 140;
public const int ONK_ = 141;
public const int XK_ = 142;
public const int XNK_ = 143;
public const int KLZ_ = 144;
public const int ADD_ = 145;
public const int CEQ_ = 146;
public const int CLE_ = 147;
public const int CLT_ = 148;
public const int CGE_ = 149;
public const int CGT_ = 150;
public const int CNE_ = 151;
public const int MCR_BEGIN_ = 152;
public const int MCR_ENDE_ = 153;
public const int MCRA_ = 154;
public const int MCRD_ = 155;
public const int U_ = 156;
public const int UN_ = 157;
public const int O_ = 158;
public const int ON_ = 159;
public const int X_ = 160;
public const int XN_ = 161;
public const int S_ = 162;
public const int R_ = 163;
public const int IST_ = 164;
public const int LC_ = 165;
public const int SI_ = 166;
public const int SE_ = 167;
public const int SA_ = 168;
public const int SS_ = 169;
public const int SV_ = 170;
public const int FR_ = 171;
public const int ZV_ = 172;
public const int ZR_ = 173;
public const int ADDAR1_ = 174;
public const int ADDAR2_ = 175;
public const int BEA_ = 176;
public const int SET_ = 177;
public const int NOT_ = 178;
public const int CLR_ = 179;
public const int SAVE_ = 180;
public const int BE_ = 181;
public const int BEB_ = 182;
public const int TDB_ = 183;
public const int PLUSF_ = 184;
public const int MINUSF_ = 185;
public const int MULF_ = 186;
public const int DIVF_ = 187;
public const int INVF_ = 188;
public const int NEGF_ = 189;
public const int PLUSD_ = 190;
public const int MINUSD_ = 191;
public const int MULD_ = 192;
public const int DIVD_ = 193;
public const int MOD_ = 194;
public const int INVD_ = 195;
public const int NEGD_ = 196;
public const int EQF_ = 197;
public const int NEF_ = 198;
public const int LTF_ = 199;
public const int LEF_ = 200;
public const int GTF_ = 201;
public const int GEF_ = 202;
public const int EQD_ = 203;
public const int NED_ = 204;
public const int LTD_ = 205;
public const int LED_ = 206;
public const int GTD_ = 207;
public const int GED_ = 208;
public const int EQG_ = 209;
public const int NEGL_ = 210;
public const int LTG_ = 211;
public const int LEG_ = 212;
public const int GTG_ = 213;
public const int GEG_ = 214;
public const int PLUSG_ = 215;
public const int MINUSG_ = 216;
public const int MULG_ = 217;
public const int DIVG_ = 218;
public const int NEGG_ = 219;
public const int ABS_ = 220;
public const int SQRT_ = 221;
public const int SQR_ = 222;
public const int LN_ = 223;
public const int EXP_ = 224;
public const int SIN_ = 225;
public const int ASIN_ = 226;
public const int COS_ = 227;
public const int ACOS_ = 228;
public const int TAN_ = 229;
public const int ATAN_ = 230;
public const int SPA_ = 231;
public const int SPB_ = 232;
public const int SPO_ = 233;
public const int SPZ_ = 234;
public const int SPP_ = 235;
public const int SPM_ = 236;
public const int SPN_ = 237;
public const int SPBN_ = 238;
public const int SPBB_ = 239;
public const int SPBNB_ = 240;
public const int SPBI_ = 241;
public const int SPBIN_ = 242;
public const int SPS_ = 243;
public const int SPU_ = 244;
public const int SPMZ_ = 245;
public const int SPPZ_ = 246;
public const int LOOP_ = 247;
public const int SPL_ = 248;
public const int FP_ = 249;
public const int FN_ = 250;
public const int LAR1_ = 251;
public const int LAR2_ = 252;
public const int TAR1_ = 253;
public const int TAR2_ = 254;
public const int TAR_ = 255;
public const int INC_ = 256;
public const int UW_ = 257;
public const int OW_ = 258;
public const int XOW_ = 259;
public const int UD_ = 260;
public const int OD_ = 261;
public const int XOD_ = 262;
public const int SLD_ = 263;
public const int SLW_ = 264;
public const int SRD_ = 265;
public const int SRW_ = 266;
public const int SVD_ = 267;
public const int SVW_ = 268;
public const int RLD_ = 269;
public const int RRD_ = 270;
public const int RLDA_ = 271;
public const int RRDA_ = 272;
public const int DEF_ = 273;
public const int DUF_ = 274;
public const int DED_ = 275;
public const int DUD_ = 276;
public const int FDG_ = 277;
public const int RND_ = 278;
public const int RNDM_ = 279;
public const int RNDP_ = 280;
public const int TRUNC_ = 281;
public const int FD_ = 282;
public const int TAW_ = 283;
public const int TAD_ = 284;
public const int ENT_ = 285;
public const int LEAVE_ = 286;
public const int PUSH_ = 287;
public const int POP_ = 288;
public const int TAK_ = 289;
public const int BLD_ = 290;
public const int NOP_ = 291;
public const int AUF_ = 292;
public const int AUFDI_ = 293;
public const int DEC_ = 294;
public const int L_ = 295;
public const int T_ = 296;
public const int A_ = 297;
public const int P_ = 298;
public const int E_ = 299;
public const int Z_ = 300;
public const int M_ = 301;
public const int DI_ = 302;
public const int DBX_ = 303;
public const int DIX_ = 304;
public const int EB_ = 305;
public const int AB_ = 306;
public const int MB_ = 307;
public const int DBB_ = 308;
public const int DIB_ = 309;
public const int LB_ = 310;
public const int PEB_ = 311;
public const int PAB_ = 312;
public const int EW_ = 313;
public const int AW_ = 314;
public const int MW_ = 315;
public const int DBW_ = 316;
public const int DIW_ = 317;
public const int LW_ = 318;
public const int PEW_ = 319;
public const int PAW_ = 320;
public const int ED_ = 321;
public const int AD_ = 322;
public const int MD_ = 323;
public const int DBD_ = 324;
public const int DID_ = 325;
public const int LD_ = 326;
public const int PED_ = 327;
public const int PAD_ = 328;
public const int B_ = 329;
public const int W_ = 330;
public const int D_ = 331;
public const int BIE_ = 332;
public const int OS_ = 333;
public const int OV_ = 334;
public const int UO_ = 335;
public const int DBLG_ = 336;
public const int DILG_ = 337;
public const int DBNO_ = 338;
public const int DINO_ = 339;
public const int AR1_ = 340;
public const int AR2_ = 341;
public const int ANZ_ = 342;
/// <summary>
/// Both the default class and the named class are 0; yy_lex_max_class_ is 1, one more than the only
/// class number declared.
/// </summary>
public const int yy_lex_dflt_class_ = 0;
public const int yy_lex_class_tiaawl_ = 0;
public const int yy_lex_max_class_ = 1;
/// <summary>
/// Number of entries in the keyword table; 313 is fewer than the 342 token codes, so not every code
/// has a keyword. Both constructors start their loops at 312, which is this count minus one, so
/// changing the table size means updating that literal in both places.
/// </summary>
public const int yy_num_kws_ = 313;

/// <summary>
/// Builds the lexer in class 0. The literal arguments repeat the constants above: -1 is yy_lmin_,
/// 65545 is yy_lmax_, 1 is yy_lex_max_class_ and the final 0 is yy_lex_dflt_class_. Changing one of
/// those constants without the matching literal here leaves the two out of step.
/// </summary>
public yy_lex_tiaawl_obj( yy_inp_ptr yy_this_file_obj_ptr, yy_symtab_ptr yy_this_symtab_obj_ptr)
: 
base( -1, 65545, yy_lex_tiaawl_cmd, yy_lex_tiaawl_state, yy_this_file_obj_ptr, yy_this_symtab_obj_ptr, yy_lex_tiaawl_start_state, 1, 0) 
{
// Case-insensitive keyword mode is switched on before the loop, so it is already set when the
// first keyword is installed rather than changed partway through.
yy_lex_cur_symtab().yy_symtab_insensitive_kws( true);
// Walks the keyword table from its last entry down to its first. The first pass installs entry 312
// and the 313th installs entry 0, so any effect that depends on installation order sees the table
// reversed.
for( int yy_i = 312; yy_i >= 0; yy_i--){
// Each entry supplies the keyword text, its length and the token code to store with it. The
// trailing false is passed unchanged for every keyword.
yy_lex_cur_symtab().yy_symtab_install_kw( yy_lex_tiaawl_kw_tbl[ yy_i].yy_kw_ptr , yy_lex_tiaawl_kw_tbl[ yy_i].yy_len , yy_lex_tiaawl_kw_tbl[ yy_i].yy_tkn_type , false);
}
}

/// <summary>
/// Same as the two-argument constructor except that the lexer class comes from yy_lex_new_class. It
/// is forwarded to the base without any range check here, and passing 0 gives the same setup as the
/// other constructor.
/// </summary>
public yy_lex_tiaawl_obj( yy_inp_ptr yy_this_file_obj_ptr, yy_symtab_ptr yy_this_symtab_obj_ptr, int yy_lex_new_class)
: 
base( -1, 65545, yy_lex_tiaawl_cmd, yy_lex_tiaawl_state, yy_this_file_obj_ptr, yy_this_symtab_obj_ptr, yy_lex_tiaawl_start_state, 1, yy_lex_new_class) 
{
// Keyword setup repeats the two-argument constructor exactly: case-insensitive mode first, then
// every table entry.
yy_lex_cur_symtab().yy_symtab_insensitive_kws( true);
// Same reverse walk from index 312 to 0 as the other constructor; this bound must match
// yy_num_kws_ minus one here as well.
for( int yy_i = 312; yy_i >= 0; yy_i--){
// Installs the same text, length and token code for each entry with the same final false, so both
// constructors leave the symbol table with the same keyword set.
yy_lex_cur_symtab().yy_symtab_install_kw( yy_lex_tiaawl_kw_tbl[ yy_i].yy_kw_ptr , yy_lex_tiaawl_kw_tbl[ yy_i].yy_len , yy_lex_tiaawl_kw_tbl[ yy_i].yy_tkn_type , false);
}
}
}
}
