/*
 * Holds a fixed table that pairs each AwlOperator value with the set of ParserOperandClass flags
 * listed for it, and hands that table to callers through one static property. The array is built
 * once by a static field initializer when the type is first used, and it never changes inside this
 * class afterwards. Callers read it through Info and get the shared array itself, not a copy.
 * Entries are matched by their position as well as by their operator value, because some operator
 * values appear more than once with different flag sets. So reordering, inserting or removing an
 * entry shifts every later index.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Has only static members and no instance state, so every reader in the process sees the same
  /// table. Nothing here searches the table or checks that it is consistent. Any mapping from a
  /// token or operator to an entry is done by the code that reads Info, by index or by value. When
  /// adding an operator, append or insert its entry with care for the positions of the entries that
  /// follow.
  /// </summary>
  public class Token2OperationInfo
  {
    /// <summary>
    /// Exposes the operator-to-operand-class table as a plain array. Because C# arrays are
    /// reference types, the value returned is the same object on every call and not a copy. Writing
    /// to an element, for example Info[0] = new ParserOperationInfo(...), would change that slot
    /// for every other reader for the rest of the process lifetime. Callers that only look up
    /// entries can index it directly or scan it. A scan by operator value alone finds the first
    /// matching entry, so later duplicates such as the second DataBlock entry are skipped.
    /// </summary>
    public static ParserOperationInfo[] Info
    {
      // Has no lazy creation, locking or validation. The static initializer has already filled the
      // array before this getter can run. Every call costs only a field read, so callers can use
      // the property inside tight parsing loops without caching it.
      get
      {
        // Returns the field directly. Replacing this with a copy, for example by calling Clone,
        // would protect the table from writes by callers. It would also allocate a new array on
        // every call and break any caller that compares references or relies on seeing changes
        // made elsewhere.
        return m_Token2ParserOperationInfo;
      }
    }

    #region Member
    /// <summary>
    /// Each element combines one operator with a bitwise OR of the operand classes written for it.
    /// For example, Load gets DIG | TIM | COUNT | CONST_LOAD, while Transfer gets only DIG.
    /// Likewise, ON includes EMPTY where UN, UZ, OZ, XN and XZ do not, and JU and JC add CONST_BIT
    /// to the EMPTY | AR set that JUN and JCN share. DataBlock appears twice, once with REDUCED and
    /// once with CBLOCK | EXPANDED. InvalidOperation fills six consecutive slots with NONE, and
    /// these keep the indexes of the entries after them stable. Many other operators also carry
    /// NONE or EMPTY alone. Since the set of flags in each entry is the only per-operator data
    /// here, changing a flag changes what the entry records for that operator everywhere Info is
    /// read.
    /// </summary>
    private static ParserOperationInfo[] m_Token2ParserOperationInfo =
        new ParserOperationInfo[] 
      {
        new ParserOperationInfo(
          AwlOperator.DataParam,
          ParserOperandClass.CBLOCK | ParserOperandClass.SBLOCK | ParserOperandClass.REDUCED
        ),
        new ParserOperationInfo(
          AwlOperator.DataBlock,
          ParserOperandClass.REDUCED
        ),
        new ParserOperationInfo(
          AwlOperator.DataParamType,
          ParserOperandClass.CBLOCK | ParserOperandClass.SBLOCK | ParserOperandClass.EXPANDED
        ),
        new ParserOperationInfo(
          AwlOperator.DataBlock,
          ParserOperandClass.CBLOCK | ParserOperandClass.EXPANDED
        ),

        new ParserOperationInfo(
          AwlOperator.TConnected,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_AUF
        ),
        new ParserOperationInfo(
          AwlOperator.TDefault,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_AUF
        ),
        new ParserOperationInfo(
          AwlOperator.TExternal,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_AUF
        ),
        new ParserOperationInfo(
          AwlOperator.TTask,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_AUF
        ),
        new ParserOperationInfo(
          AwlOperator.TVersion,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_AUF
        ),
        new ParserOperationInfo(
          AwlOperator.TStringLiteral,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_AUF
        ),
        new ParserOperationInfo(
          AwlOperator.TClose,
          ParserOperandClass.EMPTY | ParserOperandClass.KL_ZU
        ),
        new ParserOperationInfo(
          AwlOperator.TConstAdd,
          ParserOperandClass.CONST_INT | ParserOperandClass.CONST_DINT | ParserOperandClass.CONST_ADD
        ),

        new ParserOperationInfo(
          AwlOperator.InvalidOperation,
          ParserOperandClass.NONE
        ),
        new ParserOperationInfo(
          AwlOperator.InvalidOperation,
          ParserOperandClass.NONE
        ),
        new ParserOperationInfo(
          AwlOperator.InvalidOperation,
          ParserOperandClass.NONE
        ),
        new ParserOperationInfo(
          AwlOperator.InvalidOperation,
          ParserOperandClass.NONE
        ),
        new ParserOperationInfo(
          AwlOperator.InvalidOperation,
          ParserOperandClass.NONE
        ),
        new ParserOperationInfo(
          AwlOperator.InvalidOperation,
          ParserOperandClass.NONE
        ),
        new ParserOperationInfo(
          AwlOperator.CLb,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.COb,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.CFb,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.CFc,
          ParserOperandClass.EMPTY
        ),

        new ParserOperationInfo(
          AwlOperator.UN,
          ParserOperandClass.BIT | 
          ParserOperandClass.COND | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.UZ,
          ParserOperandClass.BIT | 
          ParserOperandClass.COND | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.ON,
          ParserOperandClass.EMPTY | 
          ParserOperandClass.BIT | 
          ParserOperandClass.COND | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.OZ,
          ParserOperandClass.BIT | 
          ParserOperandClass.COND | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.XN,
          ParserOperandClass.BIT | 
          ParserOperandClass.COND | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.XZ,
          ParserOperandClass.BIT | 
          ParserOperandClass.COND | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.UNot,
          ParserOperandClass.BIT | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.OPlus,
          ParserOperandClass.BIT | 
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.MinusNRLO,
          ParserOperandClass.BIT
        ),

        new ParserOperationInfo(
          AwlOperator.TL,
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.TR,
          ParserOperandClass.TIM
        ),
        new ParserOperationInfo(
          AwlOperator.CD,
          ParserOperandClass.TIM
        ),
        new ParserOperationInfo(
          AwlOperator.TRV,
          ParserOperandClass.TIM
        ),
        new ParserOperationInfo(
          AwlOperator.SetTextualarrayIndex,
          ParserOperandClass.TIM
        ),
        new ParserOperationInfo(
          AwlOperator.Sign,
          ParserOperandClass.TIM
        ),
        new ParserOperationInfo(
          AwlOperator.OPL,
          ParserOperandClass.TIM | 
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.Z,
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.D,
          ParserOperandClass.COUNT
        ),
        new ParserOperationInfo(
          AwlOperator.double_TConstAr,
          ParserOperandClass.EMPTY | 
          ParserOperandClass.CONST_AR
        ),
        new ParserOperationInfo(
          AwlOperator.double_TIADR,
          ParserOperandClass.EMPTY | 
          ParserOperandClass.CONST_AR
        ),
        new ParserOperationInfo(
          AwlOperator.PECOUNT,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ZR_or_RZ,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ZV_or_VZ,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ZRT_or_RZT,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ZRD_or_RZD,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PLAUF,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PABCO,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PAAIX,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PLCDT,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PAR,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PFL,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PPP,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PMM,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SRD,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SLD,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SRW,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SLW,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.BEC,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.BECN,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ENT,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.LEAVE,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_E1,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_E2,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_E3,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_En2w,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_Ae1,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_Ae2,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_Bsy,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_Beg,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_Tst,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.Chaie_Quit,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SetCh,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ClrCh,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SetEoCh,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ClrEoCh,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SetChft,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ClrChft,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.SetChEnd,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ClrChEnd,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ChkrT,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ChkrA,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ChksT,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.ChksA,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.PlSelRegionRead,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.PlSelRegionWrite,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.CheckAT,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.CheckZeitLeiste,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.CheckSCHLP,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.MXG,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.Equal,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.Unequal,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.LesserEqual,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.GreaterEqual,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.LessThan,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.GreaterThan,
          ParserOperandClass.EMPTY
        ),
        new ParserOperationInfo(
          AwlOperator.MBR,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MBG,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MMP,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MPL,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MM,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MPM,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MWE,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MPZ,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MAZ,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MAB,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MNR,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MZG,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.MXR,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.DLsEq,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.DEq,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.DUneq,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.DGrEq,
          ParserOperandClass.NONE 
        ),
        new ParserOperationInfo(
          AwlOperator.DLs,
          ParserOperandClass.NONE 
        ),

        new ParserOperationInfo(
          AwlOperator.C,
          ParserOperandClass.BIT
        ),
        new ParserOperationInfo(
          AwlOperator.CN,
          ParserOperandClass.BIT
        ),
        new ParserOperationInfo(
          AwlOperator.JU,
          ParserOperandClass.EMPTY |
          ParserOperandClass.AR |
          ParserOperandClass.CONST_BIT 
        ),
        new ParserOperationInfo(
          AwlOperator.JC,
          ParserOperandClass.EMPTY |
          ParserOperandClass.AR |
          ParserOperandClass.CONST_BIT 
        ),
        new ParserOperationInfo(
          AwlOperator.JUN,
          ParserOperandClass.EMPTY |
          ParserOperandClass.AR 
        ),
        new ParserOperationInfo(
          AwlOperator.JCN,
          ParserOperandClass.EMPTY |
          ParserOperandClass.AR 
        ),
        new ParserOperationInfo(
          AwlOperator.PPPPP,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.TConstByte,
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DOZ_or_ODO,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_HEXA_W 
        ),
        new ParserOperationInfo(
            AwlOperator.DON_or_ODN,
            ParserOperandClass.EMPTY |
            ParserOperandClass.CONST_HEXA_W 
        ),
        new ParserOperationInfo(
          AwlOperator.DUO_or_OUD,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_HEXA_W 
        ),
        new ParserOperationInfo(
          AwlOperator.DZW_or_WZD,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_HEXA_D 
        ),
        new ParserOperationInfo(
          AwlOperator.DNW_or_WND,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_HEXA_D 
        ),
        new ParserOperationInfo(
          AwlOperator.DUW_or_WUD,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_HEXA_D 
        ),
        new ParserOperationInfo(
          AwlOperator.DO_or_OD,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DN_or_ND,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DX_or_XD,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DZ_or_ZD,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DNOT,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DPlus,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DMinus,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DHoch,
          ParserOperandClass.EMPTY |
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.DPO,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DMO,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DA,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DS,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DLW,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DRW,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DLD,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DRD,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DPWR,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DEXP,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DEXN,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DLN,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DSIN,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DASN,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DCOS,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DACO,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DTAN,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DATAN,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.DSQR,
          ParserOperandClass.EMPTY 
        ),
        new ParserOperationInfo(
          AwlOperator.TConstHexW, 
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
          AwlOperator.OpGie, 
          ParserOperandClass.CONST_01 
        ),
        new ParserOperationInfo(
          AwlOperator.DataPatternDb, 
          ParserOperandClass.DBLOCK 
        ),
        new ParserOperationInfo(
          AwlOperator.DataPatternOpn, 
          ParserOperandClass.DBLOCK 
        ),
        new ParserOperationInfo(
          AwlOperator.TConstHexB, 
          ParserOperandClass.CONST_BYTE 
        ),
        new ParserOperationInfo(
            AwlOperator.Load,
            ParserOperandClass.DIG |
            ParserOperandClass.TIM |
            ParserOperandClass.COUNT |
            ParserOperandClass.CONST_LOAD 
        ),
        new ParserOperationInfo(
          AwlOperator.Transfer,
          ParserOperandClass.DIG
        )
      };
    #endregion Member
  }
}
